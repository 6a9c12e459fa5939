namespace TeldaLor.BLE_PcLink.Connection
{
    /// <summary>A link to a BLE meter by its MAC: frames out with Send, replies back with Receive.</summary>
    public abstract class AbstractConnection
    {
        private int rxTimeoutInMs = 3000;

        public int RxTimeoutInMs
        {
            get { return rxTimeoutInMs; }
            set { rxTimeoutInMs = value; }
        }

        public abstract bool ConnectMeter(string MAC);
        public abstract void DisconnectMeter();
        public abstract void Send(byte[] txCmd);
        public abstract byte[] Receive(int rxCmdLength);
        public abstract byte[] Receive(int rxCmdLength, int rxTimeoutInMS);
    }
}
