/*
 * Receives Android broadcasts from the PCL service's barcode reader and turns scan broadcasts into
 * BarcodeDataReceived events. A BarcodeClosed action is logged and ends handling. Any other action
 * is treated as a scan: the "barcode" byte-array extra is decoded with Encoding.Default, the
 * symbology extra is logged, and subscribers get the text. The nested ActionList names are used by
 * PclServiceConnection to build the intent filter this receiver is registered with.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.BarcodeReader;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP.BRReceiver
{
    public class MyBRReceiver : BroadcastReceiver
    {
        internal static class BarcodeConstants
        {
            public const int BCR_SETUP = 0;
            public const int READER_MODE = 0;
            public const int SCAN_BEEP = 1;
            public const int IMAGER_MODE = 0;
            public const int ILLUMINATION_MODE = 0;
            public const int BEEP_FREQUENCY = 1000;
            public const int BEEP_DURATION = 100;
            public const int LIGHTING_MODE = 0;
            public static bool ENABLE_TRIGGER = true;
        }

        internal static class ActionList
        {
            public static string BarcodeClosed = "com.ingenico.pclservice.action.BARCODE_CLOSED";

            public static string ReaderMode = "com.ingenico.pclservice.action.READER_MODE";

            public static string BarcodeEvent = "com.ingenico.pclservice.action.BARCODE_EVENT";

            public static string ScanBeep = "com.ingenico.pclservice.action.SCAN_BEEP";

            public static string BeepFrequency = "com.ingenico.pclservice.action.BEEP_FREQUENCY";

            public static string BeepDuration = "com.ingenico.pclservice.action.BEEP_DURATION";

            public static string LightingMode = "com.ingenico.pclservice.action.LIGHTING_MODE";
        }

        /// <summary>
        /// Raised once per scan broadcast with the decoded text;
        /// PclServiceConnection.InitBarcodeReceiver attaches its handler right after registering
        /// the receiver.
        /// </summary>
        public event BarcodeEventHandler BarcodeDataReceived;

        public override void OnReceive(Context context, Intent intent)
        {
            Logger.Log(LoggingLevel.Info, "BR.OnReceive:" + intent.Action);
            string action = intent.Action;
            if (action.Equals(MyBRReceiver.ActionList.BarcodeClosed))
            {
                Logger.Log(LoggingLevel.Warning, "Barcode closed");
                return;
            }

            byte[] barcodeData = intent.GetByteArrayExtra("barcode");
            string data = Encoding.Default.GetString(barcodeData);
            // Returns -2 when the extra is absent; the symbology is only logged and is not passed
            // to subscribers.
            int symbology = intent.GetIntExtra("barcode_symbology", -2);
            Logger.Log(LoggingLevel.Warning, "BarcodeData: " + data + "; symbology: " + symbology);

            // With no subscriber the scan is dropped after logging; the type passed is always
            // BarcodeType.Card, whatever the symbology.
            BarcodeDataReceived?.Invoke(data, BarcodeType.Card);
        }
    }
}
