/*
 * Holds the bound PCL service and wraps the calls the plugin makes on it: dynamic bridge setup,
 * the barcode reader lifecycle and the companion status check. OnServiceConnected stores the
 * service taken from the local binder, and OnServiceDisconnected clears it. OpenBarcode and
 * isCompanionConnected check the service for null, while the other barcode methods call it
 * directly. Barcode use runs InitBarcodeReceiver to register a MyBRReceiver and attach the scan
 * handler, then OpenBarcode, and later ReleaseBarcodeReceiver to close the reader and unregister.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.BarcodeReader;
using MelveDex.Engine.Domain;
using Com.Ingenico.Pclservice;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.Dalmero.iSMP.BRReceiver;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP
{
    public class PclServiceConnection : Java.Lang.Object, IServiceConnection
    {
        /// <summary>
        /// Null until OnServiceConnected runs and again after OnServiceDisconnected.
        /// </summary>
        public PclService pclService = null;
        /// <summary>
        /// Non-null exactly while a receiver is registered with the service.
        /// </summary>
        MyBRReceiver brReceiver;
        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            Logger.Log(LoggingLevel.Info, "PclService callback - onServiceConnected");

            // The cast requires the binder to be the service's LocalBinder, which is the case for
            // an in-process bind.
            pclService = ((PclService.LocalBinder)service).Service;
            try
            {
                // All bridge calls share one try block, so a failure skips the remaining bridges
                // and is only logged; the service stays stored.
                pclService.AddDynamicBridge(0x1BB, 1);
                pclService.AddDynamicBridge(0x270F, 1);
                pclService.AddDynamicBridge(0x234A, 1);
                pclService.AddDynamicBridge(0x2356, 1);
                pclService.AddDynamicBridge(0x234F, 1);
                pclService.AddDynamicBridgeLocal(0x257F, 1);

                Logger.Log(LoggingLevel.Info, "PclService - Dynamic bridges added");
            }
            catch (Exception e)
            {
                Logger.Log(LoggingLevel.Error, "Adding dynamic bridge failed: " + e.Message);
            }

        }

        public void OnServiceDisconnected(ComponentName name)
        {
            Logger.Log(LoggingLevel.Info, "PclService callback - OnServiceDisconnected");
            pclService = null;
        }

        #region BR callbacks

        /// <summary>
        /// Repeated calls while a receiver is registered do nothing, so the handler cannot be
        /// attached twice.
        /// </summary>
        public void InitBarcodeReceiver(BarcodeEventHandler OnBarcodeScanned)
        {
            Logger.Log(LoggingLevel.Info, "PclService.InitBarcodeReceiver");
            if (brReceiver == null)
            {
                brReceiver = new MyBRReceiver();
                IntentFilter intentFilter = new IntentFilter(MyBRReceiver.ActionList.BarcodeEvent);
                intentFilter.AddAction(MyBRReceiver.ActionList.BarcodeClosed);
                pclService.RegisterReceiver(brReceiver, intentFilter);

                brReceiver.BarcodeDataReceived += OnBarcodeScanned;
            }
        }

        public void SetBarcodeReaderMode(int mode, byte[] result)
        {
            Logger.Log(LoggingLevel.Info, "PclService.SetBarcodeReaderMode");
            // Success is only logged and not returned; the caller supplies the result buffer.
            bool success = pclService.BcrSetReaderMode(mode, result);
            Logger.Log(LoggingLevel.Verbose, "Reader Mode success=" + success.ToString());
        }

        public void ReleaseBarcodeReceiver()
        {
            Logger.Log(LoggingLevel.Info, "PclService.ReleaseBarcodeReceiver");
            if (brReceiver != null)
            {
                try
                {
                    // One-byte buffer for the service's close status; its value is not checked.
                    byte[] result = new byte[1];
                    pclService.CloseBarcode(result);

                }
                catch (Exception e)
                {
                    Logger.Log(LoggingLevel.Critical, e.Message);
                    // Rethrowing here skips the unregister, so brReceiver stays set and a later
                    // call retries the close.
                    throw new BarcodeException(BarcodeException.BRErrorCode.CommunicationError, e.Message);
                }


                pclService.UnregisterReceiver(brReceiver);
                brReceiver = null;

            }
        }

        public bool OpenBarcode()
        {
            Logger.Log(LoggingLevel.Info, "PclService.OpenBarcode");
            if (pclService != null)
            {
                // One-byte status buffer filled by the service; 0 means the reader opened.
                byte[] result = new byte[1];

                try
                {
                    bool success = pclService.OpenBarcode(result);
                    Logger.Log(LoggingLevel.Info, string.Format("OpenBarcode result {0}: array {1}", success.ToString(), result[0].ToString()));

                    // Both a true return and a zero status byte are required; for example, true
                    // with status 1 returns false.
                    if (!success || result[0] != 0)
                        return false;
                }
                catch (Exception e)
                {
                    Logger.Log(LoggingLevel.Critical, e.Message);
                    throw new BarcodeException(BarcodeException.BRErrorCode.CommunicationError, e.Message);
                }
                return true;
            }
            else
                throw new BarcodeException(BarcodeException.BRErrorCode.OpenBR, "Cannot open PCL service");
        }

        #endregion
        #region PSP module methods

        /// <summary>
        /// Reports Connected only when the service is bound, ServerStatus succeeds and its status
        /// byte is 0x10; every other case reports Disconnected.
        /// </summary>
        public ConnectionStatus isCompanionConnected()
        {
            Logger.Log(LoggingLevel.Info, $"isCompanionConnected - entered");
            ConnectionStatus status = ConnectionStatus.Disconnected;
            if (pclService != null)
            {
                byte[] result = new byte[1];
                if(pclService.ServerStatus(result) && result[0] == 0x10)
                {
                    status = ConnectionStatus.Connected;
                }
            }
            Logger.Log(LoggingLevel.Info, $"Companion is {status }");
            return status;
        }

        #endregion
    }
}
