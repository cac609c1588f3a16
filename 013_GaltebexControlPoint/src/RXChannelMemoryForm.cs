/*
 * Edits a receiver's memory channels bank by bank in a grid, and moves them to and from the
 * receiver with serial commands and to and from CSV files. Each bank is a MemoryDataColumn in
 * memoryDataSourceList, indexed by bank number, and the grid is bound to the column picked in the
 * bank combo box. Transfers send one command at a time: a queue is filled, the first command is
 * sent, and each reply handler sends the next. The left panel stays disabled until the queue
 * drains or Stop is pressed. Channel and column status values decide what is highlighted, what a
 * download sends and when the save and download buttons are enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Galtebex.ControlPointLibrary;
using Galtebex.Utilities;
using Microsoft.VisualBasic.FileIO;

namespace Galtebex.ControlPoint
{
    /// <summary>
    /// Frequencies are held in MHz throughout: uploaded values are divided by 1e6, typed values are
    /// validated in MHz, and files store the same numbers.
    /// </summary>
    public class RXChannelMemoryForm : Form
    {
        /// <summary>
        /// Grid panel width without a vertical scrollbar; RowsAdded widens it by 15 once the rows
        /// overflow the visible area.
        /// </summary>
        private const int defaultPanelWidth = 219;
        LocalSite controlSite;
        /// <summary>
        /// The upload command awaiting a reply. Replies from any other sender are ignored by
        /// getMemory_CommandReceived, so this must be set before the command is sent.
        /// </summary>
        private SerialRXGetMemoryCommand getMemCmd;
        Queue<SerialRXGetMemoryCommand> getMemCommandQueue;
        Queue<SerialRXSetMemoryCommand> setMemCommandQueue;
        /// <summary>
        /// One column per bank, indexed by bank number. Columns are created on upload as needed,
        /// replaced wholesale when a file is loaded, and may be fewer than the receiver's banks.
        /// </summary>
        List<MemoryDataColumn> memoryDataSourceList;
        /// <summary>
        /// Null until a file is opened or a save dialog is accepted; saveBtn_Click falls back to
        /// the save dialog while it is null.
        /// </summary>
        private string currentFileName;
        private int previousSelection;
        /// <summary>
        /// Bank being downloaded, kept so the reply handler can mark the right column current at
        /// the end.
        /// </summary>
        private uint downloadBankNumber;
        /// <summary>
        /// Set by Stop so the reply to the last in-flight set command does not finish the download
        /// as if it had completed; cleared at the start of each download.
        /// </summary>
        private bool downloadStopped;
        ToolStripButton stopBtn;

        private IContainer components = null;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar toolStripProgressBar1;
        private ToolStripStatusLabel downloadStatusLabel;
        private OpenFileDialog memoryFileDialog;
        private SaveFileDialog saveFileDialog1;
        private ComboBox bankNumberComboBox;
        private Label label1;
        private DataGridViewWithRowNumbers memoryDataGridView;
        private Panel panel1;
        private Label fileNameLabel;
        private Button loadFileBtn;
        private Button saveAsBtn;
        private Button saveBtn;
        private Button downloadBtn;
        private Label fileNameLabelLabel;
        private Button upLoadButton;
        private Panel panel2;

        /// <summary>
        /// The Stop button is built here rather than in the designer and stays hidden until a
        /// transfer starts. previousSelection starts at -1, meaning no bank has been shown yet.
        /// </summary>
        public RXChannelMemoryForm(LocalSite cSite)
        {
            InitializeComponent();
            stopBtn = new ToolStripButton();
            statusStrip1.Items.Add(stopBtn);
            // Loads an embedded bitmap resource named relative to this form's namespace; magenta
            // pixels are drawn transparent.
            stopBtn.Image = new Bitmap(this.GetType(), "Resources.Stop.bmp");
            stopBtn.ImageTransparentColor = Color.Magenta;
            stopBtn.Click += new EventHandler(stop_Click);
            stopBtn.Visible = false;
            controlSite = cSite;
            getMemCommandQueue = new Queue<SerialRXGetMemoryCommand>();
            setMemCommandQueue = new Queue<SerialRXSetMemoryCommand>();
            memoryDataSourceList = new List<MemoryDataColumn>();
            previousSelection = -1;
        }

        /// <summary>
        /// Only unsent commands are dropped. The command already sent is not recalled; its reply
        /// still reaches the handler, which then finds an empty queue. After an upload it runs the
        /// end-of-transfer steps; after a download it leaves the rows as they are.
        /// </summary>
        void stop_Click(object sender, EventArgs e)
        {
           if(getMemCommandQueue.Count > 0)
           {
               getMemCommandQueue.Clear();
           }
           if(setMemCommandQueue.Count > 0)
           {
               setMemCommandQueue.Clear();
           }
           downloadStopped = true;
           CleanupControls();
        }

        /// <summary>
        /// Creates an empty column, binds the grid to it and appends it, so the new column's index
        /// equals the list count before the call.
        /// </summary>
        private void MakeNewMemoryDataSource()
        {
            MemoryDataColumn mMemDataColumn = new MemoryDataColumn();
            memoryDataGridView.DataSource = mMemDataColumn.MemoryChannels;
            memoryDataSourceList.Add(mMemDataColumn);
        }

        /// <summary>
        /// Lists banks 0 to Banks-1. Setting SelectedIndex to 0 raises SelectedIndexChanged; with
        /// no columns yet, that handler clears the grid and disables downloading.
        /// </summary>
        private void RXChannelMemoryForm_Load(object sender, EventArgs e)
        {
            for (uint i = 0; i < controlSite.rx.Banks; i++)
            {
                bankNumberComboBox.Items.Add(i.ToString());
            }
            bankNumberComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts an upload of every channel of one bank. It makes sure a column exists for the
        /// bank, queues a get command per channel and sends only the first;
        /// getMemory_CommandReceived sends the rest one by one.
        /// </summary>
        private void GetMemoryBankFrequencies(uint bank)
        {
            // Disabling panel2 locks the bank combo box, which the reply handler relies on to find
            // the target column.
            panel2.Enabled = false;
            if(bank >= memoryDataSourceList.Count)
            {
                // Pads the list so index bank exists: with 1 column and bank 3, numberOfBanksToAdd
                // is 2 and the inclusive loop adds 3 columns, giving indices 0 to 3. Each added
                // column rebinds the grid, so it ends bound to the new bank's column.
                uint numberOfBanksToAdd = bank - (uint)memoryDataSourceList.Count;
                for(int i = 0; i <= numberOfBanksToAdd; i++)
                {
                    MakeNewMemoryDataSource();
                }
            }
            toolStripProgressBar1.Visible = true;
            stopBtn.Visible = true;
            toolStripProgressBar1.Maximum = controlSite.rx.ChannelsPerBank;
            toolStripProgressBar1.Value = 0;
            downloadStatusLabel.Text = "Uploading Memory Channels from Receiver";
            // Clear drops anything left from an earlier stopped transfer.
            getMemCommandQueue.Clear();
            for (uint i = 0; i < controlSite.rx.ChannelsPerBank; i++)
            {
                SerialRXGetMemoryCommand mGetMemCmd = controlSite.rx.GetMemoryCommand(bank, i);
                mGetMemCmd.CommandReceived += new SerialCommand.CommandEventHandler(getMemory_CommandReceived);
                getMemCommandQueue.Enqueue(mGetMemCmd);
            }
            getMemCmd = getMemCommandQueue.Dequeue();
            stopBtn.ToolTipText = "Stop Upload";
            controlSite.SendRXCommand(getMemCmd);
        }

        /// <summary>
        /// Handles one upload reply. A NotOk reply resends the same command without dequeuing, so
        /// that channel is retried before any other. A good reply updates the existing row at that
        /// channel index or appends a new one; appending relies on replies arriving in channel
        /// order, which the one-at-a-time queue gives.
        /// </summary>
        private void getMemory_CommandReceived(Object sender, System.EventArgs e)
        {
            if (sender == getMemCmd)
            {
                if (getMemCmd.NotOk)
                {
                    controlSite.SendRXCommand(getMemCmd);
                    return;
                }

                // The combo box cannot change during an upload because panel2 is disabled, so
                // SelectedIndex still names the bank being uploaded.
                MemoryDataColumn mDataSource = memoryDataSourceList[bankNumberComboBox.SelectedIndex];
                if (mDataSource.Count > getMemCmd.Channel)
                {
                    MemoryChannel mChan = mDataSource[(int)getMemCmd.Channel];
                    // The receiver value is divided by 1e6: 146520000 becomes 146.52.
                    mChan.Frequency = getMemCmd.MemFrequency / 1e6;
                    mChan.Name = getMemCmd.MemName;
                    // Existing rows are edited in place on the bound object, so the row is
                    // invalidated to repaint it.
                    memoryDataGridView.InvalidateRow((int)getMemCmd.Channel);
                    mChan.status = MemoryChannel.STATUS.CURRENT;
                }
                else
                {
                    MemoryChannel mChan = new MemoryChannel(getMemCmd.MemFrequency / 1e6, getMemCmd.MemName);
                    mDataSource.Add(mChan);
                    mChan.status = MemoryChannel.STATUS.CURRENT;
                }
                if (getMemCommandQueue.Count > 0)
                {
                    getMemCmd = getMemCommandQueue.Dequeue();
                    controlSite.SendRXCommand(getMemCmd);
                }
                else
                {
                    // Runs on the reply to the last queued command; it also runs on the in-flight
                    // reply after Stop has emptied the queue.
                    CleanupAfterUpload(mDataSource);
                }
                // Counts every accepted reply including the last, so a full upload fills the bar's
                // maximum of ChannelsPerBank.
                toolStripProgressBar1.Increment(1);
            }
        }

        /// <summary>
        /// Marks the column current after an upload and enables saving. Save As is enabled only
        /// once a file name has been shown, that is after a file was opened or saved.
        /// </summary>
        private void CleanupAfterUpload(MemoryDataColumn mSource)
        {
            CleanupControls();
            mSource.Status = MemoryDataColumn.ColumnStatus.CURRENT;
            saveBtn.Enabled = true;
            if (fileNameLabel.Visible)
            {
                saveAsBtn.Enabled = true;
            }

            // Only for AOR5000 receivers, one frequency query is sent after the memory reads end.
            if (controlSite.rx.RxType == Receiver.RXTYPE.AOR5000)
            {
                SerialAORRXGetFrequencyCommand mCmd = new SerialAORRXGetFrequencyCommand(controlSite.ReceiverAddress);
                controlSite.SendRXCommand(mCmd);
            }
        }

        /// <summary>
        /// Shared end state for transfers: hides the progress and Stop controls and unlocks the
        /// left panel. It disables downloading on every path, including after Stop; a later edit,
        /// or switching to a bank that is not CURRENT, enables it again.
        /// </summary>
        private void CleanupControls()
        {
            toolStripProgressBar1.Visible = false;
            stopBtn.Visible = false;
            downloadStatusLabel.Text = "";
            downloadBtn.Enabled = false;
            panel2.Enabled = true;
        }

        /// <summary>
        /// Applied when the first row appears. Frequencies show at least one decimal and up to six,
        /// so 100 shows as 100.0 and 146.52 as 146.52. Frequency input is capped at 12 characters
        /// and names at 8.
        /// </summary>
        private void FormatColumns()
        {
            memoryDataGridView.Columns[0].DefaultCellStyle.Format = "0.0#####";
            memoryDataGridView.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            memoryDataGridView.Columns[0].Width = 80;
            memoryDataGridView.Columns[1].Width = 95;
            (memoryDataGridView.Columns[0] as System.Windows.Forms.DataGridViewTextBoxColumn).MaxInputLength = 12;
            (memoryDataGridView.Columns[1] as System.Windows.Forms.DataGridViewTextBoxColumn).MaxInputLength = 8;
            memoryDataGridView.Invalidate();
        }

        private void upLoadButton_Click(object sender, EventArgs e)
        {
            GetMemoryBankFrequencies((uint)bankNumberComboBox.SelectedIndex);
        }

        /// <summary>
        /// The grid disallows user-added rows, so rows appear only through binding. On the first
        /// row the columns get their format and the panel its default width. When rows exceed the
        /// displayed count the panel grows by 15 pixels, and the width check keeps that from
        /// repeating.
        /// </summary>
        private void memoryDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (memoryDataGridView.Rows.Count == 1)
            {
                FormatColumns();
                panel1.Width = defaultPanelWidth;
            }
            if ((memoryDataGridView.Rows.Count > memoryDataGridView.DisplayedRowCount(false)) && (panel1.Width == defaultPanelWidth))
            {
                panel1.Width += 15;
            }
        }

        /// <summary>
        /// Checks frequency edits only. Text must parse in the current culture, and the value must
        /// be 0 or between 40 and 1000: 0 is let through, while 39.9 or 1200 cancel the edit so the
        /// cell cannot be left. Text that does not parse, including an empty cell, reaches the
        /// catch and is also rejected.
        /// </summary>
        private void memoryDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                try
                {
                    double newValue = Convert.ToDouble(e.FormattedValue);
                    if (newValue < 40 || newValue > 1000)
                    {
                        if (newValue != 0)
                        {
                            e.Cancel = true;
                            MessageBox.Show("Error in the entered value of the frequency.\nFrequency must be between 40 and 1000 MHz.\n  Please reenter the frequency.", "Data Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Error in the entered value of the frequency.  Please reenter the frequency.", "Data Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// A committed edit marks the row and its column CHANGED, which highlights the row and
        /// includes it in the next download, and enables save and download. The column is found by
        /// the selected bank, so the grid is only editable while a column for that bank is bound.
        /// </summary>
        private void memoryDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            FormatChangedCell(e.RowIndex);
            saveBtn.Enabled = true;
            if (fileNameLabel.Visible)
            {
                saveAsBtn.Enabled = true;
            }
            downloadBtn.Enabled = true;
            MemoryDataColumn mSource = memoryDataSourceList[bankNumberComboBox.SelectedIndex];
            mSource.Status = MemoryDataColumn.ColumnStatus.CHANGED;
            mSource[e.RowIndex].status = MemoryChannel.STATUS.CHANGED;
        }

        /// <summary>
        /// Highlights every cell in a row red on aqua to show it differs from the receiver.
        /// </summary>
        private void FormatChangedCell(int row)
        {
            for (int i = 0; i < memoryDataGridView.Columns.Count; i++)
            {
                memoryDataGridView[i, row].Style.ForeColor = Color.Red;
                memoryDataGridView[i, row].Style.BackColor = Color.Aqua;
            }
            memoryDataGridView.InvalidateRow(row);
        }

        /// <summary>
        /// Rebinds the grid to the chosen bank's column, or clears it when no column exists yet.
        /// Rebinding rebuilds the grid rows and drops their cell styles, so rows still marked
        /// CHANGED are highlighted again. Download is enabled when the column is CHANGED or
        /// LOADED_FROM_FILE.
        /// </summary>
        private void bankNumberComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bankNumberComboBox.SelectedIndex < memoryDataSourceList.Count)
            {
                try
                {
                    MemoryDataColumn mDataSource =
                        memoryDataSourceList[bankNumberComboBox.SelectedIndex];
                    memoryDataGridView.DataSource = mDataSource.MemoryChannels;
                    memoryDataGridView.Invalidate();
                    if (memoryDataSourceList[bankNumberComboBox.SelectedIndex].Status != MemoryDataColumn.ColumnStatus.CURRENT)
                    {
                        downloadBtn.Enabled = true;
                    }

                    foreach (MemoryChannel mc in mDataSource)
                    {
                        if (mc.status == MemoryChannel.STATUS.CHANGED)
                        {
                            // IndexOf is used because the column's enumerator exposes no position
                            // of its own.
                            FormatChangedCell(mDataSource.IndexOf(mc));
                        }
                    }
                }
                catch (Exception)
                {
                    // Failures while switching are only logged; the selection is still recorded
                    // below.
                    DataLogger.WriteErrorMesage("Exception", "RXChannelMemoryForm", "bankNumberComboBox_SelectedIndexChanged");
                }
            }
            else
            {
                memoryDataGridView.DataSource = null;
                memoryDataGridView.Invalidate();
                downloadBtn.Enabled = false;
            }
            previousSelection = bankNumberComboBox.SelectedIndex;
        }

        /// <summary>
        /// On first use the dialog starts in a folder under My Documents built from the
        /// application's company and product names; the chosen file is handled in
        /// memoryFileDialog_FileOk.
        /// </summary>
        private void loadFileBtn_Click(object sender, EventArgs e)
        {
            if (memoryFileDialog.InitialDirectory == String.Empty)
            {
                memoryFileDialog.InitialDirectory =
                    SpecialDirectories.MyDocuments + "\\" +
                    Application.CompanyName + "\\" +
                    Application.ProductName;
            }
            memoryFileDialog.ShowDialog();
        }

        /// <summary>
        /// Runs when a file is chosen to open. If either save button is enabled the user may save
        /// first: with Save enabled the save dialog is shown, otherwise the current file is
        /// rewritten. That save finishes before currentFileName is replaced with the opened file.
        /// Then the new name is shown, both save buttons are disabled and the file is loaded.
        /// </summary>
        private void memoryFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            if (saveAsBtn.Enabled || saveBtn.Enabled)
            {
                DialogResult saveData = MessageBox.Show("Would you like to save the current frequncies?", "Save File",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (saveData == DialogResult.Yes)
                {
                    if (saveBtn.Enabled)
                    {
                        saveFileDialog1.ShowDialog();
                    }
                    else
                    {
                        SaveRXMemoryFile();
                    }
                }
            }

            currentFileName = memoryFileDialog.FileName;
            fileNameLabel.Text = Path.GetFileNameWithoutExtension(currentFileName);
            fileNameLabel.Visible = true;
            fileNameLabelLabel.Visible = true;
            saveBtn.Enabled = false;
            saveAsBtn.Enabled = false;
            OpenRXMemoryFile();
            // Columns from a file are LOADED_FROM_FILE, so all are sendable; a rejected or failed
            // load may leave no column for the selected bank.
            downloadBtn.Enabled = bankNumberComboBox.SelectedIndex >= 0 && bankNumberComboBox.SelectedIndex < memoryDataSourceList.Count;
        }

        /// <summary>
        /// The existing file is kept as a .tmp copy while writing. If writing throws, the partial
        /// file is removed, the copy moved back and the error shown; the save buttons stay enabled.
        /// </summary>
        private void SaveRXMemoryFile()
        {
            // Stays null when there was no earlier file, so the catch has nothing to restore and
            // the success path nothing to delete.
            string bakfileName = null;
            if (File.Exists(currentFileName))
            {
                bakfileName = Path.ChangeExtension(currentFileName, "tmp");
                File.Copy(currentFileName, bakfileName);
                File.Delete(currentFileName);
            }
            try
            {
                // Layout: a line naming the receiver type, a header line, then one line per
                // channel.
                using (StreamWriter sw = new StreamWriter(currentFileName))
                {
                    int nBanks = controlSite.rx.Banks;
                    int nChannelsPerBank = controlSite.rx.ChannelsPerBank;
                    if (controlSite.rx.RxType == Receiver.RXTYPE.ICOM)
                    {
                        sw.WriteLine("Receiver,ICOMR8500");
                    }
                    else if (controlSite.rx.RxType == Receiver.RXTYPE.AOR5000)
                    {
                        sw.WriteLine("Receiver,AOR5000");
                    }
                    else if (controlSite.rx.RxType == Receiver.RXTYPE.SR2200)
                    {
                        sw.WriteLine("Receiver,SR2200");
                    }
                    // The header starts with an empty cell above the channel labels, then a
                    // Bank/Name pair per receiver bank: with 2 banks it is
                    // ",Bank0,Name,Bank1,Name,".
                    string line = ",";
                    for (int j = 0; j < nBanks; j++)
                    {
                        line += "Bank" + j.ToString() + ",Name,";
                    }
                    sw.WriteLine(line);

                    for (int i = 0; i < nChannelsPerBank; i++)
                    {
                        // Each row is "Channel i" followed by a frequency,name pair per bank.
                        // Banks with no column, and channels past a column's end, write an empty
                        // pair, so every row has the same field count.
                        line = "Channel " + i.ToString();
                        for (int j = 0; j < nBanks; j++)
                        {
                            if (j < memoryDataSourceList.Count)
                            {
                                MemoryDataColumn mc = this.memoryDataSourceList[j];
                                if (i < mc.Count)
                                {
                                    MemoryChannel mChan = mc[i];
                                    // Invariant culture keeps a period as the decimal separator
                                    // whatever the user's locale, matching the invariant parse in
                                    // OpenRXMemoryFile.
                                    line += "," + mChan.Frequency.ToString(CultureInfo.InvariantCulture) + "," + mChan.Name;
                                }
                                else
                                {
                                    line += ",,";
                                }
                            }
                            else
                            {
                                line += ",,";
                            }

                        }
                        sw.WriteLine(line);
                    }
                }
            }
            catch (Exception ex)
            {
                if (File.Exists(currentFileName))
                {
                    File.Delete(currentFileName);
                }
                if (bakfileName != null)
                {
                    File.Move(bakfileName, currentFileName);
                }
                MessageBox.Show("Error in saving file. " + ex.Message, "File Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // The backup is deleted only after the new file is closed, and both save buttons are
            // disabled to show nothing is unsaved.
            if (bakfileName != null)
            {
                File.Delete(bakfileName);
            }
            saveAsBtn.Enabled = false;
            saveBtn.Enabled = false;
        }

        /// <summary>
        /// Loads a CSV in the SaveRXMemoryFile layout. After a receiver-type check it discards all
        /// current columns, builds one column per Bank/Name pair in the header, and fills them row
        /// by row, reading at most ChannelsPerBank rows. Errors are caught and shown, and unless
        /// the type check fails, the grid is then rebound to the selected bank's column or cleared.
        /// </summary>
        private void OpenRXMemoryFile()
        {
            try
            {
                using (StreamReader sr = new StreamReader(currentFileName))
                {
                    int nChannels;
                    int nBanks;
                    
                    bool typeError = false;
                    // An empty file gives a null line here, so Contains throws and the general
                    // catch reports it before any column is cleared.
                    string line = sr.ReadLine();
                    // A first line naming no known receiver type passes the check.
                    if (line.Contains("R8500") && controlSite.rx.RxType != Receiver.RXTYPE.ICOM)
                        typeError = true;
                    if (line.Contains("AOR5000") && controlSite.rx.RxType != Receiver.RXTYPE.AOR5000)
                        typeError = true;
                    if (line.Contains("SR2200") && controlSite.rx.RxType != Receiver.RXTYPE.SR2200)
                        typeError = true;

                    // On a mismatch the method returns before clearing, so existing columns and
                    // the grid binding are untouched.
                    if (typeError)
                    {
                        MessageBox.Show("Selected file is not compatible with site " + controlSite.Name + "'s receiver.", "File Error", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return;
                    }
                    nChannels = controlSite.rx.ChannelsPerBank;
                    // nBanks is overwritten from the header below; only nChannels keeps the
                    // receiver's value.
                    nBanks = controlSite.rx.Banks;

                    memoryDataSourceList.Clear();
                    
                    char[] lineSeparator = new char[] {','};
                    string[] fieldStrings;
                    
                    line = sr.ReadLine();
                    fieldStrings = line.Split(lineSeparator);
                    // Bank count from the header fields after the first: 5 fields give (5-1)/2 =
                    // 2; with 6 fields the remainder adds one, giving 3.
                    nBanks = (fieldStrings.Length - 1) / 2;
                    if ((fieldStrings.Length - 1) > (nBanks * 2))
                    {
                        nBanks++;
                    }

                    // Make a datasource for each column in the file.
                    for (int i = 0; i < nBanks; i++)
                    {
                        MemoryDataColumn mChannels = new MemoryDataColumn();
                        mChannels.Status = MemoryDataColumn.ColumnStatus.LOADED_FROM_FILE;
                        memoryDataSourceList.Add(mChannels);
                    }

                    // Fill the datasources with the memory channels
                    line = sr.ReadLine();
                    // Caps rows at nChannels; lines past that are not read.
                    int count = 0;

                    // The first data line is read before the loop, so a file with no data line
                    // makes line null and the Split throws; the general catch reports it and the
                    // new columns stay empty.
                    do
                    {
                        fieldStrings = line.Split(lineSeparator);
                        for (int i = 0; i < nBanks; i++)
                        {
                            
                            double memoryValue = 0;
                            string memoryName = String.Empty;
                            // Bank i takes fields 2i+1 and 2i+2: in "Channel 3,146.52,RPT1" bank 0
                            // gets 146.52 and the name RPT1. A short row gives frequency 0 and an
                            // empty name for the missing banks, so every column gets a row for
                            // every line read.
                            if (((2 * i) + 1) < fieldStrings.Length)
                            {
                                if (fieldStrings[(2 * i) + 1] != String.Empty)
                                {
                                    // Invariant-culture parse; a non-numeric field throws
                                    // FormatException, caught below.
                                    memoryValue = Convert.ToDouble(fieldStrings[(2 * i) + 1], CultureInfo.InvariantCulture);
                                }
                                if (((2 * i) + 2) < fieldStrings.Length)
                                {
                                    memoryName = fieldStrings[(2 * i) + 2];
                                }
                                
                            }
                            MemoryChannel mChan = new MemoryChannel(memoryValue, memoryName);
                            memoryDataSourceList[i].Add(mChan);
                            mChan.status = MemoryChannel.STATUS.LOADED_FROM_FILE;
                        }
                        line = sr.ReadLine();
                        count++;
                    }
                    while ((line != null) && (count < nChannels));
                }
            }
            catch (System.IO.IOException ex)
            {
                MessageBox.Show(ex.Message, "File Error", MessageBoxButtons.OK,                MessageBoxIcon.Error);
            }
            catch (FormatException ex)
            {
                MessageBox.Show("Error in reading file. " + ex.Message, "Format Exception", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error in reading file. " + ex.Message, "File Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            // The selected bank may be past the last column of a smaller file, in which case the
            // grid is cleared.
            if (bankNumberComboBox.SelectedIndex >= 0 && bankNumberComboBox.SelectedIndex < memoryDataSourceList.Count)
            {
                memoryDataGridView.DataSource = memoryDataSourceList[bankNumberComboBox.SelectedIndex].MemoryChannels;
            }
            else
            {
                memoryDataGridView.DataSource = null;
            }
            memoryDataGridView.Invalidate();
        }

        private void saveAsBtn_Click(object sender, EventArgs e)
        {
            saveFileDialog1.ShowDialog();
        }

        /// <summary>
        /// Without a file name, Save acts as Save As.
        /// </summary>
        private void saveBtn_Click(object sender, EventArgs e)
        {
            if (currentFileName == null)
            {
                saveFileDialog1.ShowDialog();
                return;
            }
            SaveRXMemoryFile();
        }

        /// <summary>
        /// Adopts the chosen name for later saves and shows it before writing.
        /// </summary>
        private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            currentFileName = saveFileDialog1.FileName;
            fileNameLabel.Visible = true;
            fileNameLabel.Text = Path.GetFileNameWithoutExtension(currentFileName);
            fileNameLabelLabel.Visible = true;
            SaveRXMemoryFile();
        }

        /// <summary>
        /// Stored in a field because the reply handler needs the bank when the download ends.
        /// </summary>
        private void downloadBtn_Click(object sender, EventArgs e)
        {
            downloadBankNumber = (uint)bankNumberComboBox.SelectedIndex;
            DownloadBank();
        }

        /// <summary>
        /// Queues set commands for the bank and sends only the first; mSetCmd_CommandReceived sends
        /// the rest. A column loaded from a file sends every channel; otherwise only channels
        /// marked CHANGED are sent. With nothing to send, the controls are reset and no command
        /// goes out.
        /// </summary>
        private void DownloadBank()
        {
            panel2.Enabled = false;
            setMemCommandQueue.Clear();
            downloadStopped = false;
            MemoryDataColumn colSource =
                        memoryDataSourceList[(int)downloadBankNumber];
            foreach (MemoryChannel mc in colSource)
            {
                if (colSource.Status == MemoryDataColumn.ColumnStatus.LOADED_FROM_FILE || mc.status == MemoryChannel.STATUS.CHANGED)
                {
                    // The channel index is its position in the column, which is also its grid row.
                    uint index = (uint)colSource.IndexOf(mc);
                    SerialRXSetMemoryCommand mSetCmd =
                        controlSite.rx.SetMemoryCommand(downloadBankNumber, index, mc.Name, mc.Frequency);
                    mSetCmd.CommandReceived += new SerialCommand.CommandEventHandler(mSetCmd_CommandReceived);
                    setMemCommandQueue.Enqueue(mSetCmd);
                }
            }
            if (setMemCommandQueue.Count == 0)
            {
                CleanupControls();
                return;
            }
            // Progress counts queued set commands; the reply handler advances it each time it
            // sends the next one.
            toolStripProgressBar1.Maximum = setMemCommandQueue.Count;
            toolStripProgressBar1.Value = 0;
            toolStripProgressBar1.Visible = true;
            stopBtn.Visible = true;
            downloadStatusLabel.Text = "Downloading Memory Channels to Receiver";
            downloadStatusLabel.Visible = true;
            controlSite.SendRXCommand(setMemCommandQueue.Dequeue());
            stopBtn.ToolTipText = "Stop Download";
        }

        /// <summary>
        /// Each reply sends the next queued command, whatever its sender or outcome. When the queue
        /// is empty and Stop was not pressed, the download is complete: the column and all its
        /// channels become CURRENT and every cell is set back to black on white. After Stop, the
        /// reply to the in-flight command finds the queue empty and downloadStopped set, so
        /// statuses and highlights stay.
        /// </summary>
        private void mSetCmd_CommandReceived(Object sender, System.EventArgs e)
        {
            if (setMemCommandQueue.Count > 0)
            {
                controlSite.SendRXCommand(setMemCommandQueue.Dequeue());
                toolStripProgressBar1.Increment(1);
            }
            else if (!downloadStopped)
            {
                CleanupControls();
                MemoryDataColumn mSource = memoryDataSourceList[(int)downloadBankNumber];
                mSource.Status = MemoryDataColumn.ColumnStatus.CURRENT;
                foreach (MemoryChannel mc in mSource)
                {
                    mc.status = MemoryChannel.STATUS.CURRENT;
                }
                for (int i = 0; i < memoryDataGridView.Columns.Count; i++)
                {
                    for (int j = 0; j < memoryDataGridView.Rows.Count; j++)
                    {
                        memoryDataGridView[i, j].Style.ForeColor = Color.Black;
                        memoryDataGridView[i, j].Style.BackColor = Color.White;
                    }
                }
            }
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls. The grid disallows user-added and deleted rows, and both file
        /// dialogs filter to .csv files and do their work in their FileOk handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.downloadStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.memoryFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.bankNumberComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.memoryDataGridView = new DataGridViewWithRowNumbers();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.loadFileBtn = new System.Windows.Forms.Button();
            this.saveAsBtn = new System.Windows.Forms.Button();
            this.saveBtn = new System.Windows.Forms.Button();
            this.downloadBtn = new System.Windows.Forms.Button();
            this.fileNameLabelLabel = new System.Windows.Forms.Label();
            this.upLoadButton = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoryDataGridView)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadStatusLabel,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 347);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(434, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // downloadStatusLabel
            // 
            this.downloadStatusLabel.Name = "downloadStatusLabel";
            this.downloadStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // memoryFileDialog
            // 
            this.memoryFileDialog.DefaultExt = "csv";
            this.memoryFileDialog.Filter = "csv files|*.csv";
            this.memoryFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.memoryFileDialog_FileOk);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.Filter = "csv files|*.csv";
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
            // 
            // bankNumberComboBox
            // 
            this.bankNumberComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.bankNumberComboBox.FormattingEnabled = true;
            this.bankNumberComboBox.Location = new System.Drawing.Point(89, 21);
            this.bankNumberComboBox.Name = "bankNumberComboBox";
            this.bankNumberComboBox.Size = new System.Drawing.Size(48, 21);
            this.bankNumberComboBox.TabIndex = 0;
            this.bankNumberComboBox.SelectedIndexChanged += new System.EventHandler(this.bankNumberComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Memory Bank";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.memoryDataGridView);
            this.panel1.Location = new System.Drawing.Point(180, 21);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(237, 310);
            this.panel1.TabIndex = 3;
            // 
            // memoryDataGridView
            // 
            this.memoryDataGridView.AllowUserToAddRows = false;
            this.memoryDataGridView.AllowUserToDeleteRows = false;
            this.memoryDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.memoryDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.memoryDataGridView.Location = new System.Drawing.Point(0, 0);
            this.memoryDataGridView.Name = "memoryDataGridView";
            this.memoryDataGridView.Size = new System.Drawing.Size(237, 310);
            this.memoryDataGridView.TabIndex = 0;
            this.memoryDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.memoryDataGridView_CellValueChanged);
            this.memoryDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.memoryDataGridView_CellValidating);
            this.memoryDataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.memoryDataGridView_RowsAdded);
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.Location = new System.Drawing.Point(240, 5);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(49, 13);
            this.fileNameLabel.TabIndex = 11;
            this.fileNameLabel.Text = "Filename";
            this.fileNameLabel.Visible = false;
            // 
            // loadFileBtn
            // 
            this.loadFileBtn.Location = new System.Drawing.Point(25, 114);
            this.loadFileBtn.Name = "loadFileBtn";
            this.loadFileBtn.Size = new System.Drawing.Size(112, 24);
            this.loadFileBtn.TabIndex = 6;
            this.loadFileBtn.Text = "Load from file...";
            this.loadFileBtn.UseVisualStyleBackColor = true;
            this.loadFileBtn.Click += new System.EventHandler(this.loadFileBtn_Click);
            // 
            // saveAsBtn
            // 
            this.saveAsBtn.Enabled = false;
            this.saveAsBtn.Location = new System.Drawing.Point(25, 174);
            this.saveAsBtn.Name = "saveAsBtn";
            this.saveAsBtn.Size = new System.Drawing.Size(112, 24);
            this.saveAsBtn.TabIndex = 7;
            this.saveAsBtn.Text = "Save As...";
            this.saveAsBtn.UseVisualStyleBackColor = true;
            this.saveAsBtn.Click += new System.EventHandler(this.saveAsBtn_Click);
            // 
            // saveBtn
            // 
            this.saveBtn.Enabled = false;
            this.saveBtn.Location = new System.Drawing.Point(25, 144);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(112, 24);
            this.saveBtn.TabIndex = 8;
            this.saveBtn.Text = "Save ...";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // downloadBtn
            // 
            this.downloadBtn.Enabled = false;
            this.downloadBtn.Location = new System.Drawing.Point(25, 84);
            this.downloadBtn.Name = "downloadBtn";
            this.downloadBtn.Size = new System.Drawing.Size(112, 24);
            this.downloadBtn.TabIndex = 9;
            this.downloadBtn.Text = "Download To RX";
            this.downloadBtn.UseVisualStyleBackColor = true;
            this.downloadBtn.Click += new System.EventHandler(this.downloadBtn_Click);
            // 
            // fileNameLabelLabel
            // 
            this.fileNameLabelLabel.AutoSize = true;
            this.fileNameLabelLabel.Location = new System.Drawing.Point(185, 5);
            this.fileNameLabelLabel.Name = "fileNameLabelLabel";
            this.fileNameLabelLabel.Size = new System.Drawing.Size(49, 13);
            this.fileNameLabelLabel.TabIndex = 10;
            this.fileNameLabelLabel.Text = "Filename";
            this.fileNameLabelLabel.Visible = false;
            // 
            // upLoadButton
            // 
            this.upLoadButton.Location = new System.Drawing.Point(25, 55);
            this.upLoadButton.Name = "upLoadButton";
            this.upLoadButton.Size = new System.Drawing.Size(112, 23);
            this.upLoadButton.TabIndex = 4;
            this.upLoadButton.Text = "Upload from RX";
            this.upLoadButton.UseVisualStyleBackColor = true;
            this.upLoadButton.Click += new System.EventHandler(this.upLoadButton_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.bankNumberComboBox);
            this.panel2.Controls.Add(this.downloadBtn);
            this.panel2.Controls.Add(this.upLoadButton);
            this.panel2.Controls.Add(this.saveBtn);
            this.panel2.Controls.Add(this.loadFileBtn);
            this.panel2.Controls.Add(this.saveAsBtn);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(165, 347);
            this.panel2.TabIndex = 12;
            // 
            // RXChannelMemoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 369);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.fileNameLabelLabel);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RXChannelMemoryForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Receiver Channel Memory";
            this.Load += new System.EventHandler(this.RXChannelMemoryForm_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoryDataGridView)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// One memory channel: a frequency in MHz and a name. status is a plain field and is
        /// CURRENT, the first enum value, unless set after construction.
        /// </summary>
        private class MemoryChannel
        {
            private double frequency;
            public double Frequency
            {
                get { return frequency; }
                set { frequency = value; }
            }
            private string name;
            public string Name
            {
                get { return name; }
                set { name = value; }
            }
            public STATUS status;
            public MemoryChannel(double freq, string name)
            {
                this.frequency = freq;
                this.name = name;
            }
            public enum STATUS
            {
                CURRENT,
                CHANGED,
                LOADED_FROM_FILE
            }
        }

        /// <summary>
        /// One bank's channels in a BindingSource over a BindingList, so the grid can bind to it
        /// directly. The column is its own enumerator with one shared position: GetEnumerator
        /// restarts it, so only one enumeration of a column can be in progress at a time.
        /// </summary>
        private class MemoryDataColumn : IEnumerable, IEnumerator
        {
            private BindingSource memoryChannels;
            public BindingSource MemoryChannels
            {
                get { return memoryChannels; }
            }
            ColumnStatus status;
            public ColumnStatus Status
            {
                get { return status; }
                set { status = value; }
            }
            private int position;

            public MemoryDataColumn()
            {
                // New columns start CURRENT; uploads keep that, edits set CHANGED and file loads
                // set LOADED_FROM_FILE.
                memoryChannels = new BindingSource(new BindingList<MemoryChannel>(), null);
                status = ColumnStatus.CURRENT;
                position = -1;
            }
            public MemoryChannel this[int index]
            {
                get { return memoryChannels[index] as MemoryChannel; }
                set { memoryChannels[index] = value; }
            }

            public void Add(MemoryChannel mChan)
            {
                memoryChannels.Add(mChan);
            }
            public int Count
            {
                get { return memoryChannels.Count; }
            }

            #region IEnumerable Members

            public IEnumerator GetEnumerator()
            {
                Reset();
                return this;
            }

            #endregion


            #region IEnumerator Members

            public object Current
            {
                get
                {
                    return memoryChannels[position];
                }
            }

            /// <summary>
            /// The position moves first, so the first call lands on index 0; it returns false once
            /// past the last channel.
            /// </summary>
            public bool MoveNext()
            {
                position++;
                return (position < memoryChannels.Count);
            }

            public void Reset()
            {
                position = -1;
            }
            public int IndexOf(MemoryChannel mc)
            {
                return memoryChannels.IndexOf(mc);
            }
            public enum ColumnStatus
            {
                CURRENT,
                CHANGED,
                LOADED_FROM_FILE
            }
            #endregion
        }

        #endregion
    }
}
