/*
 * Collects an IP address and port and writes them to the OPTIONS section as MOBILEMPTIPADDRESS and
 * MOBILEMPTIPPORT.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Galtebex.Utilities;

namespace Galtebex.Wizards
{
    public partial class IPSelect : BaseUC
    {
        public IPSelect()
        {
            InitializeComponent();
        }

        public override void WriteParmsToIniFile()
        {
            base.WriteParmsToIniFile();
            OptionsDialog.CurrentIniFile.Section = "OPTIONS";
            OptionsDialog.CurrentIniFile.SetVal("MOBILEMPTIPADDRESS", ipAddressText.Text);
            OptionsDialog.CurrentIniFile.SetVal("MOBILEMPTIPPORT", ipPortText.Value);
        }
    }
}
