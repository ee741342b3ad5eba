// Stand-in for the terminal's PCL utilities: the companions paired with this device and their activation.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Com.Ingenico.Pclutilities
{
    public class PclUtilities
    {
        public PclUtilities(Context context, string packageName, string fileName)
        {
            PairedCompanions = Terminal.Read("PCL_COMPANIONS").Select(name => new Companion(name, fileName)).ToList();
        }

        public ICollection<Companion> PairedCompanions { get; }
    }

    public class Companion
    {
        private readonly string fileName;

        internal Companion(string name, string fileName)
        {
            Name = name;
            this.fileName = fileName;
        }

        public string Name { get; }

        /// <summary>
        /// Records this companion in the pairing file, where PclService looks for it.
        /// </summary>
        public void Activate()
        {
            Terminal.PairingFiles[fileName] = Name;
        }
    }
}
