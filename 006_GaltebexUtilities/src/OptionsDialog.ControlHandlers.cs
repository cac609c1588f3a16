/*
 * Event handlers for the options dialog, plus the enums its settings use. Most handlers keep
 * dependent controls shown or enabled in step with a checkbox or radio button. Three Validating
 * handlers keep the active remote server ports distinct. The revert-to-defaults action is guarded
 * by the administrator password and then rebuilt through SetDefaults and LoadDialogControls. The
 * GPS serial port selector hands ports back and forth with the shared COM port pool through
 * AddCOMPort and RemoveCOMPort.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Galtebex.NumTextLibrary;
using Galtebex.GeoConversion;
using System.IO.Ports;
using Galtebex.NetworkMessaging;

namespace Galtebex.Utilities {
    public partial class OptionsDialog : Form {
        /// <summary>
        /// Each member is a separate bit, so permissions combine with OR. For example, SiteEditing
        /// | MapMenu gives 0x0009, and a flag is tested by ANDing with its value.
        /// </summary>
        [Flags]
        private enum AdministratorOptions {
            None = 0x0000,
            SiteEditing        = 0x0001,
            ChannelEditing     = 0x0002,
            DFSettings         = 0x0004,
            MapMenu            = 0x0008,
            SiteCal            = 0x0010,
            TimeOptions        = 0x0020,
            DisplayOptions     = 0x0040,
            LoggingOptions     = 0x0080,
            ScanOptions        = 0x0100,
            RemoteOptions      = 0x0200,
            AlertOptions       = 0x0400
        };

        public enum SitePosition {
            SITE_ON_MAP,
            SOURCE_ON_MAP,
            SITE_CENTERED,
            SOURCE_CENTERED
        }

        public enum SlaveConnectionType {
            RADIO_MODEM,
            TCPIP,
            PHONE,
            DIRECT,
            UDPIP
        }

        public enum TimeZoneEnum {
            UTC,
            LOCAL
        }

        public enum TimeFormatEnum {
            TWELVE,
            TWENTY_FOUR
        }

        public enum ComPortUse {
            NONE,
            SLAVE,
            RADIO_MODEM,
            REMOTE,
            MOBILE
        }

        public enum MobileDFType {
            DDF6002,
            MPT
        }

        public enum LogFileTypePref {
            DAILY,
            RUN,
            FREQUENCY
        }

        /// <summary>
        /// OptionsDialog_FormClosing compares currentlySelectedTabIndex against these members to
        /// tell which tab is showing.
        /// </summary>
        public enum TabPageNum {
            GENERAL,
            TIMES,
            DISPLAY,
			SITES,
            RADIO_MODEM,
            REMOTES,
            SLAVE,
            LOGGING,
            PLAYBACK,
            SCREEN_CAPTURE,
            ENCRYPTION,
            SCAN,
            ALERT_SOUNDS,
            ADMINISTRATOR
        }

        private void icomRadioButton_CheckedChanged(object sender, EventArgs e) {
            // The address label and combo box are shown only while this radio button is selected.
            if (icomRadioButton.Checked) {
                icomAddrLabel.Show();
                icomAddrComboBox.Show();
            }
            else {
                icomAddrComboBox.Hide();
                icomAddrLabel.Hide();
            }
        }
        private void label48_Click(object sender, EventArgs e) {
        }

        private void enableAutoScrollCheckBox_CheckedChanged(object sender, EventArgs e) {
            // The whole auto-scroll group box follows the checkbox, so every control inside it is
            // enabled or disabled together.
            if (enableAutoScrollCheckBox.Checked) {
                autoScrollOptionsGroupBox.Enabled = true;
            }
            else {
                autoScrollOptionsGroupBox.Enabled = false;
            }
        }

        private void showMGRSCheckbox_CheckedChanged(object sender, EventArgs e) {
            mgrsPrecisionComboBox.Visible = showMGRSCheckbox.Checked;
            if (showMGRSCheckbox.Checked) {
                // The combo box is matched by string, so it selects the current precision only if
                // an item equal to mgrsPrecision.ToString() exists.
                mgrsPrecisionComboBox.SelectedItem = mgrsPrecision.ToString();
            }
        }

        private void remoteAudioMonitoring_CheckedChanged(object sender, EventArgs e) {
            remoteAudioMonitoringPort.Enabled = remoteAudioMonitoring.Checked;
        }

        private void remoteUDPCheckBox_CheckedChanged(object sender, EventArgs e) {
            remoteUDPPort.Enabled = remoteUDPCheckBox.Checked;
        }

        private void RemoteIPPort_Validating(object sender, CancelEventArgs e) {
            // A conflict counts only when the other port's control is enabled. For example, if the
            // IP port and the UDP port are both 5000 and the UDP checkbox is on, validation is
            // cancelled; with the checkbox off the UDP port is disabled and ignored.
            if (RemoteIPPort.Value == remoteUDPPort.Value && remoteUDPPort.Enabled) {
                e.Cancel = true;
            }
            if (RemoteIPPort.Value == remoteAudioMonitoringPort.Value && remoteAudioMonitoringPort.Enabled) {
                e.Cancel = true;
            }
            // Setting Cancel keeps focus in this control, so the user must pick a distinct port
            // before moving on.
            if (e.Cancel) {
                MessageBox.Show("Each active remote server must have a unique port number.\nPlease change the port number." , "Port Assignment Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void remoteUDPPort_Validating(object sender, CancelEventArgs e) {
            // Same rule as the IP port check, seen from the UDP port: it clashes only with enabled
            // controls.
            if (remoteUDPPort.Value == RemoteIPPort.Value && RemoteIPPort.Enabled) {
                e.Cancel = true;
            }
            if (remoteUDPPort.Value == remoteAudioMonitoringPort.Value && remoteAudioMonitoringPort.Enabled) {
                e.Cancel = true;
            }
            if (e.Cancel) {
                MessageBox.Show("Each active remote server must have a unique port number.\nPlease change the port number.", "Port Assignment Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void remoteAudioMonitoringPort_Validating(object sender, CancelEventArgs e) {
            if (remoteAudioMonitoringPort.Value == remoteUDPPort.Value && remoteUDPPort.Enabled) {
                e.Cancel = true;
            }
            // Audio monitoring port check, with the same enabled-only rule as the other two
            // handlers.
            if (RemoteIPPort.Value == remoteAudioMonitoringPort.Value && RemoteIPPort.Enabled) {
                e.Cancel = true;
            }
            if (e.Cancel) {
                MessageBox.Show("Each active remote server must have a unique port number.\nPlease change the port number.", "Port Assignment Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void revertToDefaultBtn_Click(object sender, EventArgs e) {
            bool goOn = false;

            // The password prompt appears only when administrator protection is on and no correct
            // password has yet been entered in this dialog.
            if (adminEnableCheckbox.Checked) {
                if (passwordEntered) {
                    goOn = true;
                }
                else {
                    String password = GetAdminPassword();
                    PasswordEntryForm pef = new PasswordEntryForm(password);
                    // Success is kept in passwordEntered, so later protected actions in the same
                    // dialog session skip the prompt.
                    passwordEntered = (pef.ShowDialog() == DialogResult.OK);
                    goOn = passwordEntered;
                }
             }
             else {
                goOn = true;
            }

            if (goOn) {

                DialogResult result = MessageBox.Show("You are about to change all the settings to their default values.\n" +
                    "Are you certain you want to do this?", "Revert To Default Settings", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                // SetDefaults resets the stored values, and LoadDialogControls then pushes them
                // into the controls so the form shows the defaults straight away.
                if (result == DialogResult.Yes) {
                    // revert to our default settings
                    SetDefaults();

                    // update the controls
                    LoadDialogControls();
                }
            }
        }

        private void AESDESRadioButton_Click(object sender, EventArgs e) {
            keyBox.Enabled = true;
            // Shows the key currently held by Encryptor, and the length label shows its character
            // count.
            keyBox.Text = Galtebex.NetworkMessaging.Encryptor.EncryptionKey;
            keyLengthText.Text = keyBox.Text.Length.ToString();
        }

        private void noEncryptRadioButton_Click(object sender, EventArgs e) {
            keyBox.Enabled = false;
            // Clearing the key box and setting the length to 0 leaves no key visible while
            // encryption is off.
            keyBox.Text = "";
            keyLengthText.Text = "0";
        }

        private void OptionsDialog_FormClosing(object sender, FormClosingEventArgs e) {
            // Closing is vetoed only on the encryption tab with the key box enabled, when
            // OkBtn.Tag holds false; a null Tag never blocks closing.
            if (currentlySelectedTabIndex == TabPageNum.ENCRYPTION && keyBox.Enabled && OkBtn.Tag != null) {
                e.Cancel = !(bool)OkBtn.Tag;
            }
        }

        private void holdAveragePositionCheckBox_CheckedChanged(object sender, EventArgs e) {
            averageEstimateHoldTimeTextBox.Enabled = holdAveragePositionCheckBox.Checked;
        }

        private void useGPSTextBox_CheckedChanged(object sender, EventArgs e) {
            gpsTimeSelect();
        }

        private void gpsSerialPortComboBox_SelectedIndexChanged(object sender, EventArgs e) {

            // Tag remembers the port chosen before this change, so the two ports can be swapped in
            // the shared pool.
            string prevPort = gpsSerialPortComboBox.Tag as string;
            string curPort = gpsSerialPortComboBox.SelectedItem as string;
            // Raising the event again for the same selection leaves the pool untouched.
            if (prevPort != curPort) {
                // update so the comports get adjusted.
                AddCOMPort(prevPort);
                // The old port goes back to the pool and the new one is taken out, so other COM
                // port selectors cannot offer the port the GPS is using.
                RemoveCOMPort(curPort);
                gpsSerialPortComboBox.Tag = curPort;
            }
        }
    }

}
