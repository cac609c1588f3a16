/*
 * Tests channel groups through Form1's private handlers and fields, reached by reflection, and
 * through ChannelSelectionDialog directly. Most tests seed the mission ini's CHANNELS section with
 * NAME, FREQUENCY, ENABLED and PRIORITY keys per index plus NUMCHANNELS, run a handler, then read
 * the channel drop-down or the ini. Because one window is shared by every test in the class, each
 * finally block deletes all channels, zeroes NUMCHANNELS and clears MissionFileChanged. The
 * OptionsDialog collection keeps these tests from running alongside others that touch the same
 * static options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galtebex.ControlPoint;
using Galtebex.Utilities;
using Galtebex.ZenmeLia;
using Xunit;

namespace ControlPoint.Tests
{
    /// <summary>The channel groups, through the main window's own handlers.</summary>
    [Collection("OptionsDialog")]
    public class LogAndChannelTests : IClassFixture<MainWindowFixture>
    {
        /// <summary>
        /// One window from the class fixture serves every test here, so channels left by one test
        /// would be seen by the next.
        /// </summary>
        private readonly Form1 window;

        public LogAndChannelTests(MainWindowFixture fixture)
        {
            window = fixture.Window;
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw NullReferenceException.
        /// </summary>
        private T Field<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
        }

        /// <summary>
        /// Invokes a private instance method by name; an exception inside it arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        private void Call(string handler, params object[] args)
        {
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, args);
        }

        [Fact]
        public void ChannelGroupSavedThenLoadedGivesTheSameChannels()
        {
            // The group file is written into the directory that NewMission returns.
            string file = Path.Combine(UtilitiesTests.NewMission(), "group.csv");
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "CHANNELS";
            ini.SetVal("NAME0", "Net A");
            ini.SetVal("FREQUENCY0", 151.625);
            ini.SetVal("ENABLED0", true);
            ini.SetVal("PRIORITY0", false);
            ini.SetVal("NAME1", "Net B");
            ini.SetVal("FREQUENCY1", 146.52);
            ini.SetVal("ENABLED1", true);
            ini.SetVal("PRIORITY1", true);
            // NUMCHANNELS tells the program how many indexed entries to read, here 0 and 1.
            ini.SetVal("NUMCHANNELS", 2);
            try
            {
                SaveFileDialog save = Field<SaveFileDialog>("saveFileDialog1");
                save.FileName = file;
                // The FileOk handler is called with the dialog as sender, so saving runs without
                // the dialog ever being shown.
                Call("saveFileDialog1_FileOk", save, new CancelEventArgs());
                ini.Section = "CHANNELS";
                // Zeroing the count makes sure the channels seen after loading came from the file,
                // not from the ini.
                ini.SetVal("NUMCHANNELS", 0);

                OpenFileDialog open = Field<OpenFileDialog>("openChannelFileDialog");
                open.FileName = file;
                Call("openChannelFileDialog_FileOk", open, new CancelEventArgs());
                ToolStripDropDownButton menu = Field<ToolStripDropDownButton>("channelDropDownButton");
                // Each menu item's text is the channel name and its Tag holds the Channel, whose
                // frequency and priority are checked too.
                Assert.Equal(new[] { "Net A 151.625 False", "Net B 146.52 True" }, menu.DropDownItems.Cast<ToolStripItem>()
                    .Select(i => i.Text + " " + ((Channel)i.Tag).Frequency + " " + ((Channel)i.Tag).Priority));
            }
            finally
            {
                Call("DeleteAllChannels");
                ini.Section = "CHANNELS";
                ini.SetVal("NUMCHANNELS", 0);
                OptionsDialog.MissionFileChanged = false;
            }
        }

        [Fact]
        public void ChannelGroupFileWithABlankLineLoadsEveryChannel()
        {
            string file = Path.Combine(UtilitiesTests.NewMission(), "group.csv");
            // The empty line sits between the two channels, so both must be read past it.
            File.WriteAllText(file, "151.625,Net A,True,False\r\n\r\n146.52,Net B,True,True\r\n");
            try
            {
                OpenFileDialog open = Field<OpenFileDialog>("openChannelFileDialog");
                open.FileName = file;
                Call("openChannelFileDialog_FileOk", open, new CancelEventArgs());
                ToolStripDropDownButton menu = Field<ToolStripDropDownButton>("channelDropDownButton");
                Assert.Equal(new[] { "Net A", "Net B" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            }
            finally
            {
                Call("DeleteAllChannels");
                OptionsDialog.CurrentIniFile.Section = "CHANNELS";
                OptionsDialog.CurrentIniFile.SetVal("NUMCHANNELS", 0);
                OptionsDialog.MissionFileChanged = false;
            }
        }

        [Fact]
        public void EditChannelsOpensWithNoChannelsAndGivesBackThoseEntered()
        {
            Exception shown = null;
            // Exceptions raised while WinForms handles events go to ThreadException, so one raised
            // while the dialog is created is recorded here instead of being lost.
            ThreadExceptionEventHandler caught = (s, e) => shown = e.Exception;
            Application.ThreadException += caught;
            try
            {
                using (ChannelSelectionDialog dialog = new ChannelSelectionDialog())
                {
                    // Creating the grid with only its new-row placeholder failed under Mono.
                    dialog.Show();
                    // DoEvents lets the shown dialog create its controls, where the failure would
                    // appear.
                    Application.DoEvents();
                    Assert.Null(shown);
                    dialog.SetChannels(new List<Channel> { new Channel("Net A", 151.625, true, false) });
                    Assert.Equal(new[] { "Net A 151.625" }, dialog.GetChannels().Select(c => c.Name + " " + c.Frequency));
                }
            }
            finally
            {
                // The handler is removed so it does not catch exceptions from later tests.
                Application.ThreadException -= caught;
            }
        }

        [Fact]
        public void DeleteRemovesEverySelectedRowAndAPriorityHeaderClickChangesNothing()
        {
            using (ChannelSelectionDialog dialog = new ChannelSelectionDialog())
            {
                dialog.Show();
                dialog.SetChannels(new List<Channel> { new Channel("Net A", 151.625, true, false),
                    new Channel("Net B", 146.52, true, true), new Channel("Net C", 152.3, true, false) });
                DataGridView grid = UtilitiesTests.Find<DataGridView>(dialog, "channelGridView");
                // Selection is cleared first so only the two cells chosen below count; the delete
                // must remove both of their rows.
                grid.ClearSelection();
                grid.Rows[0].Cells[1].Selected = true;
                grid.Rows[1].Cells[1].Selected = true;
                UtilitiesTests.Find<Button>(dialog, "deleteBtn").PerformClick();
                Assert.Equal(new[] { "Net C" }, dialog.GetChannels().Select(c => c.Name));

                // The grid raises a header's content click with row index -1.
                typeof(ChannelSelectionDialog).GetMethod("channelGridView_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { grid, new DataGridViewCellEventArgs(3, -1) });
                // Column 3 with row -1 stands for a header click; the channel list must be
                // unchanged.
                Assert.Equal(new[] { "Net C" }, dialog.GetChannels().Select(c => c.Name));
            }
        }

        [Fact]
        public void EditedChannelsSelectThePriorityChannelByItsMenuPlace()
        {
            UtilitiesTests.NewMission();
            IniFile ini = OptionsDialog.CurrentIniFile;
            ini.Section = "CHANNELS";
            string[] names = { "Net A", "Net B", "Net C" };
            // Channel 0 is disabled, channels 1 and 2 are enabled, and only channel 2 has
            // priority.
            for (int i = 0; i < 3; i++)
            {
                ini.SetVal("NAME" + i, names[i]);
                ini.SetVal("FREQUENCY" + i, 151.0 + i);
                ini.SetVal("ENABLED" + i, i > 0);
                ini.SetVal("PRIORITY" + i, i == 2);
            }
            ini.SetVal("NUMCHANNELS", 3);
            // The handler waits while its dialog is open, so a timer sets the open dialog's result
            // to OK to close it.
            System.Windows.Forms.Timer ok = new System.Windows.Forms.Timer { Interval = 100 };
            ok.Tick += delegate
            {
                Form dialog = Application.OpenForms.OfType<ChannelSelectionDialog>().FirstOrDefault();
                if (dialog != null)
                    dialog.DialogResult = DialogResult.OK;
            };
            ok.Start();
            try
            {
                Call("editChannelsToolStripMenuItem_Click", null, EventArgs.Empty);
                ini.Section = "CHANNELS";
                // Channel 2 has priority, but with channel 0 disabled it is second in the menu, so
                // SELECTED is expected as 1, not 2; -1 would mean the key was never written.
                Assert.Equal(1, ini.GetIntVal("SELECTED", -1));
            }
            finally
            {
                // The timer is disposed so it cannot close dialogs in later tests.
                ok.Dispose();
                Call("DeleteAllChannels");
                ini.Section = "CHANNELS";
                ini.SetVal("NUMCHANNELS", 0);
                OptionsDialog.MissionFileChanged = false;
            }
        }
    }
}
