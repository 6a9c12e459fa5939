using System;

namespace TeldaLor.BLE_PcLink.Exceptions
{
    /// <summary>A BLE reply longer than the caller asked for.</summary>
    public class ReceiveDataLengthException : Exception
    {
    }
}
