/*
 * Provides three ways to move meter frames: a USB HID-to-UART bridge, a plain serial port, and a
 * serial port for Bluetooth SPP. Each fills in AbstractConnection's Open, Close, Write and Read,
 * so SendAndReceive can loop over Read until the reply is complete. Each Read returns 0 when
 * nothing came in the time left, and SendAndReceive turns that into a TimeoutException.
 * ConnectionManager builds the connections, turning serial constructor failures into null.
 */
using System;
using System.IO.Ports;
using SLAB_HID_TO_UART;
using TeldaLor.PcLink.Definition;

namespace TeldaLor.PcLink.Connection
{
    /// <summary>A USB cable through a HID-to-UART bridge (Silicon Labs' HID-to-UART interface library).</summary>
    public class SiliconLabHIDConnection : AbstractConnection
    {
        private readonly ushort vid;
        private readonly ushort pid;
        private readonly BaudRateType rate;
        /// <summary>
        /// IntPtr.Zero means closed; Open and Close both keep to this, so Open can be called again
        /// after Close.
        /// </summary>
        private IntPtr device = IntPtr.Zero;

        public SiliconLabHIDConnection(ushort vid, ushort pid, BaudRateType rate)
        {
            this.vid = vid;
            this.pid = pid;
            this.rate = rate;
        }

        protected override bool Open()
        {
            if (device != IntPtr.Zero) return true;
            uint count = 0;
            if (HidUart.HidUart_GetNumDevices(ref count, vid, pid) != HidUart.HID_UART_SUCCESS || count == 0) return false;
            if (HidUart.HidUart_Open(ref device, 0, vid, pid) != HidUart.HID_UART_SUCCESS) return false;
            // ST_HIDConnection always passes Fake_Protocol, so the UART settings of its bridge are
            // never changed here.
            if (rate != BaudRateType.Fake_Protocol)
            {
                HidUart.HidUart_SetUartConfig(device, (uint)BaudRate(rate), HidUart.HID_UART_EIGHT_DATA_BITS, HidUart.HID_UART_NO_PARITY, HidUart.HID_UART_SHORT_STOP_BIT, HidUart.HID_UART_NO_FLOW_CONTROL);
            }
            return true;
        }

        protected override void Close()
        {
            if (device != IntPtr.Zero)
            {
                HidUart.HidUart_Close(device);
                device = IntPtr.Zero;
            }
        }

        protected override void Write(byte[] data)
        {
            // Reopens lazily; a TimeoutException thrown here is one that MeterProtocol.Ask
            // retries.
            if (device == IntPtr.Zero && !Open()) throw new TimeoutException("No meter is attached.");
            uint written = 0;
            HidUart.HidUart_Write(device, data, (uint)data.Length, ref written);
        }

        protected override int Read(byte[] buffer, int offset, int count, int timeoutMs)
        {
            // Both read and write timeouts are set, on each call, to the time left in
            // SendAndReceive's wait.
            HidUart.HidUart_SetTimeouts(device, (uint)timeoutMs, (uint)timeoutMs);
            byte[] part = new byte[count];
            uint read = 0;
            HidUart.HidUart_Read(device, part, (uint)count, ref read);
            // Only the bytes actually read are copied, at offset, so several partial reads build
            // up one reply.
            Array.Copy(part, 0, buffer, offset, (int)read);
            return (int)read;
        }
    }

    /// <summary>The ST USB bridge of model 4261; it runs at one fixed rate.</summary>
    public class ST_HIDConnection : SiliconLabHIDConnection
    {
        public ST_HIDConnection(ushort vid, ushort pid) : base(vid, pid, BaudRateType.Fake_Protocol)
        {
        }
    }

    /// <summary>A serial port.</summary>
    public class RS232Connection : AbstractConnection
    {
        private readonly SerialPort port;

        public RS232Connection(string portName, BaudRateType rate)
        {
            port = new SerialPort(portName, BaudRate(rate), Parity.None, 8, StopBits.One);
        }

        protected override bool Open()
        {
            // Always returns true: SerialPort.Open throws when the port cannot be opened, and
            // ConnectMeter catches that and returns false.
            if (!port.IsOpen) port.Open();
            return true;
        }

        protected override void Close()
        {
            if (port.IsOpen) port.Close();
        }

        protected override void Write(byte[] data)
        {
            // Drops bytes left over from an earlier reply so they are not read as the start of
            // this one.
            port.DiscardInBuffer();
            port.Write(data, 0, data.Length);
        }

        protected override int Read(byte[] buffer, int offset, int count, int timeoutMs)
        {
            port.ReadTimeout = timeoutMs;
            try
            {
                return port.Read(buffer, offset, count);
            }
            catch (TimeoutException)
            {
                // SerialPort.Read throws when no byte comes within ReadTimeout; 0 is the no-data
                // answer SendAndReceive expects.
                return 0;
            }
        }
    }

    /// <summary>The serial port of a Bluetooth serial (SPP) link.</summary>
    public class RS232Connection_forBT : RS232Connection
    {
        public RS232Connection_forBT(string portName, BaudRateType rate) : base(portName, rate)
        {
            // A meter class built on this link writes its own queryTimeout over this value in its
            // constructor.
            RxTimeoutInMs = 3000;
        }
    }

    public static class ConnectionManager
    {
        public static SiliconLabHIDConnection CreateSiliconLabHIDConnection(ushort vid, ushort pid, BaudRateType rate)
        {
            return new SiliconLabHIDConnection(vid, pid, rate);
        }

        /// <summary>Null when the port cannot be had.</summary>
        public static RS232Connection CreateRS232Connection(string portName, BaudRateType rate)
        {
            // The SerialPort constructor throws on a null or empty port name; the port is not
            // opened here.
            try { return new RS232Connection(portName, rate); }
            catch (Exception) { return null; }
        }

        public static RS232Connection_forBT CreateBTRS232Connection(string portName, BaudRateType rate)
        {
            try { return new RS232Connection_forBT(portName, rate); }
            catch (Exception) { return null; }
        }
    }
}
