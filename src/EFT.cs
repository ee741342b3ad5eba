/*
 * Exposes EFTSwitch as IEFT and IPED, handing the accessory manager unchanged to the base
 * constructor.
 */
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.Dalmero.Switch;

namespace MelveDex.Engine.Plugin.Dalmero.iSMP
{
    internal class EFT : EFTSwitch, IEFT, IPED
    {
        public EFT(IEAManagement eaManagement):
        base( eaManagement) {} 
    }
}
