/*
 * Runs the plug-in once on the console, as the engine would. It subscribes to connection changes
 * before InitAsync so that none is missed, powers the barcode reader on and off while printing
 * scans, prints the payment device's type, and terminates.
 */
using System;
using System.Threading.Tasks;
using MelveDex.Engine.Domain.BarcodeReader;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP.Example
{
    /// <summary>
    /// Does the engine's part: creates the plug-in, starts it, uses its reader and payment device, and stops it.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            var eam = new EAManagement();
            eam.ConnectionStatusChanged += (sender, status) => Console.WriteLine("Connection: " + status);

            await eam.InitAsync();
            Console.WriteLine("Status: " + await eam.GetConnectionStatusAsync());

            var reader = eam.GetBarcodeReaderService();
            reader.BarcodeRead += (code, type) => Console.WriteLine("Scanned: " + code + " (" + type + ")");
            // A reader that cannot power on throws BarcodeException; catching it lets the run
            // still power off and terminate.
            try
            {
                reader.PowerOn();
            }
            catch (BarcodeException ex)
            {
                Console.WriteLine(ex.Message);
            }
            reader.PowerOff();

            Console.WriteLine("EFT: " + eam.GetEFT().GetType().Name);
            await eam.TerminateAsync();
        }
    }
}
