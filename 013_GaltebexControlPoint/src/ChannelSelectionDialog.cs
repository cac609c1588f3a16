/*
 * A dialog that edits a channel list in a four-column grid of frequency, name, enabled and
 * priority. SetChannels copies Channel objects into rows and GetChannels builds new Channel
 * objects from every row whose frequency is non-empty, so the grid itself holds all state in
 * between. Cell, selection and click handlers check frequencies, fill in default names and enabled
 * flags, and keep a single priority row. The grid's trailing new-row placeholder is left out by
 * Count, by GetChannels and by the Delete button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Galtebex.ZenmeLia;

namespace Galtebex.ControlPoint
{
    public partial class ChannelSelectionDialog : Form
    {
        /// <summary>
        /// Subtracts one for the trailing new-row placeholder, so an empty grid gives 0.
        /// </summary>
        public int Count { get { return channelGridView.Rows.Count - 1; } }
        public ChannelSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds all rows in one call and then fills them by position; an empty list adds nothing.
        /// </summary>
        public void SetChannels(List<Channel> channels)
        {
            if (channels.Count > 0)
            {
                int counter = 0;
                this.channelGridView.Rows.Add(channels.Count);
                foreach (Channel channel in channels)
                {
                    channelGridView.Rows[counter].Cells[0].Style.Format = "##0.0#####";
                    channelGridView.Rows[counter].Cells[0].Value = channel.Frequency.ToString();
                    channelGridView.Rows[counter].Cells[1].Value = channel.Name;
                    channelGridView.Rows[counter].Cells[2].Value = channel.Enabled;
                    channelGridView.Rows[counter].Cells[3].Value = channel.Priority;
                    counter++;
                }
            }
        }

        /// <summary>
        /// Only the frequency column is checked. Setting e.Cancel keeps the user in the cell until
        /// the value is fixed.
        /// </summary>
        private void channelGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == 0) //validate frequency
            {
                try
                {
                    // Text is parsed with the current culture, and the accepted range is 50 up to
                    // but not including 1000, so 49.9 and 1000 are rejected and 999.99 passes.
                    double f = Convert.ToDouble(e.FormattedValue);
                    if ((f < 50) || f >= 1000)
                    {
                        MessageBox.Show("Frequency is out of range", "Data Error");
                        e.Cancel = true;
                    }
                }
                catch (FormatException ex)
                {
                    // Leaving the placeholder row's frequency cell empty is allowed; an empty or
                    // non-numeric value on any other row is rejected.
                    if (!(e.RowIndex == channelGridView.Rows.Count - 1 && e.FormattedValue as string == string.Empty))
                    {
                        MessageBox.Show(ex.Message, "Data Error");
                        e.Cancel = true;
                    }
                }
                if (!e.Cancel)
                {
                    // A row with no name takes the frequency text as its name, e.g. typing 145.5
                    // gives the name "145.5".
                    if (channelGridView.Rows[e.RowIndex].Cells[1].Value == null || channelGridView.Rows[e.RowIndex].Cells[1].Value as string == string.Empty)
                    {
                        channelGridView.Rows[e.RowIndex].Cells[1].Value = e.FormattedValue;
                    }
                }
            }
        }

        private void channelGridView_KeyDown(object sender, KeyEventArgs e)
        {
            
        }

        private void channelGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Runs once the rows are taller than the grid. The grid then gains 15 pixels of width
            // when the first three cells plus 15 no longer fit, which makes room for the vertical
            // scrollbar.
            if ((e.RowIndex + 1) * channelGridView.RowTemplate.Height > channelGridView.Height)
            {
                System.Drawing.Size sz = channelGridView.Rows[e.RowIndex].Cells[0].Size;
                if (sz.Width + channelGridView.Rows[e.RowIndex].Cells[1].Size.Width + channelGridView.Rows[e.RowIndex].Cells[2].Size.Width + 15 > channelGridView.Width)
                {
                    channelGridView.Width += 15;
                }
            }
        }

        private void channelGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // This reverses the widening when rows fit again. Mono also removes the new-row
            // placeholder while the grid is created, which leaves no row at that index.
            if (e.RowIndex < channelGridView.Rows.Count && e.RowIndex * channelGridView.RowTemplate.Height < channelGridView.Height)
            {
                System.Drawing.Size sz = channelGridView.Rows[e.RowIndex].Cells[0].Size;
                if (sz.Width + channelGridView.Rows[e.RowIndex].Cells[1].Size.Width + channelGridView.Rows[e.RowIndex].Cells[2].Size.Width + 5 < channelGridView.Width)
                {
                    channelGridView.Width -= 15;
                }
            }
        }

        private void deleteBtn_Click(object sender, EventArgs e)
        {
            // Several selected cells can share a row, so each row index is kept once; cells in
            // rows 2, 2 and 5 give [2, 5], which the sort turns into [5, 2].
            List<int> rowIndices = new List<int>();
            for (int i = 0; i < channelGridView.SelectedCells.Count; i++)
            {
                if (!rowIndices.Contains(channelGridView.SelectedCells[i].RowIndex))
                {
                    rowIndices.Add(channelGridView.SelectedCells[i].RowIndex);
                }
            } 
            // Rows are removed from the bottom up, so each removal leaves the indices still to go.
            rowIndices.Sort((a, b) => b.CompareTo(a));
            for (int i = 0; i < rowIndices.Count; i++)
            {
                if( rowIndices[i] != channelGridView.Rows.Count - 1) // avoid deleting the extra empty row at the end
                    channelGridView.Rows.Remove(channelGridView.Rows[rowIndices[i]]);
            }
        }

        private void channelGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Reacts only to a single selected cell. An empty frequency cell gets its row marked
            // enabled, so a newly started row defaults to enabled.
            if (channelGridView.SelectedCells.Count == 1)
            {
                int colIndex = channelGridView.SelectedCells[0].ColumnIndex;
                int rowIndex = channelGridView.SelectedCells[0].RowIndex;
                if (colIndex == 0)
                {
                    if (channelGridView.SelectedCells[0].Value == null || channelGridView.SelectedCells[0].Value as string == string.Empty)
                    {
                        channelGridView.Rows[rowIndex].Cells[2].Value = true;
                    }
                }
            }
        }

        public List<Channel> GetChannels()
        {
            List<Channel> channels = new List<Channel>();
            foreach (DataGridViewRow row in channelGridView.Rows)
            {
                // Rows with an empty frequency, including the placeholder, are skipped.
                if( row.Cells[0].FormattedValue as string != string.Empty && row.Cells[0].FormattedValue != null)
                {
                    // Arguments go in the order name, frequency, enabled, priority.
                    Channel c = new Channel(row.Cells[1].FormattedValue as string, Convert.ToDouble(row.Cells[0].FormattedValue), Convert.ToBoolean(row.Cells[2].FormattedValue), Convert.ToBoolean(row.Cells[3].FormattedValue));
                    channels.Add(c);
                }
            }
            return channels;
        }

        private void channelGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 3 && e.RowIndex >= 0) // set priority...set all to false except for the one changed
            {
                // When the click event fires, FormattedValue still holds the value from before the
                // click. A false value therefore means the box is being checked, so every other
                // row is cleared. Unchecking leaves the other rows unchanged.
                if (!Convert.ToBoolean(channelGridView.Rows[e.RowIndex].Cells[3].FormattedValue))
                {
                    foreach (DataGridViewRow r in channelGridView.Rows)
                    {
                        if (r.Index != e.RowIndex)
                        {
                            r.Cells[3].Value = false;
                        }
                    }
                }

            }
        }
    }

}
