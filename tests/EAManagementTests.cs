/*
 * Tests the plug-in's accessory management against the stubbed terminal and Android layer. xUnit
 * builds a new instance for each test, so each test gets its own EAManagement whose status changes
 * are recorded. Before InitAsync, each test sets the paired companions and scans through
 * environment variables, and DisposeAsync terminates it. Parallel runs are off because those
 * variables and the receiver registry are process-wide.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MelveDex.Engine.Domain.BarcodeReader;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using Xunit;

// The terminal's environment variables and Android's receivers are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelveDex.Engine.Plugin.Dalmero.iSMP.Tests
{
    public class EAManagementTests : IAsyncLifetime
    {
        private readonly EAManagement eam = new EAManagement();
        /// <summary>
        /// Holds each ConnectionStatusChanged event in arrival order; tests compare whole
        /// sequences, so an extra or repeated event fails them.
        /// </summary>
        private readonly List<ConnectionStatus> changes = new List<ConnectionStatus>();

        public EAManagementTests()
        {
            eam.ConnectionStatusChanged += (sender, status) => changes.Add(status);
        }

        public Task InitializeAsync()
        {
            return Task.CompletedTask;
        }

        public Task DisposeAsync()
        {
            return eam.TerminateAsync();
        }

        private Task StartAsync(string companions)
        {
            // Null removes the variable, so the stub pairs no terminal; the two PCL_SCANS codes
            // are what the stub reports when the reader opens.
            Environment.SetEnvironmentVariable("PCL_COMPANIONS", companions);
            Environment.SetEnvironmentVariable("PCL_SCANS", "4006381333931,9780201379624");
            return eam.InitAsync();
        }

        /// <summary>
        /// Broadcasts a state as the terminal's service would, through the shared registry the
        /// plug-in listens on.
        /// </summary>
        private static void SendState(string state)
        {
            var intent = new Intent("com.ingenico.pclservice.intent.action.STATE_CHANGED");
            intent.PutExtra("state", state);
            Application.Context.SendBroadcast(intent);
        }

        [Fact]
        public async Task StartConnectsToThePairedTerminal()
        {
            await StartAsync("iSMP-0001,iSMP-0002");

            Assert.Equal(new[] { ConnectionStatus.Connected }, changes);
            Assert.Equal(ConnectionStatus.Connected, await eam.GetConnectionStatusAsync());
        }

        [Fact]
        public async Task StartWithNoPairedTerminalStaysDisconnected()
        {
            await StartAsync(null);

            Assert.Equal(ConnectionStatus.Disconnected, await eam.GetConnectionStatusAsync());
            Assert.Empty(changes);
        }

        [Fact]
        public async Task StatusChangesOnlyOnARealChange()
        {
            await StartAsync("iSMP-0001");

            // StartAsync already raised Connected, so the repeated CONNECTED and the lowercase
            // connected add no event; only DISCONNECTED does.
            SendState("CONNECTED");
            SendState("connected");
            SendState("DISCONNECTED");
            Assert.Equal(new[] { ConnectionStatus.Connected, ConnectionStatus.Disconnected }, changes);

            // Asking the service brings back the terminal's own status, and reports that change too.
            Assert.Equal(ConnectionStatus.Connected, await eam.GetConnectionStatusAsync());
            Assert.Equal(ConnectionStatus.Connected, changes[2]);
        }

        [Fact]
        public async Task ReaderRaisesEachScanUntilPoweredOff()
        {
            await StartAsync("iSMP-0001");
            var reader = eam.GetBarcodeReaderService();
            var read = new List<string>();
            reader.BarcodeRead += (code, type) => read.Add(code + " " + type);

            reader.PowerOn();
            // PowerOn makes the stub broadcast both scan codes at once; BARCODE_CLOSED must leave
            // them as they are, each raised once as a Card.
            Application.Context.SendBroadcast(new Intent("com.ingenico.pclservice.action.BARCODE_CLOSED"));
            Assert.Equal(new[] { "4006381333931 Card", "9780201379624 Card" }, read);

            reader.PowerOff();
            // A scan sent after PowerOff must not reach BarcodeRead, so the count stays at two.
            var scan = new Intent("com.ingenico.pclservice.action.BARCODE_EVENT");
            scan.PutExtra("barcode", Encoding.UTF8.GetBytes("5012345678900"));
            Application.Context.SendBroadcast(scan);
            Assert.Equal(2, read.Count);
        }

        [Fact]
        public async Task ReaderCannotPowerOnWithNoTerminalConnected()
        {
            await StartAsync(null);

            // With no terminal paired, PowerOn must throw instead of opening the reader.
            var e = Assert.Throws<BarcodeException>(() => eam.GetBarcodeReaderService().PowerOn());
            Assert.Equal(BarcodeException.BRErrorCode.RequestCouldNotBeProcessed, e.ErrorCode);
        }

        [Fact]
        public void GetEFTReturnsThePluginsPaymentDevice()
        {
            IEFT eft = eam.GetEFT();

            Assert.IsAssignableFrom<IPED>(eft);
            // Sharing EAManagement's assembly shows the device comes from this plug-in, not the
            // Switch stub's EFTSwitch.
            Assert.Same(typeof(EAManagement).Assembly, eft.GetType().Assembly);
        }

        [Fact]
        public async Task StopDisconnectsAndIgnoresLaterStates()
        {
            await StartAsync("iSMP-0001");

            await eam.TerminateAsync();
            // Sent after TerminateAsync; the list must still end at Disconnected, so a stopped
            // plug-in no longer reacts to states.
            SendState("CONNECTED");

            Assert.Equal(new[] { ConnectionStatus.Connected, ConnectionStatus.Disconnected }, changes);
        }
    }
}
