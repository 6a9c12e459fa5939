namespace TeldaLor.PcLink.Definition
{
    /// <summary>
    /// UART rate of a cable link. Fake_Protocol (0) means the rate is not known yet.
    /// </summary>
    public enum BaudRateType
    {
        Fake_Protocol = 0,
        BPS9600,
        BPS19200,
        BPS38400,
        BPS57600,
        BPS115200
    }
}
