using System;

namespace TeldaLor.PcLink.Exceptions
{
    /// <summary>
    /// Plain exception subclass that carries only the base message and no extra data.
    /// </summary>
    public class NotSupportCommand : Exception
    {
        public NotSupportCommand() { }
        public NotSupportCommand(string message) : base(message) { }
    }
}
