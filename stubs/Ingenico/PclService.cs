// Stand-in for the terminal's PclService: it connects to the companion recorded in its pairing file while
// that companion stays paired, reports its state and the reader's scans as broadcasts, and bridges nothing.
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;

namespace Com.Ingenico.Pclservice
{
    public class PclService : Service
    {
        private bool connected;

        public class LocalBinder : IBinder
        {
            public LocalBinder(PclService service)
            {
                Service = service;
            }

            public PclService Service { get; }
        }

        public override IBinder OnBind(Intent intent)
        {
            connected = Terminal.PairingFiles.TryGetValue(intent.GetStringExtra("FILE_NAME"), out string companion)
                && Terminal.Read("PCL_COMPANIONS").Contains(companion);
            if (connected)
                SendState("CONNECTED");
            return new LocalBinder(this);
        }

        public override void OnDestroy()
        {
            if (connected)
            {
                connected = false;
                SendState("DISCONNECTED");
            }
        }

        private void SendState(string state)
        {
            var intent = new Intent("com.ingenico.pclservice.intent.action.STATE_CHANGED");
            intent.PutExtra("state", state);
            SendBroadcast(intent);
        }

        public bool ServerStatus(byte[] result)
        {
            result[0] = (byte)(connected ? 0x10 : 0);
            return true;
        }

        public bool BcrSetReaderMode(int mode, byte[] result)
        {
            return connected;
        }

        public bool OpenBarcode(byte[] result)
        {
            result[0] = (byte)(connected ? 0 : 1);
            if (connected)
            {
                foreach (string code in Terminal.Read("PCL_SCANS"))
                {
                    var intent = new Intent("com.ingenico.pclservice.action.BARCODE_EVENT");
                    intent.PutExtra("barcode", Encoding.UTF8.GetBytes(code));
                    SendBroadcast(intent);
                }
            }
            return true;
        }

        public bool CloseBarcode(byte[] result)
        {
            SendBroadcast(new Intent("com.ingenico.pclservice.action.BARCODE_CLOSED"));
            return true;
        }

        /// <summary>
        /// Accepted; there is no network to bridge.
        /// </summary>
        public void AddDynamicBridge(int port, int option)
        {
        }

        /// <summary>
        /// Accepted; there is no network to bridge.
        /// </summary>
        public void AddDynamicBridgeLocal(int port, int option)
        {
        }
    }
}
