// Stand-in for the Switch plug-in that this plug-in extends; its payment logic is no part of this project.
using System;
using System.Threading.Tasks;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.BarcodeReader;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.Dalmero.Switch
{
    public abstract class EAManagementSwitch
    {
        protected ConnectionStatus connectionStatus = ConnectionStatus.Disconnected;

        protected EAManagementSwitch(IDAL dal, ISettingsService settingsService)
        {
        }

        public event EventHandler<ConnectionStatus> ConnectionStatusChanged;

        public virtual Task InitAsync()
        {
            return Task.CompletedTask;
        }

        public virtual Task TerminateAsync()
        {
            return Task.CompletedTask;
        }

        protected void OnConnectionStatusChanged(ConnectionStatus status)
        {
            ConnectionStatusChanged?.Invoke(this, status);
        }

        public abstract IEFT GetEFT();

        public abstract IBarcodeReaderService GetBarcodeReaderService();
    }

    public class EFTSwitch : IEFT
    {
        public EFTSwitch(IEAManagement eaManagement)
        {
        }
    }
}
