/*
 * Walks the mobile configuration wizard through its pages by clicking Next. It then checks that
 * what the wizard wrote into a new mission file is what LoadOptions reads back.
 */
using System.Windows.Forms;
using Galtebex.NumTextLibrary;
using Galtebex.Utilities;
using Galtebex.Wizards;
using Xunit;

namespace ControlPoint.Tests
{
    [Collection("OptionsDialog")]
    public class WizardTests
    {
        [Fact]
        public void MobileWizardPagesWriteTheOptionsThatLoadOptionsReads()
        {
            UtilitiesTests.NewMission();
            using (ConfigurationWizard wizard = new ConfigurationWizard(ConfigurationWizard.CONFIGURATION_TYPE.MOBILE))
            {
                wizard.Show();
                // The page now on show is taken as panel1's first control, so panel.Controls[0] is
                // read again after each Next.
                Panel panel = UtilitiesTests.Find<Panel>(wizard, "panel1");
                Button next = UtilitiesTests.Find<Button>(wizard, "nextBtn");

                UtilitiesTests.Find<RadioButton>(panel.Controls[0], "networkRadioButton").Checked = true;
                next.PerformClick();
                // Choosing the network option must lead to the IP address page.
                Assert.IsType<IPSelect>(panel.Controls[0]);
                UtilitiesTests.Find<IPText>(panel.Controls[0], "ipAddressText").Text = "192.168.1.20";
                UtilitiesTests.Find<IntText>(panel.Controls[0], "ipPortText").Value = 2201;
                next.PerformClick();
                UtilitiesTests.Find<RadioButton>(panel.Controls[0], "aor5000RadioBtn").Checked = true;
                next.PerformClick();
                // The next page is passed with its defaults, after which the button must read
                // Finish.
                next.PerformClick();
                Assert.Equal("Finish", next.Text);
                next.PerformClick();
            }

            // The saved choices are seen only after reloading: the network choice comes back as
            // MPT with its address and port, and the receiver as 673 after aor5000RadioBtn was
            // picked.
            OptionsDialog.LoadOptions();
            Assert.True(OptionsDialog.ConfiguredAsMobile);
            Assert.Equal(OptionsDialog.MobileDFType.MPT, OptionsDialog.MobileDFKind);
            Assert.Equal("192.168.1.20", OptionsDialog.MobileMPTIPAddress);
            Assert.Equal(2201, OptionsDialog.MobileMPTIPPort);
            Assert.Equal(673, OptionsDialog.MobileReceiver);
        }
    }
}
