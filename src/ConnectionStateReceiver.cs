/*
 * Maps connection-state broadcasts to EAManagement updates: a "state" extra of "CONNECTED" reports
 * Connected, and any other value reports Disconnected.
 */
using Android.Content;
using MelveDex.Engine.Core;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP
{
    public class ConnectionStateReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Supplied once through the constructor and used for every broadcast.
        /// </summary>
        private EAManagement eam;

        public ConnectionStateReceiver(EAManagement eam)
        {
            this.eam = eam;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var state = intent.GetStringExtra("state");
            Logger.Log(Domain.LoggingLevel.Info, "OnReceive: State=" + state);
            // The comparison is exact and case-sensitive, so "connected" or any unknown value is
            // reported as Disconnected.
            if (state.Equals("CONNECTED"))
                eam.UpdateConnectionStatusAndNotifyIfChanged(Engine.Domain.ExternalAccessoryManagement.ConnectionStatus.Connected);
            else
                eam.UpdateConnectionStatusAndNotifyIfChanged(Engine.Domain.ExternalAccessoryManagement.ConnectionStatus.Disconnected);
        }

    }
}
