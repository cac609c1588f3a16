/*
 * Exercises settings, ini files, logging, playback files and the admin password gate through
 * OptionsDialog's static state and the mission file it points at. NewMission gives each test a
 * fresh mission file in its own temp folder. Find reaches private designer controls by reflection,
 * and AnswerModal can close message boxes while a modal loop runs. Most tests write settings
 * either through the dialog or straight into CurrentIniFile. They then call LoadOptions so the
 * static properties are read back from that file before asserting.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Galtebex.NetworkMessaging;
using Galtebex.NumTextLibrary;
using Galtebex.Utilities;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>
    /// Shares the "OptionsDialog" collection with the other tests that change OptionsDialog's
    /// static state, so none of them run at the same time.
    /// </summary>
    [Collection("OptionsDialog")]
    public class UtilitiesTests
    {
        /// <summary>Opens a new, empty mission (ini) file in a folder of its own.</summary>
        internal static string NewMission()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Points all later option loads and saves at this file, which does not exist yet.
            OptionsDialog.MissionFileName = Path.Combine(dir, "Test.msn");
            return dir;
        }

        /// <summary>
        /// Closes the first modal window (a message box) from inside its own modal loop and hands on
        /// its title; disposing the timer stops it.
        /// </summary>
        internal static Timer AnswerModal(Action<string> shown)
        {
            // A Windows Forms timer ticks on the UI thread, so it still fires while a modal loop
            // is running there.
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        shown(f.Text);
                        f.Close();
                        // Only one modal window is closed per tick; a second message box is closed
                        // on a later tick.
                        break;
                    }
            };
            answer.Start();
            return answer;
        }

        /// <summary>A designer control of a form, also one on a tab page the form has taken out.</summary>
        internal static T Find<T>(Control form, string name) where T : Control
        {
            // Reads the private field by name instead of searching Controls, which is why a
            // control taken out of the visible tree is still found. A wrong name makes GetField
            // return null, and the call then fails.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void OptionsSavedByTheDialogAreLoadedFromTheMissionFile()
        {
            string dir = NewMission();
            OptionsDialog.LoadOptions();
            // Apply makes sure this folder exists; keep it out of the user's documents.
            GoogleEarth.GoogleEarthFileFolder = Path.Combine(dir, "GoogleEarth");
            using (OptionsDialog dialog = new OptionsDialog())
            {
                dialog.Show();
                Find<IntText>(dialog, "PollTimeText").Value = 750;
                Find<RadioButton>(dialog, "DegMinBtn").Checked = true;
                Find<CheckBox>(dialog, "logBearingsCheckBox").Checked = true;
                Find<CheckBox>(dialog, "logTextMessagesCheckBox").Checked = false;
                Find<CheckBox>(dialog, "disableCompassCheckbox").Checked = true;
                // The test relies on OK writing the changed values into the mission file before
                // the using block disposes the dialog.
                Find<Button>(dialog, "OkBtn").PerformClick();
            }

            // Reloading from the file, not from the dialog, proves that each value survived the
            // round trip.
            OptionsDialog.LoadOptions();
            Assert.Equal(750, OptionsDialog.PollingInterval);
            Assert.True(OptionsDialog.DisplayMinutes);
            Assert.True(OptionsDialog.BearingLoggingEnabled);
            Assert.False(OptionsDialog.TextMessageLoggingEnabled);
            Assert.True(OptionsDialog.CompassDisabled);
            // Never stored by the dialog, yet timers are built from them, so they must not be 0.
            Assert.Equal(500, OptionsDialog.SystemSyncTime);
            Assert.True(OptionsDialog.LocalBlankingTimerInterval > 0);
        }

        [Fact]
        public void EncryptionKeyIsSetByTheUnlockedEncryptionPageOnly()
        {
            NewMission();
            OptionsDialog.LoadOptions();
            string key = Encryptor.EncryptionKey;
            try
            {
                using (OptionsDialog dialog = new OptionsDialog())
                {
                    dialog.Show();
                    // A plain OK, without unlocking the encryption page, must leave the key as it
                    // was.
                    Find<Button>(dialog, "OkBtn").PerformClick();
                }
                Assert.Equal(key, Encryptor.EncryptionKey);

                using (OptionsDialog dialog = new OptionsDialog())
                {
                    dialog.Show();
                    TextBox password = Find<TextBox>(dialog, "passwordBox");
                    password.Text = Encryptor.Password;
                    // Calls the private key handler with Return, as pressing Enter in the box
                    // would, to unlock the page with the right password.
                    dialog.GetType().GetMethod("passwordBox_KeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(dialog, new object[] { password, new KeyEventArgs(Keys.Return) });
                    Find<TextBox>(dialog, "keyBox").Text = "7bytkey";
                    Find<Button>(dialog, "OkBtn").PerformClick();
                }
                Assert.Equal("7bytkey", Encryptor.EncryptionKey);
            }
            finally
            {
                // Encryptor is static, so the earlier key is restored even when an assert fails.
                Encryptor.EncryptionKey = key;
            }
        }

        [Fact]
        public void IniSectionsAndKeysMatchWhateverTheirCase()
        {
            string fn = Path.Combine(NewMission(), "case.ini");
            IniFile ini = new IniFile(fn, false);
            ini.Section = "Options";
            ini.SetVal("MReceiver", 673);
            // Switching to an upper-case section name must still find the key written under
            // "Options".
            ini.Section = "OPTIONS";
            Assert.Equal(673, ini.GetIntVal("MRECEIVER", 0));

            // Writing with a lower-case key replaces the existing entry instead of adding one, as
            // the single-line check below proves. The negative value shows that the sign survives.
            ini.SetVal("mreceiver", -16777216);
            ini.Section = "options";
            Assert.Equal(-16777216, ini.GetIntVal("MReceiver", 0));
            // A missing key gives back the default that is passed in.
            Assert.Equal("none", ini.GetStrVal("MissingKey", "none"));
            Assert.Single(File.ReadAllLines(fn), l => l.StartsWith("mreceiver", StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void BearingsAndPositionsAreLoggedAsTheRowsGiven()
        {
            string dir = NewMission();
            // Logging settings go straight into the mission's ini file, and LoadOptions then reads
            // them into the static options.
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "OPTIONS";
            ini.SetVal("LOGFILEEN", true);
            ini.SetVal("LOGFILEFOLDER", Path.Combine(dir, "Log"));
            OptionsDialog.LoadOptions();

            // Opening the files writes each one's header row, which the asserts expect as the
            // first line.
            DataLogger.CheckAndOpenLogFiles();
            // The bearing row is passed with its own CRLF and the position row without one, yet
            // each file must hold exactly the header and one row.
            DataLogger.WriteLogFile("12/13/2026\t10:00:00.0\tAlpha\t45.5\t-122.6\t270\t5\t162.55\r\n");
            DataLogger.WritePositionLogFile("12/13/2026\t10:00:01.0\t45.4\t-122.5\t162.55");
            string bearings = DataLogger.LogFileName;
            string positions = DataLogger.PositionLogFileName;
            DataLogger.CloseLogFile();
            DataLogger.ClosePositionLogFile();

            Assert.Equal(new[] { "Date\tTime\tSite\tLatitude\tLongitude\tBearing\tS\tFrequency",
                                 "12/13/2026\t10:00:00.0\tAlpha\t45.5\t-122.6\t270\t5\t162.55" },
                         File.ReadAllLines(bearings));
            Assert.Equal(new[] { "Date\tTime\tLatitude\tLongitude\tFrequency",
                                 "12/13/2026\t10:00:01.0\t45.4\t-122.5\t162.55" },
                         File.ReadAllLines(positions));
        }

        [Fact]
        public void PlaybackRecordsAreReadBackInTimeOrder()
        {
            string fn = Path.Combine(NewMission(), "run.pbk");
            OptionsDialog.LoadOptions();
            DateTime start = new DateTime(2026, 12, 13, 10, 0, 0);
            Assert.True(Playback.CreatePlaybackFile(fn, FileMode.Create, FileAccess.Write));
            FixedSitePlaybackRecord site = new FixedSitePlaybackRecord();
            site.siteName = "Alpha";
            site.latitude = 45.5;
            Playback.WritePlaybackFileHeader(new[] { site });
            // 120 records, each pair arriving swapped, so both the batches written at 100 and the
            // rest written on close must come out sorted.
            for (int i = 0; i < 120; i++)
            {
                PlaybackRecord p = new PlaybackRecord();
                // i ^ 1 flips the lowest bit. So i = 0 gives second 1, i = 1 gives second 0, i = 2
                // gives 3, and so on, with each bearing matching its time.
                p.recordTime = start.AddSeconds(i ^ 1);
                p.siteType = "FIXED";
                p.siteName = "Alpha";
                p.bearing = i ^ 1;
                Playback.LogPlaybackRecord(p);
            }
            Playback.ClosePlaybackFile();

            Assert.True(Playback.OpenPlaybackFilePlayback(fn));
            // Reading back must yield all 120 records and the one fixed site from the header.
            Assert.Equal(120, Playback.Count());
            Assert.Equal("Alpha", Playback.GetFixedSiteRecords().Single().siteName);
            for (int i = 0; i < 120; i++)
            {
                PlaybackRecord p = Playback.ReadRecord(i);
                // Record i must have time start + i seconds and bearing i, which shows that
                // sorting put each swapped pair back in order.
                Assert.Equal(start.AddSeconds(i), p.recordTime);
                Assert.Equal(i, p.bearing);
                Assert.Equal("Alpha", p.siteName);
            }
            Playback.StopPlayback();
        }

        [Fact]
        public void EmptyRecordingInThePlaybackFolderKeepsTheEarlierRecordings()
        {
            string dir = NewMission(), folder = dir + "\\PLAYBACK";
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "OPTIONS";
            ini.SetVal("PLAYBACKFOLDER", folder);
            OptionsDialog.LoadOptions();
            Directory.CreateDirectory(Path.Combine(dir, "PLAYBACK", "162.55"));
            string earlier = Path.Combine(dir, "PLAYBACK", "162.55", "earlier.pck");
            File.WriteAllText(earlier, "");

            Assert.True(Playback.CreatePlaybackFile(folder + "\\run.pck", FileMode.CreateNew, FileAccess.Write));
            Playback.WritePlaybackFileHeader(new FixedSitePlaybackRecord[0]);
            // Closing with a header of no sites and no records must remove the new file, as
            // checked next, without touching the earlier file in the subfolder.
            Playback.ClosePlaybackFile();

            Assert.False(File.Exists(Path.Combine(dir, "PLAYBACK", "run.pck")));
            Assert.True(File.Exists(earlier));
        }

        [Fact]
        public void AdminGateRefusesAWrongPassword()
        {
            NewMission();
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "OPTIONS";
            ini.SetVal("AEPD", Encryptor.EncryptInternalString("secret"));
            ini.SetVal("AEOW", 1);   // site editing
            OptionsDialog.LoadOptions();

            bool stayedOpen = false;
            EventHandler idle = null;
            // Runs each time the UI thread goes idle, including inside the password form's modal
            // loop. Until that form is open it returns at once.
            idle = delegate
            {
                PasswordEntryForm form = Application.OpenForms.OfType<PasswordEntryForm>().FirstOrDefault();
                if (form == null) return;
                // Unhooked first so that the handler acts on just one showing of the form.
                Application.Idle -= idle;
                form.Controls.OfType<TextBox>().Single().Text = "wrong";
                ((Button)form.AcceptButton).PerformClick();
                // Checked right after the wrong password is accepted, so it shows the form stays
                // open instead of closing on bad input.
                stayedOpen = form.Visible;
                ((Button)form.CancelButton).PerformClick();
            };
            Application.Idle += idle;

            // The assertions expect reading this property to show the password form and to return
            // false once that form is cancelled.
            Assert.False(OptionsDialog.AdminSiteEditEnabled);
            Assert.True(stayedOpen);
            Assert.False(PasswordEntryForm.PasswordEntered);
        }
    }
}
