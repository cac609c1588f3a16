/*
 * Shows, hides and enables the option-page controls of a partial options dialog as the user
 * changes connection, security, scan, sound and admin settings. COM port names move between a
 * shared pool of available ports and the controls that claim them: RemoveCOMPort takes a chosen
 * port out of the pool, and AddCOMPort gives it back when its control is cleared. Page access runs
 * through tabControl1_Selected, which records the current page, calls PasswordCheckTabpage for
 * admin-guarded pages, and then re-runs that page's checkbox handler to restore the right
 * visibility. A single passwordEntered flag is shared by the tab, admin and site handlers, so one
 * successful password entry unlocks later guarded pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Media;
using System.Drawing;
using System.Drawing.Drawing2D;
using Galtebex;
using Galtebex.NetworkMessaging;

namespace Galtebex.Utilities
{
   public partial class OptionsDialog : Form
   {
      /// <summary>
      /// Shared CheckedChanged handler for the slave connection radio buttons: the branch follows
      /// whichever button is now checked (cable, network or phone), while sender tells which button
      /// raised the event, so port bookkeeping runs only for the relevant button.
      /// </summary>
      private void slaveRadioButton_CheckedChanged(object sender, System.EventArgs e)
      {
         RadioButton btn = sender as RadioButton;
         // Radio modem and plain serial both need only a COM port, so every network and phone
         // control is hidden.
         if(slaveRadioModemBtn.Checked || slaveSerialBtn.Checked)
         {
            //================================
            // direct connection with cable
            slaveComPortBox.Show();
            slaveComPortLabel.Show();
            slaveIPAddressBox.Hide();
            slaveIPRadioButton.Hide();
            slaveURLRadioButton.Hide();
            slaveURLTextBox.Hide();
            slaveIPPortBox.Hide();
            slaveIPPortLabel.Hide();
            slaveModemSetup.Hide();
            slaveModemSetupLabel.Hide();
            slavePhoneNumberLabel.Hide();
            slavePhoneText.Hide();
            //==============================
            if( (btn == slaveRadioModemBtn) && slaveRadioModemBtn.Checked)
            {
               // suppressMessages is set while handlers run during programmatic changes, so the
               // notice appears only on a user-driven change.
               if(!suppressMessages)
               {
                  if(configuredAsMobile)
                  {
                      MessageBox.Show("All mobile sites on the a network must be assigned\na unique ID number");
                  }
                  else
                  {
                     MessageBox.Show("To connect using the radio modem all local sites\nmust be assigned a unique network id number\nUse the Site Editor to assign these numbers.");
                  }
               }
               // On a mobile site the radio modem needs the ID field instead of the slave name
               // box.
               if(configuredAsMobile)
               {
                  mobileIDText.Show();
                  label23.Show();
                  slaveNameBox.Hide();
               }
            }
            if( (btn == slaveRadioModemBtn) || (btn == slaveSerialBtn))
            {
               // Example: with an empty pool the list is left as it is and no port is claimed.
               if(AvailableCOMPorts.Length > 0)
               {
                  slaveComPortBox.Items.Clear();
                  slaveComPortBox.Items.AddRange(availableCOMPorts.ToArray());
                  // "NONE" means no port is assigned yet, so the first free port is taken as the
                  // default.
                  if(slaveCOMPort == "NONE")
                     slaveComPortBox.SelectedIndex = 0;
                  else slaveComPortBox.SelectedItem = slaveCOMPort; // selects from the available ports only
                 // The selected port leaves the shared pool so other pages cannot offer it too.
                 RemoveCOMPort(slaveComPortBox.SelectedItem as string);
               }
            }
         }
         else if(slaveTcpBtn.Checked || slaveUDPBtn.Checked)
         {
            //=========================
            // UDPIP or TCP connection
            slaveComPortBox.Hide();
            slaveComPortLabel.Hide();
            // A port still held by the slave is useless on a network link, so it goes back to the
            // pool and the slave is marked as having none.
            if(slaveCOMPort != "NONE")
            { // return the port to the available list
               AddCOMPort(slaveCOMPort);
               slaveCOMPort = "NONE";
            }
            if(slaveURLRadioButton.Checked)
            {
               slaveURLTextBox.Show();
               slaveIPAddressBox.Hide();
            }
            else
            {
               slaveURLTextBox.Hide();
               slaveIPAddressBox.Show();
            }

            // Mobile sites use the ID field only for the radio modem; on a network link the
            // editable name box takes its place.
            if(configuredAsMobile)
            {
               mobileIDText.Hide();
               label23.Hide();
               slaveNameBox.Show();
               slaveNameBox.Text = slaveName;
               slaveNameBox.Enabled = true;
            }
            slaveIPRadioButton.Show();
            slaveURLRadioButton.Show();
            slaveIPPortBox.Show();
            slaveIPPortLabel.Show();
            slaveModemSetup.Hide();
            slaveModemSetupLabel.Hide();
            slavePhoneNumberLabel.Hide();
            slavePhoneText.Hide();
            // An event from a cable or phone button here means that button has just been left, so
            // its selected port is returned and the list emptied.
            if( (btn == slaveRadioModemBtn) ||
                (btn == slavePhoneBtn) ||
                (btn == slaveSerialBtn) )
            {
               if(slaveComPortBox.SelectedIndex >= 0)
               {// return the selected port to the available list
                  AddCOMPort(slaveComPortBox.SelectedItem as string);
                  slaveComPortBox.Items.Clear();
                  slaveCOMPort = "NONE";
               }
            }
            // Stored settings are copied back into the controls each time the network branch is
            // shown.
            slaveIPPortBox.Value = slaveIPPort;
            slaveIPAddressBox.Text = slaveIPAddress;
            slaveURLTextBox.Text = slaveURL;
            // Setting both buttons keeps exactly one of IP address or URL selected, matching the
            // stored flag.
            if(slaveURLEnabled)
            {
               slaveURLRadioButton.Checked = true;
               slaveIPRadioButton.Checked = false;  // just a sanity check

            }
            else
            {
               slaveURLRadioButton.Checked = false;
               slaveIPRadioButton.Checked = true;  // just a sanity check
            }
         }
         else if(slavePhoneBtn.Checked)
         {
            //=========================
            // Modem connection
            slaveComPortBox.Show();
            // Phone links show the modem setup string and phone number along with the COM port
            // list.
            slaveComPortLabel.Show();
            slaveIPAddressBox.Hide();
            slaveIPRadioButton.Hide();
            slaveURLRadioButton.Hide();
            slaveURLTextBox.Hide();
            slaveIPPortBox.Hide();
            slaveIPPortLabel.Hide();
            slaveModemSetup.Show();
            slaveModemSetupLabel.Show();
            slavePhoneNumberLabel.Show();
            slavePhoneText.Show();
            // The list is only rebuilt when the phone button itself raised the event, so a change
            // from another button does not claim a second port.
            if(btn == slavePhoneBtn)
            {
               slaveComPortBox.Items.Clear();
               slaveComPortBox.Items.AddRange(availableCOMPorts.ToArray());
               // Selecting index 0 needs a non-empty list, so it is skipped when no port is
               // available.
               if(slaveCOMPort == "NONE" && slaveComPortBox.Items.Count > 0)
                  slaveComPortBox.SelectedIndex = 0;
               else slaveComPortBox.SelectedItem = slaveCOMPort;
               // Claims the chosen port from the pool, as in the cable branch.
               RemoveCOMPort(slaveComPortBox.SelectedItem as string);           
            }
            slaveModemSetup.Text = slaveSetupString;
            slavePhoneText.Text = slavePhoneNumber;
         }
      }

      /// <summary>
      /// Turning slave mode on picks the stored connection type; turning it off hides the slave
      /// controls, returns any claimed port and, on non-mobile sites, restores the pages that slave
      /// mode removes.
      /// </summary>
      private void slaveSelectCheckBox_CheckedChanged(object sender, EventArgs e)
      {
         if(slaveSelectCheckBox.Checked)
         {
            if(configuredAsMobile)  // disable all Remote Site collection features
            {
               // For mobile sites all three buttons are cleared first, so only the stored type is
               // re-checked; PHONE, DIRECT and unknown values leave none checked.
               groupBox4.Enabled = true;
               slaveRadioModemBtn.Checked = false;
               slaveTcpBtn.Checked = false;
               slaveUDPBtn.Checked = false;
               switch(slaveConnectionType)
               {
                  default:
                  case SlaveConnectionType.PHONE:
                  case SlaveConnectionType.DIRECT:
                     break;
                  case SlaveConnectionType.RADIO_MODEM:
                     slaveRadioModemBtn.Checked = true;
                     break;
                  case SlaveConnectionType.TCPIP:
                     slaveTcpBtn.Checked = true;
                     break;
                  case SlaveConnectionType.UDPIP:
                     slaveUDPBtn.Checked = true;
                     break;
               }

            }
            else
            {
               if(!suppressMessages)
               {
                  // Slave mode and remote monitoring exclude each other, so both the radio modem
                  // enable and every remote port checkbox are cleared below.
                  MessageBox.Show("SignalTrack will now supply site data to a master network control site.\nAll remote connection monitoring will be disabled\n");
               }
               groupBox4.Enabled = true;
               if(rmEnabledBox.Checked == true)
               {
                  rmEnabledBox.Checked = false;
               }
               foreach (CheckBox cb in enCheckBoxes)
               {
                  if (cb.Checked)
                     cb.Checked = false;
               }
               // With no free port and no existing slave connection, no cable or phone option can
               // work, so those buttons are disabled and TCP is forced.
               if((AvailableCOMPorts.Length == 0) && (!slaveConnectionEnabled))
               {
                  slaveRadioModemBtn.Enabled = false;
                  slavePhoneBtn.Enabled = false;
                  slaveSerialBtn.Enabled = false;
                  slaveTcpBtn.Checked = true;
               }
               else
               {
                  slaveRadioModemBtn.Enabled = true;
                  slavePhoneBtn.Enabled = true;
                  slaveSerialBtn.Enabled = true;
                  // Checking the stored type raises slaveRadioButton_CheckedChanged, which lays
                  // out the controls for that type.
                  switch(slaveConnectionType)
                  {
                     case SlaveConnectionType.RADIO_MODEM: slaveRadioModemBtn.Checked = true; break;
                     case SlaveConnectionType.TCPIP: slaveTcpBtn.Checked = true; break;
                     case SlaveConnectionType.UDPIP: slaveUDPBtn.Checked = true; break;
                     case SlaveConnectionType.PHONE: slavePhoneBtn.Checked = true; break;
                     case SlaveConnectionType.DIRECT: slaveSerialBtn.Checked = true; break;
                  } // end switch
               }

               // The remote, radio modem and scan pages do not apply while this site supplies data
               // to a master, so they are removed from the tab control.
               tabControlDop.TabPages.Remove(remotesTabPage);
               tabControlDop.TabPages.Remove(radioModemTabPage);

               tabControlDop.TabPages.Remove(scanTabpage);
               
               slaveNameBox.Enabled = true;
            }
          } // end if checked
          else
          {
             if(configuredAsMobile)
             {
                // Returns the slave's port to the pool before the list is cleared, or it would be
                // lost.
                if(slaveComPortBox.SelectedItem != null)
                {
                    AddCOMPort(slaveComPortBox.SelectedItem as string);
                }
                slaveComPortBox.Hide();
                slaveComPortBox.Items.Clear();
                slaveComPortLabel.Hide();
                mobileIDText.Hide();
                groupBox4.Enabled = false;
                label23.Hide();
                slaveIPAddressBox.Hide();
                slaveIPRadioButton.Hide();
                slaveURLTextBox.Hide();
                slaveURLRadioButton.Hide();
                slaveIPPortBox.Hide();
                slaveIPPortLabel.Hide();
             }
             else
             {
                // Same port return as the mobile branch, followed by a full reset of every slave
                // connection button.
                if(slaveComPortBox.SelectedItem != null)
                {
                    AddCOMPort(slaveComPortBox.SelectedItem as string);
                }
                slaveComPortBox.Items.Clear();
                slaveComPortBox.Hide();
                slaveComPortLabel.Hide();
                slaveIPAddressBox.Hide();
                slaveIPRadioButton.Hide();
                slaveURLTextBox.Hide();
                slaveURLRadioButton.Hide();
                slaveIPPortBox.Hide();
                slaveIPPortLabel.Hide();
                slaveModemSetup.Hide();
                slaveModemSetupLabel.Hide();
                slavePhoneNumberLabel.Hide();
                slavePhoneText.Hide();
                slaveRadioModemBtn.Checked = false;
                slaveTcpBtn.Checked = false;
                slaveUDPBtn.Checked = false;
                slavePhoneBtn.Checked = false;
                groupBox4.Enabled = false;

                // Each page is reinserted at a fixed position only if missing, so repeated
                // unchecking adds no duplicate pages.
                if(!tabControlDop.TabPages.Contains(radioModemTabPage))
                    tabControlDop.TabPages.Insert(2,radioModemTabPage);
                if(!tabControlDop.TabPages.Contains(remotesTabPage))
                    tabControlDop.TabPages.Insert(3,remotesTabPage);
                if(!tabControlDop.TabPages.Contains(scanTabpage))
                    tabControlDop.TabPages.Insert(8,scanTabpage);


                slaveNameBox.Enabled = false;
            }

          }
      }

      /// <summary>
      /// Validating handler: any character outside dialChars cancels the event, which keeps focus
      /// in the box until the number is fixed.
      /// </summary>
      private void slavePhoneText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         // The comma (',') inserts a pause in the dialing cycle so that cross
         //   connect, long distance and other dialing prefixes can be used
         string dialChars = "-.()01234567890PT*#W,ABCD";
         char[] numberChars = slavePhoneText.Text.ToCharArray();
         foreach(char c in numberChars)
         {
            // Example: "555-1234,9" passes, while "555 1234" fails on the space.
            if(!dialChars.Contains(new string(c,1)))
            {
               e.Cancel = true;
               break;
            }
         }
         if(e.Cancel)
         {
            MessageBox.Show("Invalid Phone Number. Please correct.","Invalid Phone Number");
         }
      }

      private void remoteTimeoutText_TextChanged(object sender, EventArgs e)
      {

      }

      /// <summary>
      /// Pressing Enter with the correct encryption password reveals the encryption settings and
      /// loads the current type and key into them.
      /// </summary>
      private void passwordBox_KeyUp(object sender, KeyEventArgs e)
      {
         if( e.KeyCode == Keys.Return)
         {
            if(passwordBox.Text == Encryptor.Password)
            {
               pswdChangeBtn.Enabled = true;
               groupBox5.Enabled = true;
               groupBox5.Visible = true;
               label21.Visible = true;
               keyBox.Visible = true;
               keyLengthText.Visible = true;
               label22.Visible = true;
               //================================
               AESRadioButton.Tag = 16;
               // Each radio button's Tag holds the key length that IsEncryptionKeyValid demands
               // when that button is checked; the no-encryption button requires an empty key.
               DESRadioButton.Tag = 7;
               noEncryptRadioButton.Tag = 0;
               // Only AES and DES load the stored key; for NONE the key box stays as it was.
               switch (Encryptor.EncryptType)
               {
                  case Encryptor.EncryptionType.AES:
                     {
                        AESRadioButton.Checked = true;
                        keyBox.Enabled = true;
                        keyBox.Text = Encryptor.EncryptionKey;
                        keyLengthText.Value = Encryptor.EncryptionKey.Length;

                        break;
                     }
                  case Encryptor.EncryptionType.DES:
                     {
                        DESRadioButton.Checked = true;
                        keyBox.Enabled = true;
                        keyBox.Text = Encryptor.EncryptionKey;
                        keyLengthText.Value = Encryptor.EncryptionKey.Length;
                        break;
                     }
                  case Encryptor.EncryptionType.NONE:
                     {
                        noEncryptRadioButton.Checked = true;
                        break;
                     }
               }
            }
            else
            {
               MessageBox.Show("Invalid Password. Try again.");
            }
         }
      }

      private void keyBox_KeyUp(object sender, KeyEventArgs e)
      {
         // Refreshes the length display on every key release so the user sees the count while
         // typing.
         keyLengthText.Value = keyBox.Text.Length;
      }

      private void keyBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
            // Cancelling keeps focus in the key box while its length does not match the selected
            // type.
            e.Cancel = !IsEncryptionKeyValid();
      }

      /// <summary>
      /// Gets the required length from the Tag of the first checked radio button in groupBox5 and
      /// compares it with the key text; with no button checked the required length stays 0.
      /// </summary>
      private bool IsEncryptionKeyValid()
      {
         int length = 0;
         bool valid = true;
         foreach (RadioButton rb in groupBox5.Controls)
         {
            if (rb.Checked)
            {
               length = (int)rb.Tag;
               break;
            }
         }
         // Example: DES checked (Tag 7) with key "abc" gives length 3, so the message asks for 7
         // characters and false is returned.
         if (keyBox.Text.Length != length)
         {
            MessageBox.Show("Encryption key must be " + length + " characters long.\nPlease reenter the key");
            valid = false;
         }
         // The result is also stored on the OK button's Tag for code that reads it on closing.
         OkBtn.Tag = valid;
         return valid;
      }


      /// <summary>
      /// A confirmed new password replaces the encryptor's password and is echoed in the password
      /// box.
      /// </summary>
      private void pswdChangeBtn_Click(object sender, EventArgs e)
      {
         Galtebex.Utilities.PasswordForm passwordDialog = new PasswordForm();
         if(passwordDialog.ShowDialog() == DialogResult.OK)
         {
            Encryptor.Password = passwordDialog.password;
            passwordBox.Text = passwordDialog.password;
         }
      }

      /// <summary>
      /// Validates the encryption key set in the Encryption tab page
      /// if not valid, tab selection is cancelled after warning the user
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void tabControl_Selecting(object sender, TabControlCancelEventArgs e)
      {

         // currentlySelectedTabIndex still names the page being left, because tabControl1_Selected
         // updates it only after a switch; leaving the encryption page with a bad enabled key
         // blocks the switch.
         if (currentlySelectedTabIndex == TabPageNum.ENCRYPTION)
         {
            if (keyBox.Enabled && !IsEncryptionKeyValid())
            {
               e.Cancel = true;
            }
         }

      }


		//********************
      private void tabControl1_Selected(object sender, TabControlEventArgs e)
      {
         // The unboxing cast requires each page's Tag to hold a TabPageNum; the value is kept for
         // tabControl_Selecting on the next switch.
         string AdminPasswd = AdminPassword;
         currentlySelectedTabIndex = (TabPageNum)e.TabPage.Tag;
         switch (currentlySelectedTabIndex)
         {
				case TabPageNum.ALERT_SOUNDS:
               if(AdminAlertOptionsEnabled)
                  PasswordCheckTabpage(this.AlertSoundTabPage, AdminPasswd);
               break;
            case TabPageNum.DISPLAY:
               if(AdminDisplayOptionsEnabled)
                  PasswordCheckTabpage(this.DisplayTabPage, AdminPasswd);
               break;

            //-------------------
            case TabPageNum.LOGGING:
               // After a password check enables every control on the page, the page's own checkbox
               // handler runs to hide or disable what its current state calls for.
               if(AdminLogOptionsEnabled)
                  if(PasswordCheckTabpage(this.loggingTabPage, AdminPasswd))
                     this.loggingEnableBox_CheckedChanged(loggingEnableBox,new EventArgs());
               break;
            case TabPageNum.PLAYBACK:
               if(AdminLogOptionsEnabled)
                  if(PasswordCheckTabpage(this.playbackTabPage, AdminPasswd))
                     this.playBackEnabledBox_CheckedChanged(this.playBackEnabledBox, new EventArgs());
               break;

            //---------------
            case TabPageNum.RADIO_MODEM:
               // When remote options are not admin-guarded, the port list is set up without a
               // password check.
               if(AdminRemoteOptionsEnabled)
               {
                   if(PasswordCheckTabpage(this.radioModemTabPage, AdminPasswd))
                       HandleRadioModemPageSelect();
               }
               else
               {
                   HandleRadioModemPageSelect();
               }
               break;
            case TabPageNum.REMOTES:
               if(AdminRemoteOptionsEnabled)
                  if (PasswordCheckTabpage(this.remotesTabPage, AdminPasswd))
                     this.RemoteTCPIPEnable_CheckedChanged(this.RemoteTCPIPEnable, new EventArgs());
               // The slave name and network name boxes are kept in step: this page copies one way
               // and the SLAVE page copies back.
               slaveNameBox.Text = networkNameTextBox.Text;
               {
                  int usedPortCount = 0;
                  foreach (CheckBox cb in enCheckBoxes)
                  {
                     if (cb.Checked)
                     {
                        usedPortCount++;
                     }
                  }
                  // Each unchecked remote port checkbox may be enabled only while free ports
                  // remain; example: 3 available ports and 1 checked box leave 2, so the first two
                  // unchecked boxes are enabled and the rest are disabled.
                  int availablePorts = AvailableCOMPorts.Length - usedPortCount;
                  foreach (CheckBox cb in enCheckBoxes)
                  {
                     if (!cb.Checked)
                     {
                        if (availablePorts > 0)
                        {
                           cb.Enabled = true;
                           availablePorts--;
                        }
                        else
                        {
                           // Each checkbox's Tag holds the ComboBox for its port, which is
                           // disabled along with it.
                           cb.Enabled = false;
                           (cb.Tag as ComboBox).Enabled = false;
                        }
                     }
                  }
               }

               break;
            case TabPageNum.SLAVE:
               if (AdminRemoteOptionsEnabled)
                  if (PasswordCheckTabpage(this.slaveTabPage, AdminPasswd))
                     this.slaveSelectCheckBox_CheckedChanged(this.slaveSelectCheckBox, new EventArgs());
               //-----------------------------
               networkNameTextBox.Text = slaveNameBox.Text;
               // following is required to set radioModemBtn state
               if (slaveSelectCheckBox.Checked)
                  if (!slaveRadioModemBtn.Checked)
                  {
                     // With no free port and the radio modem not already chosen, that option
                     // cannot be used, so its button is disabled.
                     if (AvailableCOMPorts.Length == 0)
                        slaveRadioModemBtn.Enabled = false;
                  }

               break;
            //---------------
            case TabPageNum.SCAN:
               if (AdminScanOptionsEnabled)
                  if (PasswordCheckTabpage(scanTabpage, AdminPasswd))
                     this.scanMonitorCheckbox_CheckedChanged(scanMonitorCheckbox, new EventArgs());
               break;
            //----------------
            case TabPageNum.TIMES:
               // The GPS port layout is refreshed even when the password check is skipped.
               if(AdminTimeOptionsEnabled && !suppressMessages)
                  PasswordCheckTabpage(this.TimeSettingsPage, AdminPasswd);
               gpsTimeSelect();
               break;
            case TabPageNum.SITES:
               break;
            //---------------------------
            case TabPageNum.SCREEN_CAPTURE:
               break;
            case TabPageNum.ENCRYPTION:
               break;
            //======================
            default:    // default
               break;
         }
      }

      /// <summary>
      /// Fills the radio modem port list from the pool and, if the modem is enabled, keeps its
      /// assigned port listed and selected.
      /// </summary>
      private void HandleRadioModemPageSelect()
      {
         comPortBox.Items.AddRange(AvailableCOMPorts);
         if (rmEnabledBox.Checked)  // must contain a modem com port
         {
            // A value containing "COM" or "/dev/tty" means a modem port is already assigned. It is added back to
            // the list because it is no longer in the available pool.
            if (radioModemCOMPort.Contains("COM") || radioModemCOMPort.StartsWith("/dev/tty"))
            {
               comPortBox.Items.Add(radioModemCOMPort);
               comPortBox.SelectedItem = radioModemCOMPort;
            }
            else
            {
               // Without an assigned port the first list entry is selected, which needs at least
               // one free port.
               comPortBox.SelectedIndex = 0;
            }
         }
         else
         {
            // The enable box is disabled only when there is neither an assigned port nor any free
            // port, since enabling the modem would then have nothing to select.
            if (!(radioModemCOMPort.Contains("COM") || radioModemCOMPort.StartsWith("/dev/tty")) && AvailableCOMPorts.Length == 0)
            {
               rmEnabledBox.Enabled = false;
            }
            else
            {
               rmEnabledBox.Enabled = true;
            }
         }
      }

      //*****************************
      private string AdminPassword
      {
          // Returns an empty string unless admin mode is on and a stored encrypted password
          // exists, in which case the decrypted value is returned.
          get
          {
              string password = "";

              if(adminEnableCheckbox.Checked)
              {
                  CurrentIniFile.Section = "OPTIONS";
                  string encPassword = CurrentIniFile.GetStrVal("AEPD", "");
                  if(encPassword.Length > 0)
                      password = Encryptor.DecryptInternalString(encPassword);
              }
              return password;
          }
      }

      //********************
      private void gpsTimeSelect()
      {
         // Shows the GPS serial port list only when GPS time is used on a non-mobile site; the
         // combo box Tag holds the port claimed for GPS and is the single record of that claim.
         if(useGPSCheckBox.Checked && !configuredAsMobile)
         {
            // serial port selection for the GPS time module
            gpsSerialPortLabel.Show();
            gpsSerialPortComboBox.Show();
            gpsSerialPortComboBox.Items.Clear();
            gpsSerialPortComboBox.Items.AddRange(AvailableCOMPorts);
            if(gpsSerialPortComboBox.Tag != null)
            {// The selected port must continue to be part of the selection list
               // The claimed port is no longer in the pool, so it is added back to the list to
               // stay selectable.
               gpsSerialPortComboBox.Items.Add(gpsSerialPortComboBox.Tag as string);
               gpsSerialPortComboBox.SelectedItem = gpsSerialPortComboBox.Tag as string;
            }
            else
            {  // if no port was previously selected use 1st port in list
               // With no available port GPS time cannot be used, so the box is unchecked.
               if(gpsSerialPortComboBox.Items.Count == 0)
               {
                  // With no port to offer, GPS time cannot be used, so the box is unchecked and
                  // the list stays visible but empty.
                  useGPSCheckBox.Checked = false;
                  return;
               }
               gpsSerialPortComboBox.SelectedIndex = 0;
               // Recording the port in the Tag marks it as the GPS port for later visits and for
               // return to the pool.
               gpsSerialPortComboBox.Tag = gpsSerialPortComboBox.SelectedItem as string;
            }
         }
         else
         { // Eliminate Serial port selection for the GPS time module
            gpsSerialPortComboBox.Hide();
            gpsSerialPortLabel.Hide();
            // Returns the GPS port to the pool and clears the Tag so it is not returned twice.
            if(gpsSerialPortComboBox.Tag != null)
            {
               AddCOMPort(gpsSerialPortComboBox.Tag as string);
            }
            gpsSerialPortComboBox.Tag = null;
         }
      }


      //*****************************
      bool PasswordCheckTabpage( TabPage page, string adminPwd)
      {

      // password check if we have not already done it
         if(!passwordEntered)
         {
            // The dialog is shown only while no password has been accepted this session; after one
            // success, every guarded page unlocks without asking again.
            Galtebex.Utilities.PasswordEntryForm passwordDialog = new PasswordEntryForm(adminPwd);
            passwordEntered = passwordDialog.ShowDialog() == DialogResult.OK;
            passwordDialog.Dispose();
         }
         // else we use it
         foreach(Control ctrl in page.Controls)
         {
            // Only direct children of the page are switched; a failed check leaves them all
            // disabled.
            ctrl.Enabled = passwordEntered;
         }
         // return value is verification success
         return passwordEntered;
      }

      //**********************
      private void screenCaptureFolderBtn_Click(object sender, EventArgs e)
      {
         // ensure directory exists
         if(!Directory.Exists(screenCaptureFileFolder))
         {
            // The folder is created first so the browser can open on it.
            Directory.CreateDirectory(screenCaptureFileFolder);
         }
         System.Windows.Forms.FolderBrowserDialog folderDialog = new FolderBrowserDialog();
         folderDialog.SelectedPath = screenCaptureFileFolder;
         if(folderDialog.ShowDialog() == DialogResult.OK)
         {
            // Cancelling leaves the folder and text box unchanged.
            screenCaptureFileFolder = folderDialog.SelectedPath;
            this.screenFolderBox.Text = screenCaptureFileFolder;      
         }
         folderDialog.Dispose();
      }

      private void holdBearingCheckBox_CheckedChanged(object sender, EventArgs e)
      {
         HoldTimeTextBox.Enabled = holdBearingCheckBox.Checked;
      }

      private void remoteTimeoutText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         // Example with maxMobileSites of 10: a value of 4 is raised to 10, while 0 and 12 are
         // left as they are.
         if( (remoteTimeoutText.Value > 0) &&
             (remoteTimeoutText.Value < maxMobileSites) )
         {
            remoteTimeoutText.Value = maxMobileSites;
         }
      }

      //***********
      /// <summary>
      /// event for scan monitor checkbox, if checked, visible scan settings, otherwise - hidden
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void scanMonitorCheckbox_CheckedChanged(object sender, EventArgs e)
      {
         // The monitor time box is enabled or disabled, while the dwell and linger controls are
         // shown or hidden.
         if (scanMonitorCheckbox.Checked)
         {
            scanDwellTimeTextbox.Visible = true;
            scanDwellRadioButton.Visible = true;
            scanMonitorTimeTextbox.Enabled = true;
            label26.Visible = true;
            label27.Visible = true;
            scanLingerRadioButton.Visible = true;
            scanLingerTimeTextbox.Visible = true;
         }
         else
         {
            scanDwellTimeTextbox.Visible = false;
            scanDwellRadioButton.Visible = false;
            scanMonitorTimeTextbox.Enabled = false;
            label26.Visible = false;
            label27.Visible = false;
            scanLingerRadioButton.Visible = false;
            scanLingerTimeTextbox.Visible = false;
         }
      }

      //*********
      /// <summary>
      /// event for Dwell radio Button, if checked, and Scan monitoring is checked, enable dwell timeout textock and disable linger timeout
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void scanDwellRadioButton_Click(object sender, EventArgs e)
      {
         // The dwell and linger choices are made exclusive here by hand, so the linger button is
         // unchecked and its time box disabled.
         if (scanMonitorCheckbox.Checked && scanDwellRadioButton.Checked)
         {
            scanDwellTimeTextbox.Enabled = true;
            scanLingerTimeTextbox.Enabled = false;
            scanLingerRadioButton.Checked = false;
         }
      }

      //******
      /// <summary>
      /// event for Linger radio Button, if checked, and Scan monitoring is checked, enable linger timeout textock and disable dwell timeout
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void scanLingerRadioButton_Click(object sender, EventArgs e)
      {
         // Mirror of the dwell handler: linger gets the enabled time box and dwell is unchecked.
         if (scanMonitorCheckbox.Checked && scanLingerRadioButton.Checked)
         {
            scanLingerTimeTextbox.Enabled = true;
            scanDwellTimeTextbox.Enabled = false;
            scanDwellRadioButton.Checked = false;
         }
      }


      //*****

      private void playSoundCheckBox_CheckedChanged(object sender, EventArgs e)
      {
         // The enabled flag is updated from the checkbox before the layout changes.
         playSoundEnabled = playSoundCheckBox.Checked;
         if (playSoundEnabled == true)
         {
            playSoundTimeoutTextBox.Show();
            playSoundTimeoutTextBox.Show();
            playSoundFileNameTextBox.Show();
            playSoundIntervalTextBox.Show();
            label28.Show();
            label29.Show();
            playSoundFileButton.Show();
            this.label30.Show();  // Sound File Name label
            // With no file chosen yet, the file dialog opens at once, starting in a Sounds folder
            // beside the executable if one exists.
            if (playSoundFilename == "")
            {
               string soundDir = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Sounds";
               if (Microsoft.VisualBasic.FileIO.FileSystem.DirectoryExists(soundDir))
               {
                  soundFileDialog.InitialDirectory = soundDir;
               }
               soundFileDialog.ShowDialog();
            }
         }
         else
         {
            playSoundTimeoutTextBox.Hide();
            playSoundTimeoutTextBox.Hide();
            playSoundFileNameTextBox.Hide();
            playSoundIntervalTextBox.Hide();
            label28.Hide();
            label29.Hide();
            playSoundFileButton.Hide();
            this.label30.Hide();  // Sound File Name label
         }
      }

      private void playSoundFileButton_Click(object sender, EventArgs e)
      {
         // The dialog starts in the Sounds folder when no file is set, otherwise on the current
         // file.
         if (playSoundFilename == "")
         {
            string soundDir = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Sounds";
            if (Microsoft.VisualBasic.FileIO.FileSystem.DirectoryExists(soundDir))
            {
               soundFileDialog.InitialDirectory = soundDir;
            }
         }
         else
         {
            soundFileDialog.FileName = playSoundFilename;
            soundFileDialog.InitialDirectory = System.IO.Path.GetFullPath(playSoundFilename);
         }
         soundFileDialog.ShowDialog();

      }

      /// <summary>
      /// Runs when the user confirms a file: the path is stored, shown, and played once as a
      /// preview.
      /// </summary>
      private void soundFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
      {
         playSoundFilename = soundFileDialog.FileName;
         playSoundFileNameTextBox.Text = soundFileDialog.FileName;
         SoundPlayer player = new SoundPlayer(soundFileDialog.FileName);
         player.Play();
         player.Dispose();
      }

      /// <summary>
      /// Checking stores a new encrypted admin password in the OPTIONS section and unlocks the
      /// admin page; unchecking asks for the stored password unless it was already entered this
      /// session.
      /// </summary>
      private void adminEnableCheckbox_CheckedChanged(object sender, EventArgs e)
      {
         IniFile ini = CurrentIniFile;
         ini.Section = "OPTIONS";
         if(adminEnableCheckbox.Checked)
         {
             Galtebex.Utilities.PasswordForm passwordDialog = new PasswordForm();
             if(passwordDialog.ShowDialog()== DialogResult.OK)
             {
                 foreach(Control ctrl in adminTabPage.Controls)
                 {
                     ctrl.Enabled = true;
                 }
                 string adminPassword = Encryptor.EncryptInternalString(passwordDialog.password);
                 // The encrypted password is kept under the "AEPD" key, which AdminPassword and
                 // GetAdminPassword read back.
                 ini.SetVal("AEPD", adminPassword);
                 this.passwordEntered = true;
             }
             else
             {
                 // The handler is detached while the checkbox is reverted so the reset does not
                 // re-enter this method and reopen the dialog.
                 this.adminEnableCheckbox.CheckedChanged -= new EventHandler(adminEnableCheckbox_CheckedChanged);
                 adminEnableCheckbox.Checked = false;
                 this.adminEnableCheckbox.CheckedChanged += new EventHandler(adminEnableCheckbox_CheckedChanged);
             }
          }
          else
          {
             if(!this.passwordEntered)
             {
                // The second argument is the fallback used when no stored value exists.
                string encPassword = ini.GetStrVal("AEPD", "GALTEBEX");
                Galtebex.Utilities.PasswordEntryForm passwordDialog = new PasswordEntryForm(Encryptor.DecryptInternalString(encPassword));
                if(passwordDialog.ShowDialog() == DialogResult.OK)
                   DisableAdministrator(ini);
                else
                {
                   // Declining the password keeps admin mode on, again with the handler detached
                   // during the reset.
                   this.adminEnableCheckbox.CheckedChanged -= new EventHandler(adminEnableCheckbox_CheckedChanged);
                   adminEnableCheckbox.Checked = true;
                   this.adminEnableCheckbox.CheckedChanged += new EventHandler(adminEnableCheckbox_CheckedChanged);
                }

             }
             else
             {
                DisableAdministrator(ini);
             }
          }
      }

      //********************
      private void DisableAdministrator(IniFile ini)
      {
         // Clearing the stored value turns off password prompts, since AdminPassword then returns
         // an empty string.
         ini.SetVal("AEPD", "");
         foreach(Control ctrl in this.adminTabPage.Controls)
         {
            ctrl.Enabled = false;
         }
         // These two controls stay usable after all other admin page controls are disabled so
         // admin mode can be turned on again or defaults restored.
         adminEnableCheckbox.Enabled = true;
         revertToDefaultBtn.Enabled = true;
      }
      private void adminSiteCheckBox_CheckedChanged(object sender, EventArgs e)
      {
         // The check runs only in admin mode and only until a password has been accepted;
         // suppressMessages stops the revert below from prompting a second time.
         if(adminEnableCheckbox.Checked && !suppressMessages && !this.passwordEntered)
         {
            string adminPassword = GetAdminPassword();
            PasswordEntryForm passwordDialog = new PasswordEntryForm(adminPassword);
            this.passwordEntered = passwordDialog.ShowDialog() == DialogResult.OK;
            if (!passwordEntered)
            { // reset the checkbox (setting it will invoke this same method
               // Toggling the checkbox back raises this handler again, and the suppressMessages
               // flag makes that call skip the password check.
               this.suppressMessages = true;
               (sender as CheckBox).Checked = !(sender as CheckBox).Checked;
               this.suppressMessages = false;
            }
         }
      }

      //******************************
      private static string GetAdminPassword()
      {
         // Unlike AdminPassword, this reads and decrypts the stored value whether or not admin
         // mode is checked.
         CurrentIniFile.Section = "OPTIONS";
         string encPassword = CurrentIniFile.GetStrVal("AEPD", "");
         return Encryptor.DecryptInternalString(encPassword);
      }

      //*************
      private void slaveURLRadioButton_CheckedChanged(object sender, EventArgs e)
      {
         // Only relevant on TCP or UDP links; the IP button is kept opposite to the URL button,
         // and the matching entry box is shown.
         if(slaveTcpBtn.Checked || slaveUDPBtn.Checked)
         {
            slaveIPRadioButton.Checked = !slaveURLRadioButton.Checked;  // just a sanity check
            if(slaveURLRadioButton.Checked)
            {
               slaveURLTextBox.Show();
               slaveIPAddressBox.Hide();
            }
            else
            {
               slaveIPAddressBox.Show();
               slaveURLTextBox.Hide();
            }
         }
      }

      //*************
      private void networkMonitoringCheckBox_CheckedChanged(object sender, EventArgs e)
      {
         // The port and network name boxes can be edited only while network monitoring is on.
         if (networkMonitoringCheckBox.Checked)
         {
            networkMonitoringPortText.Enabled = true;
            this.networkNameTextBox.Enabled = true;
         }
         else
         {
            networkMonitoringPortText.Enabled = false;
            this.networkNameTextBox.Enabled = false;
         }
      }

      //*****
      private void siteSizeComboBox_DrawItem(object sender, DrawItemEventArgs e)
      {

         // Owner-draw handler: each item's text is the size in pixels, and a black arrowhead of
         // that size is drawn centered in the item's bounds.
         if (e.Index >= 0)
         {
            GraphicsPath path = new GraphicsPath();
            Point[] arrowPoints = new Point[4];
            Point half;
            double angle;
            int side;
            Rectangle r = e.Bounds;
            half = new Point((r.Left + e.Bounds.Right) / 2, (e.Bounds.Top + e.Bounds.Bottom) / 2);
            angle = 45;

            // Item text must be numeric; Convert.ToInt32 throws a FormatException on other text.
            side = Convert.ToInt32(this.siteSizeComboBox.Items[e.Index] as string);
            // Example for side 20 with angle 45: the points land at about (+7,-7), (0,+10),
            // (-3,+3) and (-10,0) from the center, after integer truncation, giving an arrowhead
            // pointing up and to the right with its notch toward the lower left.
            arrowPoints[0] = new Point(half.X + (int)((double)side / 2 * Math.Sin(angle * Math.PI / 180)), half.Y - (int)((double)side / 2 * Math.Cos(angle * Math.PI / 180)));
            arrowPoints[1] = new Point(half.X + (int)((double)side / 2 * Math.Sin((angle + 135) * Math.PI / 180)), half.Y - (int)((double)side / 2 * Math.Cos((angle + 135) * Math.PI / 180)));
            arrowPoints[2] = new Point(half.X - (int)((double)side / 4 * Math.Sin(angle * Math.PI / 180)), half.Y + (int)((double)side / 4 * Math.Cos(angle * Math.PI / 180)));
            arrowPoints[3] = new Point(half.X + (int)((double)side / 2 * Math.Sin((angle + 225) * Math.PI / 180)), half.Y - (int)((double)side / 2 * Math.Cos((angle + 225) * Math.PI / 180)));


            // AddLines joins the four points, and FillPath closes the figure back to the first
            // point.
            path.AddLines(arrowPoints);
            e.Graphics.FillPath(new SolidBrush(Color.Black), path);
            path.Dispose();
         }
      }

      //****************************************
      //========================================

   }
}
