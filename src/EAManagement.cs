/*
 * Manages the connection to an Ingenico companion device on Android for the iSMP plugin, on top of
 * EAManagementSwitch. InitAsync registers a broadcast receiver for PclService state changes,
 * activates the first paired companion and binds to PclService, then runs the base initialisation.
 * TerminateAsync runs the base shutdown first, then unbinds the service and unregisters the
 * receiver. The bound PclServiceConnection is shared with the EFT and BarcodeReader objects this
 * class creates, so they only work between those two calls. Connection status changes are passed
 * on only when the value actually differs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Com.Ingenico.Pclservice;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.BarcodeReader;
using MelveDex.Engine.Domain.EFT;
using Com.Ingenico.Pclutilities;
using MelveDex.Engine.Plugin.Dalmero.Switch;
using Android.App;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP
{
    public class EAManagement : EAManagementSwitch, IEAManagement
    {

        internal EAManagement(IDAL dal, ISettingsService settingsService) : base(dal, settingsService)
        {

        }

        /// <summary>
        /// The parameterless constructor supplies a default DAL and a SettingsService keyed by the
        /// plugin namespace string.
        /// </summary>
        public EAManagement() : this(new DAL(), new SettingsService("MelveDex.Engine.Plugin.Dalmero.iSMP")) { }

        /// <summary>
        /// The same pairing file name is passed both to PclUtilities and to the PclService intent.
        /// </summary>
        const string FILE_NAME = "pairing_addr.txt";

        internal PclServiceConnection pclServiceConnection { get; set; }
        private bool isBoundToPclService = false;
        private ConnectionStateReceiver csr;


        public override async Task InitAsync()
        {
            Logger.Log(LoggingLevel.Trace, "InitAsync()");

            // A status of NOT_SUPPORTED skips all Android setup and the base InitAsync as well.
            if (connectionStatus == ConnectionStatus.NOT_SUPPORTED)
                return;

            Context context = Application.Context;

            RegisterToConnectionEvent(context);
            ActivateCompanion(context);
            BindToPclService(context);

            await base.InitAsync();
        }

        private void RegisterToConnectionEvent(Context context)
        {
            csr = new ConnectionStateReceiver(this);
            context.RegisterReceiver(csr, new IntentFilter("com.ingenico.pclservice.intent.action.STATE_CHANGED"));
        }

        private void BindToPclService(Context context)
        {
            pclServiceConnection = new PclServiceConnection();
            Intent intent = new Intent(context, typeof(PclService));
            intent.PutExtra("PACKAGE_NAME", context.PackageName);
            intent.PutExtra("FILE_NAME", FILE_NAME);
            // Bind.AutoCreate lets Android create the service if it is not already running. The
            // result is kept so that TerminateAsync unbinds only a binding that succeeded.
            isBoundToPclService = context.BindService(intent, pclServiceConnection, Bind.AutoCreate);
            if (isBoundToPclService)
                Logger.Log(LoggingLevel.Trace, "PclService is now bound and ready");
            else
                Logger.Log(LoggingLevel.Error, "Failed to bind to PclService");
        }

        //Connects to companion device if one is already paired
        private void ActivateCompanion(Context context)
        {
            var pclUtilities = new PclUtilities(context, context.PackageName, FILE_NAME);
            var devices = pclUtilities.PairedCompanions;
            if (devices != null && devices.Count > 0)
            {
                // When several companions are paired, only the first one in the list is activated.
                var device = devices.First();
                device.Activate();
                Logger.Log(LoggingLevel.Info, "Device: " + device.Name);
            }
            else
            {
                Logger.Log(LoggingLevel.Info, "No device connected");
            }
        }

        public override async Task TerminateAsync()
        {
            Logger.Log(LoggingLevel.Trace, "TerminateAsync()");

            await base.TerminateAsync();

            if (isBoundToPclService)
            {
                // The connection is set to null after unbinding, so later calls that reach
                // pclServiceConnection fail until InitAsync binds again.
                Application.Context.UnbindService(pclServiceConnection);
                pclServiceConnection = null;
                isBoundToPclService = false;
            }

            Context context = Application.Context;
            if (csr != null)
            {
                context.UnregisterReceiver(csr);
                csr = null;
            }
        }

        #region IEAManagement

        public override IEFT GetEFT()
        {
            Logger.Log(LoggingLevel.Trace, "GetEFT()");
            return new EFT(this);
        }

        public override IBarcodeReaderService GetBarcodeReaderService()
        {
            Logger.Log(LoggingLevel.Trace, "GetBarcodeReaderService()");
            return new BarcodeReader(this);
        }

        #endregion

        #region connectionstatus management

        internal void UpdateConnectionStatusAndNotifyIfChanged(ConnectionStatus status)
        {
            // Only a changed value triggers OnConnectionStatusChanged. For example, two reports of
            // the same status in a row raise one notification.
            if (connectionStatus != status)
            {
                connectionStatus = status;
                OnConnectionStatusChanged(status);
                Logger.Log(LoggingLevel.Info, "Connection status updated to:" + status);
            }
        }

        public async Task<ConnectionStatus> GetConnectionStatusAsync()
        {
            // The companion query runs on the thread pool and needs a bound connection, because
            // pclServiceConnection is null before InitAsync and after TerminateAsync.
            return await Task.Run(() =>
            {
                ConnectionStatus internalstatus = pclServiceConnection.isCompanionConnected();
                UpdateConnectionStatusAndNotifyIfChanged(internalstatus);
                return internalstatus;
            });
        }

        #endregion
    }
}
