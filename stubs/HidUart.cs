// Stand-in for Silicon Labs' HID-to-UART interface library (the Windows DLL behind the CP2110
// USB bridge, VID 0x10C4 PID 0xEA80): only the calls the cable connections make. Its one device
// is the simulated meter (SimulatedMeter), under the VID/PID of the meter's model.
using System;
using System.Collections.Generic;
using System.Threading;
using SimulatedDevice;

namespace SLAB_HID_TO_UART
{
    public static class HidUart
    {
        public const int HID_UART_SUCCESS = 0x00;
        public const int HID_UART_DEVICE_NOT_FOUND = 0x01;
        public const int HID_UART_INVALID_HANDLE = 0x02;
        public const int HID_UART_READ_TIMED_OUT = 0x12;
        public const byte HID_UART_EIGHT_DATA_BITS = 0x03;
        public const byte HID_UART_NO_PARITY = 0x00;
        public const byte HID_UART_SHORT_STOP_BIT = 0x00;
        public const byte HID_UART_NO_FLOW_CONTROL = 0x00;

        private class Device
        {
            public SimulatedMeter Meter;
            public List<byte> ToMeter = new List<byte>();
            public Queue<byte> FromMeter = new Queue<byte>();
            public uint ReadTimeout = 1000;
        }

        private static readonly Dictionary<IntPtr, Device> devices = new Dictionary<IntPtr, Device>();
        private static int nextHandle = 1;

        private static SimulatedMeter Find(ushort vid, ushort pid)
        {
            SimulatedMeter meter = SimulatedMeter.Attached();
            return meter != null && meter.Vid == vid && meter.Pid == pid ? meter : null;
        }

        public static int HidUart_GetNumDevices(ref uint numDevices, ushort vid, ushort pid)
        {
            numDevices = Find(vid, pid) == null ? 0u : 1u;
            return HID_UART_SUCCESS;
        }

        public static int HidUart_Open(ref IntPtr device, uint deviceNum, ushort vid, ushort pid)
        {
            SimulatedMeter meter = Find(vid, pid);
            if (meter == null || deviceNum != 0) return HID_UART_DEVICE_NOT_FOUND;
            lock (devices)
            {
                device = new IntPtr(nextHandle++);
                devices[device] = new Device { Meter = meter };
            }
            return HID_UART_SUCCESS;
        }

        private static Device Get(IntPtr device)
        {
            lock (devices)
            {
                Device d;
                devices.TryGetValue(device, out d);
                return d;
            }
        }

        public static int HidUart_SetUartConfig(IntPtr device, uint baudRate, byte dataBits, byte parity, byte stopBits, byte flowControl)
        {
            // The settings are ignored here; the real library applies them and checks them.
            return Get(device) == null ? HID_UART_INVALID_HANDLE : HID_UART_SUCCESS;
        }

        public static int HidUart_SetTimeouts(IntPtr device, uint readTimeout, uint writeTimeout)
        {
            Device d = Get(device);
            if (d == null) return HID_UART_INVALID_HANDLE;
            d.ReadTimeout = readTimeout;
            return HID_UART_SUCCESS;
        }

        /// <summary>Bytes to the meter; each whole frame is answered at once.</summary>
        public static int HidUart_Write(IntPtr device, byte[] buffer, uint numBytesToWrite, ref uint numBytesWritten)
        {
            Device d = Get(device);
            if (d == null) return HID_UART_INVALID_HANDLE;
            for (int i = 0; i < numBytesToWrite; i++) d.ToMeter.Add(buffer[i]);
            numBytesWritten = numBytesToWrite;
            foreach (byte[] reply in d.Meter.AnswerAll(d.ToMeter))
            {
                foreach (byte b in reply) d.FromMeter.Enqueue(b);
            }
            return HID_UART_SUCCESS;
        }

        /// <summary>Bytes from the meter; waits the read timeout when there are none.</summary>
        public static int HidUart_Read(IntPtr device, byte[] buffer, uint numBytesToRead, ref uint numBytesRead)
        {
            Device d = Get(device);
            if (d == null) return HID_UART_INVALID_HANDLE;
            numBytesRead = 0;
            if (d.FromMeter.Count == 0)
            {
                Thread.Sleep((int)d.ReadTimeout);
                return HID_UART_READ_TIMED_OUT;
            }
            while (numBytesRead < numBytesToRead && d.FromMeter.Count > 0) buffer[numBytesRead++] = d.FromMeter.Dequeue();
            return HID_UART_SUCCESS;
        }

        public static int HidUart_Close(IntPtr device)
        {
            lock (devices)
            {
                return devices.Remove(device) ? HID_UART_SUCCESS : HID_UART_INVALID_HANDLE;
            }
        }
    }
}
