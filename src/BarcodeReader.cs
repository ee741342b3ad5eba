/*
 * Exposes the iSMP hardware barcode reader as an IBarcodeReaderService. Power and mode calls go to
 * the PclServiceConnection held by an EAManagement instance, and scan callbacks come back out as
 * BarcodeRead events.
 */
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Domain.BarcodeReader;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Plugin.Dalmero.iSMP.BRReceiver;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP
{
    public class BarcodeReader : IBarcodeReaderService
    {
        private EAManagement eaManagement;
        public BarcodeReader(IEAManagement eaManagement)
        {
           // The as cast yields null for any other IEAManagement implementation, so this class
           // needs the concrete EAManagement. Its connection must also be bound by InitAsync
           // before power or mode calls.
           this.eaManagement = eaManagement as EAManagement;
        }

        public event BarcodeEventHandler BarcodeRead;

        public bool IsHardwareBarcodeReader
        {
            get
            {
                return true;
            }
        }

        public bool ManualScanning
        {
            get
            {
                return true;
            }
        }
        
        public bool OverrideScanEvent()
        {
            return false; //It has a separate button to activate, expected overrides to be false
        }

        public void SetMode(ScanMode mode)
        {
            eaManagement.pclServiceConnection.SetBarcodeReaderMode(MyBRReceiver.BarcodeConstants.READER_MODE, new byte[100]); //payload
        }

        public void PowerOn()
        {
            // The callback is registered before the reader is opened, so scans delivered once it
            // opens reach OnBarcodeScanned.
            eaManagement.pclServiceConnection.InitBarcodeReceiver(OnBarcodeScanned);
            SetMode(ScanMode.Manual); //Always manual
            if (!eaManagement.pclServiceConnection.OpenBarcode())
                throw new BarcodeException(BarcodeException.BRErrorCode.RequestCouldNotBeProcessed, "Could not open connection with Barcode Reader");
        }

        public void PowerOff()
        {
            eaManagement.pclServiceConnection.ReleaseBarcodeReceiver();
        }

        public void OnBarcodeScanned(string code, BarcodeType type)
        {
            Logger.Log(LoggingLevel.Debug, "OnBarcodeScanned event fired");
            // With no subscribers, the scan is only logged and then dropped.
            BarcodeRead?.Invoke(code, type);
        }
    }
}
