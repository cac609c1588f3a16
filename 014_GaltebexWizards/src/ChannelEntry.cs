/*
 * Collects channel frequency and name pairs in a two-column grid, checks each frequency as its
 * cell is left, and writes the filled rows to the CHANNELS section of
 * OptionsDialog.CurrentIniFile. The validation handler rejects frequencies outside the allowed
 * range and fills a blank name with the frequency text. WriteParmsToIniFile later walks every grid
 * row and numbers the channels it saves.
 */
using System;
using System.Windows.Forms;
using Galtebex.Utilities;

namespace Galtebex.Wizards
{
    public partial class ChannelEntry : BaseUC
    {
        /// <summary>
        /// Count of channels saved by the last WriteParmsToIniFile call; it stays 0 until that
        /// method runs.
        /// </summary>
        int numberOfChannels = 0;

        public int NumberOfChannels
        {
            get
            {
                return numberOfChannels;
            }
        }

        public ChannelEntry()
        {
            InitializeComponent();
        }

        public override void WriteParmsToIniFile()
        {
            base.WriteParmsToIniFile();
            OptionsDialog.CurrentIniFile.Section = "CHANNELS";

            numberOfChannels = 0;
            // Rows with an empty frequency cell, such as the grid's blank new-row line, are
            // skipped, but the numbering stays consecutive. For example, frequencies 151.2, blank,
            // 460 give NAME0/FREQUENCY0, NAME1/FREQUENCY1 and NUMCHANNELS 2.
            foreach (DataGridViewRow r in channelGridView.Rows)
            {
                if (((r.Cells[0].FormattedValue as string) != string.Empty) &&
                    (r.Cells[0].FormattedValue != null))
                {
                    OptionsDialog.CurrentIniFile.SetVal("NAME" + numberOfChannels.ToString(),
                        r.Cells[1].FormattedValue as string);
                    OptionsDialog.CurrentIniFile.SetVal("FREQUENCY" + numberOfChannels.ToString(),
                        Convert.ToDouble(r.Cells[0].FormattedValue));

                    numberOfChannels++;
                }
            }
            OptionsDialog.CurrentIniFile.SetVal("NUMCHANNELS", numberOfChannels);
        }

        private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only frequency column is validated. The name column may contain anything.
            if (e.ColumnIndex == 0)
            {
                try
                {
                    double freq = Convert.ToDouble(e.FormattedValue);
                    // The lower bound is inclusive and the upper bound exclusive, so 50 is
                    // accepted and 1000 is rejected. Setting Cancel keeps the user in the cell
                    // until it is corrected.
                    if (freq < 50 || freq >= 1000)
                    {
                        MessageBox.Show("Frequency is out of range.\nFrequency must be between 50 MHz and 1000 MHz.",
                        "Data Error");
                        e.Cancel = true;
                    }
                }
                catch (FormatException ex)
                {
                    // Don't throw an error on the last row, because that's what user input for next row looks like
                    if (e.RowIndex == (channelGridView.Rows.Count - 1) &&
                        ((e.FormattedValue as string) == string.Empty))
                    {
                        // Intentionally do nothing
                    }
                    else
                    {
                        MessageBox.Show(ex.Message, "Data Error");
                        e.Cancel = true;
                    }
                }

                // If there is no name entered in the column, default the frequency is used
                if (e.Cancel == false)
                {
                    // Runs only when the frequency was accepted, including the tolerated blank
                    // last row. A missing name is replaced by the frequency text, so entering
                    // 155.5 with no name gives the name 155.5.
                    if ((channelGridView.Rows[e.RowIndex].Cells[1].Value == null) ||
                        ((channelGridView.Rows[e.RowIndex].Cells[1].Value as string) == string.Empty))
                        channelGridView.Rows[e.RowIndex].Cells[1].Value = e.FormattedValue;
                }
            }
        }
    }
}
