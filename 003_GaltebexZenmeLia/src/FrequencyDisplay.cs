using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Galtebex.ZenmeLia
{
    // Represents a scanning receiver's frequency display, including increment 
    // selection, and frequency/channel labels.
    public class FrequencyDisplay: System.Windows.Forms.UserControl
    {
        // incrementTimer ticks when operating one of the 
        // frequency/channel increment/decrement buttons.
        // 
        // If less than incrementTimerHoldInterval milliseconds elapses between 
        // the time the button is first pressed and the time the button is released,
        // the operation is considered to be a simple mouse click, and only one 
        // frequency increment or channel index change is performed. 
        // 
        // If more than incrementTimerHoldInterval milliseconds elapses, the frequency 
        // or channel index is changed, and then this timer resets with 
        // shorter interval (incrementTimerFastInterval).
        // 
        // The rapidly ticking timer allows the operator to hold the mouse button down 
        // to rapidly reset the index or frequency, as on a teletype interface.
        private const int incrementTimerFastInterval = 100;
        private const int incrementTimerHoldInterval = 200;

        // Designer support field.
        private System.ComponentModel.IContainer components;

        /*
         * Designer supported controls.
         * 
         * Make sure any controls placed on this user control using the designer are placed
         * in the Contols collection in this class.
         */
        private System.Windows.Forms.ContextMenuStrip channelMenu;
        private System.Windows.Forms.ContextMenuStrip freqIncrementMenu;
        private System.Windows.Forms.Timer incrementTimer;
        private System.Windows.Forms.Timer channelTimer;
        private System.Windows.Forms.Panel frequencyPanel;
        private Galtebex.NumTextLibrary.FloatText frequencyDisplayText;
        private MyXPButton incrementDownButton;
        private MyXPButton incrementUpButton;
        private System.Windows.Forms.Label incrementLabel;
        private MyXPButton tuningStepButton;
        private System.Windows.Forms.Panel memoryPanel;
        private System.Windows.Forms.Label channelLabel;
        private MyXPButton memButton;
        private MyXPButton downChannelButton;
        private MyXPButton upChannelButton;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">If True, then dispose of resources managed by 
        /// Windows.Forms.Control. Otherwise just dispose of unmanged resoucres.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
			{
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrequencyDisplay));
            this.channelMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.freqIncrementMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.incrementTimer = new System.Windows.Forms.Timer(this.components);
            this.channelTimer = new System.Windows.Forms.Timer(this.components);
            this.frequencyPanel = new System.Windows.Forms.Panel();
            this.frequencyDisplayText = new Galtebex.NumTextLibrary.FloatText();
            this.incrementDownButton = new ZenmeLia.MyXPButton();
            this.incrementUpButton = new ZenmeLia.MyXPButton();
            this.incrementLabel = new System.Windows.Forms.Label();
            this.tuningStepButton = new ZenmeLia.MyXPButton();
            this.memoryPanel = new System.Windows.Forms.Panel();
            this.channelLabel = new System.Windows.Forms.Label();
            this.memButton = new ZenmeLia.MyXPButton();
            this.downChannelButton = new ZenmeLia.MyXPButton();
            this.upChannelButton = new ZenmeLia.MyXPButton();
            this.frequencyPanel.SuspendLayout();
            this.memoryPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // channelMenu
            // 
            this.channelMenu.Name = "channelMenu";
            this.channelMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // freqIncrementMenu
            // 
            this.freqIncrementMenu.Name = "freqIncrementMenu";
            this.freqIncrementMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // incrementTimer
            // 
            this.incrementTimer.Interval = incrementTimerHoldInterval;
            this.incrementTimer.Tag = "";
            this.incrementTimer.Tick += new System.EventHandler(this.incrementTimer_Tick);
            // 
            // channelTimer
            // 
            this.channelTimer.Interval = 500;
            this.channelTimer.Tick += new System.EventHandler(this.channelTimer_Tick);
            // 
            // frequencyPanel
            // 
            this.frequencyPanel.Controls.Add(this.frequencyDisplayText);
            this.frequencyPanel.Controls.Add(this.incrementDownButton);
            this.frequencyPanel.Controls.Add(this.incrementUpButton);
            this.frequencyPanel.Controls.Add(this.incrementLabel);
            this.frequencyPanel.Controls.Add(this.tuningStepButton);
            this.frequencyPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.frequencyPanel.Location = new System.Drawing.Point(0, 41);
            this.frequencyPanel.Name = "frequencyPanel";
            this.frequencyPanel.Size = new System.Drawing.Size(276, 40);
            this.frequencyPanel.TabIndex = 11;
            // 
            // frequencyDisplayText
            // 
            this.frequencyDisplayText.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.frequencyDisplayText.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.frequencyDisplayText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.frequencyDisplayText.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.frequencyDisplayText.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.frequencyDisplayText.Format = "###0.0000##";
            this.frequencyDisplayText.Location = new System.Drawing.Point(129, 8);
            this.frequencyDisplayText.MaxValue = 0;
            this.frequencyDisplayText.MinValue = 0;
            this.frequencyDisplayText.Name = "frequencyDisplayText";
            this.frequencyDisplayText.Size = new System.Drawing.Size(143, 28);
            this.frequencyDisplayText.TabIndex = 12;
            this.frequencyDisplayText.Text = "1999.999999";
            this.frequencyDisplayText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.frequencyDisplayText.Value = 1999.9999990000001;
            this.frequencyDisplayText.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.frequencyDisplayText_PreviewKeyDown);
            this.frequencyDisplayText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frequencyDisplayText_KeyDown);
            this.frequencyDisplayText.Leave += new System.EventHandler(this.frequencyDisplayText_Leave);
            this.frequencyDisplayText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frequencyDisplayText_KeyUp);
            this.frequencyDisplayText.EnabledChanged += new System.EventHandler(this.frequencyDisplayText_EnabledChanged);
            // 
            // incrementDownButton
            // 
            this.incrementDownButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.incrementDownButton.BackColor = System.Drawing.Color.Black;
            this.incrementDownButton.BtnShape = ZenmeLia.emunType.BtnShape.Rectangle;
            this.incrementDownButton.BtnStyle = ZenmeLia.emunType.XPStyle.Blue;
            this.incrementDownButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.incrementDownButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.incrementDownButton.Image = ((System.Drawing.Image)(resources.GetObject("incrementDownButton.Image")));
            this.incrementDownButton.Location = new System.Drawing.Point(2, 20);
            this.incrementDownButton.Name = "incrementDownButton";
            this.incrementDownButton.Size = new System.Drawing.Size(18, 16);
            this.incrementDownButton.TabIndex = 10;
            this.incrementDownButton.TabStop = false;
            this.incrementDownButton.UseVisualStyleBackColor = false;
            this.incrementDownButton.MouseLeave += new System.EventHandler(this.incrementButton_MouseLeave);
            this.incrementDownButton.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.incrementDownButton_PreviewKeyDown);
            this.incrementDownButton.Click += new System.EventHandler(this.incrementDownButton_Click);
            this.incrementDownButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.incrementDownButton_KeyUp);
            this.incrementDownButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.incrementButton_MouseDown);
            this.incrementDownButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.incrementButton_MouseUp);
            this.incrementDownButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.incrementDownButton_KeyDown);
            // 
            // incrementUpButton
            // 
            this.incrementUpButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.incrementUpButton.BackColor = System.Drawing.Color.Black;
            this.incrementUpButton.BtnShape = ZenmeLia.emunType.BtnShape.Rectangle;
            this.incrementUpButton.BtnStyle = ZenmeLia.emunType.XPStyle.Blue;
            this.incrementUpButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.incrementUpButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.incrementUpButton.Image = global::ZenmeLia.Properties.Resources.UpFrequency;
            this.incrementUpButton.Location = new System.Drawing.Point(2, 4);
            this.incrementUpButton.Name = "incrementUpButton";
            this.incrementUpButton.Size = new System.Drawing.Size(18, 16);
            this.incrementUpButton.TabIndex = 8;
            this.incrementUpButton.TabStop = false;
            this.incrementUpButton.UseVisualStyleBackColor = false;
            this.incrementUpButton.MouseLeave += new System.EventHandler(this.incrementButton_MouseLeave);
            this.incrementUpButton.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.incrementUpButton_PreviewKeyDown);
            this.incrementUpButton.Click += new System.EventHandler(this.incrementUpButton_Click);
            this.incrementUpButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.incrementUpButton_KeyUp);
            this.incrementUpButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.incrementButton_MouseDown);
            this.incrementUpButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.incrementButton_MouseUp);
            this.incrementUpButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.incrementUpButton_KeyDown);
            // 
            // incrementLabel
            // 
            this.incrementLabel.AutoSize = true;
            this.incrementLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.incrementLabel.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.incrementLabel.Location = new System.Drawing.Point(47, 12);
            this.incrementLabel.Name = "incrementLabel";
            this.incrementLabel.Size = new System.Drawing.Size(27, 15);
            this.incrementLabel.TabIndex = 9;
            this.incrementLabel.Text = "1.0";
            this.incrementLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tuningStepButton
            // 
            this.tuningStepButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.tuningStepButton.BackColor = System.Drawing.Color.Black;
            this.tuningStepButton.BtnShape = ZenmeLia.emunType.BtnShape.Rectangle;
            this.tuningStepButton.BtnStyle = ZenmeLia.emunType.XPStyle.Blue;
            this.tuningStepButton.ContextMenuStrip = this.freqIncrementMenu;
            this.tuningStepButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuningStepButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tuningStepButton.Location = new System.Drawing.Point(22, 10);
            this.tuningStepButton.Name = "tuningStepButton";
            this.tuningStepButton.Size = new System.Drawing.Size(22, 19);
            this.tuningStepButton.TabIndex = 11;
            this.tuningStepButton.TabStop = false;
            this.tuningStepButton.Text = "TS";
            this.tuningStepButton.UseVisualStyleBackColor = false;
            this.tuningStepButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tuningStepButton_MouseDown);
            // 
            // memoryPanel
            // 
            this.memoryPanel.Controls.Add(this.channelLabel);
            this.memoryPanel.Controls.Add(this.memButton);
            this.memoryPanel.Controls.Add(this.downChannelButton);
            this.memoryPanel.Controls.Add(this.upChannelButton);
            this.memoryPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.memoryPanel.Location = new System.Drawing.Point(0, 0);
            this.memoryPanel.Name = "memoryPanel";
            this.memoryPanel.Size = new System.Drawing.Size(276, 43);
            this.memoryPanel.TabIndex = 12;
            // 
            // channelLabel
            // 
            this.channelLabel.AutoSize = true;
            this.channelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.channelLabel.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.channelLabel.Location = new System.Drawing.Point(63, 14);
            this.channelLabel.Name = "channelLabel";
            this.channelLabel.Size = new System.Drawing.Size(172, 15);
            this.channelLabel.TabIndex = 14;
            this.channelLabel.Text = "1999.999999 Phoenix WX";
            this.channelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // memButton
            // 
            this.memButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.memButton.BackColor = System.Drawing.Color.Black;
            this.memButton.BtnShape = ZenmeLia.emunType.BtnShape.Rectangle;
            this.memButton.BtnStyle = ZenmeLia.emunType.XPStyle.Blue;
            this.memButton.ContextMenuStrip = this.channelMenu;
            this.memButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.memButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.memButton.Location = new System.Drawing.Point(22, 13);
            this.memButton.Name = "memButton";
            this.memButton.Size = new System.Drawing.Size(35, 19);
            this.memButton.TabIndex = 13;
            this.memButton.TabStop = false;
            this.memButton.Text = "MEM";
            this.memButton.UseVisualStyleBackColor = false;
            this.memButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.memButton_MouseDown);
            // 
            // downChannelButton
            // 
            this.downChannelButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.downChannelButton.BackColor = System.Drawing.Color.Black;
            this.downChannelButton.BtnShape = ZenmeLia.emunType.BtnShape.Rectangle;
            this.downChannelButton.BtnStyle = ZenmeLia.emunType.XPStyle.Blue;
            this.downChannelButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.downChannelButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.downChannelButton.Image = ((System.Drawing.Image)(resources.GetObject("downChannelButton.Image")));
            this.downChannelButton.Location = new System.Drawing.Point(1, 23);
            this.downChannelButton.Name = "downChannelButton";
            this.downChannelButton.Size = new System.Drawing.Size(18, 16);
            this.downChannelButton.TabIndex = 12;
            this.downChannelButton.TabStop = false;
            this.downChannelButton.UseVisualStyleBackColor = false;
            this.downChannelButton.MouseLeave += new System.EventHandler(this.channelButton_MouseLeave);
            this.downChannelButton.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.downChannelButton_PreviewKeyDown);
            this.downChannelButton.Click += new System.EventHandler(this.downChannelButton_Click);
            this.downChannelButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.downChannelButton_KeyUp);
            this.downChannelButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.channelButton_MouseDown);
            this.downChannelButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.channelButton_MouseUp);
            this.downChannelButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.downChannelButton_KeyDown);
            // 
            // upChannelButton
            // 
            this.upChannelButton.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.upChannelButton.BackColor = System.Drawing.Color.Black;
            this.upChannelButton.BtnShape = ZenmeLia.emunType.BtnShape.Rectangle;
            this.upChannelButton.BtnStyle = ZenmeLia.emunType.XPStyle.Blue;
            this.upChannelButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.upChannelButton.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.upChannelButton.Image = global::ZenmeLia.Properties.Resources.UpFrequency;
            this.upChannelButton.Location = new System.Drawing.Point(1, 7);
            this.upChannelButton.Name = "upChannelButton";
            this.upChannelButton.Size = new System.Drawing.Size(18, 16);
            this.upChannelButton.TabIndex = 11;
            this.upChannelButton.TabStop = false;
            this.upChannelButton.UseVisualStyleBackColor = false;
            this.upChannelButton.MouseLeave += new System.EventHandler(this.channelButton_MouseLeave);
            this.upChannelButton.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.upChannelButton_PreviewKeyDown);
            this.upChannelButton.Click += new System.EventHandler(this.upChannelButton_Click);
            this.upChannelButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.upChannelButton_KeyUp);
            this.upChannelButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.channelButton_MouseDown);
            this.upChannelButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.channelButton_MouseUp);
            this.upChannelButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.upChannelButton_KeyDown);
            // 
            // FrequencyDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.Controls.Add(this.memoryPanel);
            this.Controls.Add(this.frequencyPanel);
            this.Name = "FrequencyDisplay";
            this.Size = new System.Drawing.Size(276, 81);
            this.frequencyPanel.ResumeLayout(false);
            this.frequencyPanel.PerformLayout();
            this.memoryPanel.ResumeLayout(false);
            this.memoryPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Events exposed by a Remode Controller frequency display control
        // The user's choice of channel changed using one of the
        // channel select buttons or menu items.
        public event System.EventHandler SelectedChannelChanged;

        // The user's choice of increment changed 
        public event System.EventHandler IncrementChanged;

        // The user changed the frequency manually in the text box
        public event System.EventHandler FrequencyChanged;

        #endregion

        #region Subclass definitions

        // Standard increments tracked by RemoteRcvr for frequency changes.
        // CAUTION: Some software depends on the AllowedIncrements being structured exactly like this.
        //          Before making changes, read the code and understand this dependancy
        public static double[] allowedIncrements = new double[] {100.0, 10.0, 1.0, 0.5, 0.1, 0.05, 0.03, 0.025, 0.02 , 0.015, 0.0125, 0.01,
                                          0.005, 0.001, 0.0005, 0.0001, 0.00005, 0.00001, 0.000005, 0.000001 };
        #endregion

        /*
         * Properties exposed by a Remode Controller UserControl.
         */
        #region Exposed Properties
        // Determines the frequency increment when the user
        // clicks on up or down frequency arrows
        public double Increment 
        {
            get 
            { 
                return allowedIncrements[incrementIndex]; 
            }
            set
            {
                // Only a value exactly equal to an array entry is accepted. Any other value leaves
                // incrementIndex unchanged, and the menu and label are rewritten for the old
                // index. IncrementChanged is not raised from this setter.
                int itemIndex = 0;
                double increment;
                // The property value must be a valid increment
                foreach (object o in allowedIncrements)
                {
                    increment = (double)o;
                    if (increment == value)
                    {
                        incrementIndex = itemIndex;
                         break;
                    }
                    ++itemIndex;
                }

                // Put mutual exclusion on state of the increment menu items

                System.Windows.Forms.ToolStripMenuItem selected = (System.Windows.Forms.ToolStripMenuItem)this.freqIncrementMenu.Items[this.incrementIndex];
                foreach (System.Windows.Forms.ToolStripMenuItem menuItem in this.freqIncrementMenu.Items)
                {
                    menuItem.Checked = false;
                }
                selected.Checked = true;

                incrementLabel.Text = selected.Text;
            }
        }
        
        // The channel currently selected in the channel menu.
        public Channel SelectedChannel
        {
            get { return selectedChannel; }
            set 
            {
                // The field is assigned even for null or a disabled channel. In that case the
                // menu, label and frequency are left unchanged.
                selectedChannel = value;
                if (selectedChannel != null && selectedChannel.Enabled)
                {
                    // Radio Bin software running on the PC occasionally sends channel
                    // names in the doubleclick command that dont exist in the frequency 
                    // display's menu (because they're not enabled for viewing of scan).
                    // RCVR doesn't let this happen.
                    // 
                    int itemOffset = 0;
                    foreach (System.Windows.Forms.ToolStripMenuItem menuItem in this.channelMenu.Items)
                    {
                        if (selectedChannel.Name == menuItem.Text)
                        {
                            break;
                        }
                        ++itemOffset;
                    }
                    // itemOffset equals Count when no menu item has the channel's name.
                    if (itemOffset < this.channelMenu.Items.Count)
                    {
                        ((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[itemOffset]).PerformClick();
                    }
                    else
                    {
                        // MakeNewChannelMenuItem adds the channel to channelList before
                        // PerformClick, because channelMenuItem_Click looks the channel up there
                        // by name. ChannelList must already have been assigned, since channelList
                        // is dereferenced there.
                        System.Windows.Forms.ToolStripMenuItem channelItem =
                            this.MakeNewChannelMenuItem(selectedChannel);
                        channelItem.PerformClick();
                    }
                }
            }
        }

        // Indicates whether or not to display channel memory controls
        // in the analog display.
        public bool ShowMemoryDisplay
        {
            get
            {
                return this.showMemoryDisplay;
            }
            set
            {
                this.showMemoryDisplay = value;
                if (this.showMemoryDisplay)
                {
                    // Put the frequency panel at the bottom
                    this.frequencyPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
                    this.memoryPanel.Show();
                    this.memoryPanel.Dock = System.Windows.Forms.DockStyle.Top;
                    // The height follows the panel heights: 40 + 43 = 83 with the designer sizes,
                    // or 40 when the memory panel is hidden.
                    this.Height = this.frequencyPanel.Height + this.memoryPanel.Height;
                }
                else
                {
                    this.memoryPanel.Hide();
                    // The hidden panel is undocked and the frequency panel docked to Top, so it
                    // sits at the top edge of the shortened control.
                    this.memoryPanel.Dock = System.Windows.Forms.DockStyle.None;
                    this.frequencyPanel.Dock = System.Windows.Forms.DockStyle.Top;
                    this.Height = this.frequencyPanel.Height;
                }
            }
        }

        // Set indicates we're scanning.
        // Get indicates we're not.
        [Browsable(false)]
        public bool Scanning
        {
            get 
            { 
                return this.scanning; 
            }
            set
            {
                this.scanning = value;
                string STR_SCANNING = "Scanning";
                if (value == true)
                {
                    // Clearing the flag does not change the text here.
                    this.frequencyDisplayText.Text = STR_SCANNING;
                }
                SetupTextForSearchOrScan();
            }
        }

        // Set indicates we're searching.
        // Get indicates we're not.
        public bool Searching
        {
            get { return this.searching; }
            set
            {
                this.searching = value;
                string STR_SEARCHING = "Searching";
                if (value == true)
                {
                    this.frequencyDisplayText.Text = STR_SEARCHING;
                }
                SetupTextForSearchOrScan();
            }
        }

        // Searching and scanning are syntactically the same.
        // Share the text/background.
        // 
        // The only difference is in the strings that are put into frequencyDisplayText.
        void SetupTextForSearchOrScan()
        {
            // Handle any state change necessary for any loss or regain of focus
            if (this.searching || this.scanning)
            {
                // Disabling fires EnabledChanged, which sets the Control background. The flashing
                // runs while either flag is true.
                this.frequencyDisplayText.Enabled = false;
                this.scanningTimer.Start();
            }
            else
            {
                // The timer is stopped before re-enabling, so the ControlDarkDark background set
                // by EnabledChanged is the last colour written.
                this.scanningTimer.Stop();
                this.frequencyDisplayText.Enabled = true;
            }
        }

        private System.Windows.Forms.ToolStripMenuItem MakeNewChannelMenuItem(Channel aChan)
        {
            if (!this.channelList.Contains(aChan))
            {
                this.channelList.Add(aChan);
            }
            System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem();
            menuItem.Text = aChan.Name;
            // Tag must hold a boxed double, because UpdateChannelDisplay and the ChannelList
            // setter unbox it with (double).
            menuItem.Tag = aChan.Frequency;
            menuItem.Click += new EventHandler(channelMenuItem_Click);
            // The item is appended at the end, after any items built from the list.
            this.channelMenu.Items.Add(menuItem);
            return menuItem;
        } 

        // The frequency displayed in the frequency box at the bottom of the panel.
        public double Frequency
        { 
            get
            {
                return this.frequencyDisplayText.Value;
            }
            set
            {
                this.frequencyDisplayText.Value = value;
                // Update the selected channel if it's in the menu
                int itemOffset = 0;
                int menuOffset = 0;
                if (this.channelList != null)
                {
                    // Only enabled channels have menu items, so menuOffset counts enabled channels
                    // and is used as the index into channelMenu.Items.
                    foreach (Channel channel in this.channelList)
                    {
                        // Matching uses exact double equality, so only a value equal to the stored
                        // Channel.Frequency selects a channel.
                        if (channel.Enabled && channel.Frequency == value)
                        {
                            // The field is set directly; neither SelectedChannelChanged nor
                            // FrequencyChanged is raised from this setter.
                            this.selectedChannel = channel;
                            UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)channelMenu.Items[menuOffset]);
                            break;
                        }
                        ++itemOffset;
                        if (channel.Enabled)
                        {
                            ++menuOffset;
                        }
                    }
                    // No match leaves itemOffset at Count, and the selection, label and check
                    // marks are cleared. A null channelList skips matching and leaves them as they
                    // were.
                    if (itemOffset == this.channelList.Count)
                    {
                        this.selectedChannel = null;
                        this.channelLabel.Text = string.Empty;
                        foreach (System.Windows.Forms.ToolStripMenuItem menuItem in this.channelMenu.Items)
                        {
                            menuItem.Checked = false;
                        }
                    }
                }
            }
        }
        #endregion

        // Determines whether channel memory controls are shown.
        private bool showMemoryDisplay= true;

        // List with all the RemodeFrequencyDisplay channels created in a menu.
        private List<Channel> channelList;

        // Index in the above array of the currently selected increment.
        // 2 indicates a 1.0 MHz increment
        // 15 indicates a .0001 MHz, or 100 Hz increment.
        private int incrementIndex;

        // True if the the incrementTimer has been set up for
        // incrementing or decrementing the frequency.
        // The incrementTimer tick event handler will take care of 
        // state for this variable at runtime.
        private bool countingUp;
 
        // A timer may be updated in the timer ticked event
        // and it may be stopped in the MouseUp event handler.
        // 
        // When counting up or down using the mouse down and up
        // events on the associated control, it's not clear to 
        // me whether a mouse event handler will be called after the
        // Timer.Tick event, but it shouldn't matter. Probably the 
        // incrementTimerFastInterval is set before anything important happens.
        private System.Windows.Forms.Timer scanningTimer;
        private Channel selectedChannel;
        private bool  scanning = false;

        private double oldValue = 0.0;
        private bool searching = false;

        #region Helper methods
        // Make menu item with enabled standard increments in it
        public FrequencyDisplay()
        {
            InitializeComponent();
            // The designer preview text is cleared. incrementIndex starts at 0 (100.0), but the
            // label stays empty until Increment is set or a menu item is clicked.
            this.channelLabel.Text = "";
            this.incrementLabel.Text = "";

            // One menu item is made per allowedIncrements entry, in the same order, so a menu
            // index is also an array index. Increment, the arrow buttons and
            // freqIncrementMenuItem_Click all rely on this.
            foreach (double increment in allowedIncrements)
            {
                // The increment numbers show in MHz, kHz or Hz in the menu
                string itemText = increment >= 1.0 ? increment + " MHz"
                                    : increment < 1.0 && increment >= 0.001
                                        ? increment * 1000.0 + " kHz"
                                        : increment * 1000000.0 + " Hz";

                // Text examples: 10.0 gives "10 MHz" and 0.5 gives "500 kHz"; values below 0.001
                // are shown in Hz. The number is formatted with the current culture.
                System.Windows.Forms.ToolStripMenuItem incrementMenuItem =
                    new System.Windows.Forms.ToolStripMenuItem(itemText);
                incrementMenuItem.Click += new EventHandler(this.freqIncrementMenuItem_Click); 
                this.freqIncrementMenu.Items.Add(incrementMenuItem);
            }

            this.incrementTimer.Tag = incrementTimerFastInterval;
            this.channelTimer.Tag = incrementTimerFastInterval;

            this.scanningTimer = new System.Windows.Forms.Timer();
            // The timer ticks every 500 ms while scanning or searching, and only
            // SetupTextForSearchOrScan starts and stops it.
            this.scanningTimer.Interval = 500;
            this.scanningTimer.Tick += new EventHandler(scanningTimer_Tick);
        }

        void scanningTimer_Tick(object sender, EventArgs e)
        {
            if (this.frequencyDisplayText.BackColor.ToString() == System.Drawing.KnownColor.Control.ToString())
            {
                this.frequencyDisplayText.BackColor = this.frequencyDisplayText.BackColor = 
                    System.Drawing.Color.FromName(System.Drawing.KnownColor.ControlDark.ToString());
            }
            else
            {
                this.frequencyDisplayText.BackColor = this.frequencyDisplayText.BackColor = 
                    System.Drawing.Color.FromName(System.Drawing.KnownColor.Control.ToString());
            }
        }

        // Sets the increment when the user selects an increment from the
        // increments menu or from the up/down arrows above the frequency
        // text.

        private void freqIncrementMenuItem_Click(object sender, System.EventArgs e)
        {
            // Put mutual exclusion on state of the increment menu items
            foreach (System.Windows.Forms.ToolStripMenuItem menuItem in this.freqIncrementMenu.Items)
            {
                menuItem.Checked = false;
            }
            System.Windows.Forms.ToolStripMenuItem selected = sender as System.Windows.Forms.ToolStripMenuItem;
            selected.Checked = true;

            this.incrementLabel.Text = selected.Text;

            // IndexOf matches the allowedIncrements index because the menu was built in array
            // order. Increment and the arrow buttons go through here by PerformClick, so the label
            // and IncrementChanged stay in step.
            this.incrementIndex = this.freqIncrementMenu.Items.IndexOf(selected);


            if (this.IncrementChanged != null)
            {
                this.IncrementChanged(this, new System.EventArgs());
            }
        }

        #endregion
 
        // Accepts a List<Channel> passed in from the client software
        // Sets up menu items for all the channels in the List.
        // Sets label text.

        public List<Channel> ChannelList
        {
            set
            {
                // value must not be null, because it is enumerated below. The same list object is
                // kept and later searched by name and by frequency.
                this.channelList = value;
                // This property's client may have rebuilt this display's 
                // channel list since the last time it set the value of 
                // this property. In that case, there is a short period 
                // of time between the property setting where the current 
                // display may not be up to date.
                // 
                // Keep the current channel for channel menu check purposes
                double currentChannelFrequency = 0.0;
                System.Windows.Forms.ToolStripMenuItem menuItem;
                // Disposing a ToolStripMenuItem removes it from its owner's Items collection, so
                // Items[0] is a different item on each pass and the loop ends when the menu is
                // empty. The checked item's Tag is read before disposal because the item is gone
                // afterwards.
                while (channelMenu.Items.Count > 0)
                {
                    menuItem = channelMenu.Items[0] as System.Windows.Forms.ToolStripMenuItem; 
                    if (menuItem.Checked)
                    {
                        // With no checked item this stays 0.0, so only a channel whose frequency
                        // is exactly 0.0 would be checked. If several channels share the
                        // remembered frequency, each one is checked and the label shows the last
                        // of them.
                        currentChannelFrequency = (double)menuItem.Tag;
                    }

                    // Frequency transition to channel list: If the current display's channel
                    // is on the list and is the same as the one in the list, then it's the same 
                    // channel whether the index stayed the same or not. There's no harm 
                    // disposing menu items.
                    menuItem.Dispose();
                }

                // Menus are up to date
                foreach (Channel channel in this.channelList)
                {
                    // Don't build the menu up with channels not allowed for viewing in scan.
                    if (channel.Enabled == true)
                    {
                        // Disabled channels stay in channelList but get no menu item, so menu
                        // positions can fall behind list positions.
                        System.Windows.Forms.ToolStripMenuItem channelMenuItem =
                            new System.Windows.Forms.ToolStripMenuItem(channel.Name);

                        channelMenuItem.Tag = channel.Frequency;
                        channelMenuItem.Click += new EventHandler(channelMenuItem_Click);
                        if (channel.Frequency == currentChannelFrequency)
                        {
                            channelMenuItem.Checked = true;

                            // If the channel name is something other than an exact frequency,
                            // then show the channel label, because there's no other way
                            // to know what channel we're at.
                            bool isPurelyNumericChannelName = true;
                            try
                            {
                                double numericChannelName = Convert.ToDouble(channel.Name);
                                isPurelyNumericChannelName = numericChannelName == channel.Frequency;
                            }
                            catch (Exception)
                            {
                                isPurelyNumericChannelName = false;
                            }

                            string channelString = channel.Frequency.ToString("###0.000###");
                            if (!isPurelyNumericChannelName)
                            {
                                channelString += ( " " + channel.Name);
                            }

                            this.channelLabel.Text = channelString;
                        }
                        this.channelMenu.Items.Add(channelMenuItem);
                    }
                }
            }
        }
 
        // Handles selection of channels from a menu.
        // Forces the label in the UI to correspond to the channel.
        private void channelMenuItem_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ToolStripMenuItem selectedItem =
                (System.Windows.Forms.ToolStripMenuItem)sender;

            // Always do this for timer based calls as well as MouseDown, MouseUp, or
            // Click events.
            this.UpdateChannelDisplay(selectedItem);

            // Find out which channel in the channel list goes with this
            // menu item
            foreach (Channel channel in this.channelList)
            {
                // Channels are matched by name, and with duplicate names the first channel in
                // channelList wins. When no name matches, the label and check mark change but the
                // frequency, selectedChannel and event do not.
                if (channel.Name == selectedItem.Text)
                {
                    this.selectedChannel = channel;
                    // This assigns the text box directly rather than Frequency. That way the
                    // Frequency setter does not search channelList by frequency again and pick
                    // another channel with the same frequency.
                    this.frequencyDisplayText.Value = channel.Frequency;
                    if (SelectedChannelChanged != null)
                    {
                        SelectedChannelChanged(this, new System.EventArgs());
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// This checks only mSelected and rewrites the label. It never changes the frequency or
        /// raises an event.
        /// </summary>
        private void UpdateChannelDisplay(System.Windows.Forms.ToolStripMenuItem mSelected)
        {
            // put mutual exclusion on state of the increment menu items
            foreach (System.Windows.Forms.ToolStripMenuItem menuItem in this.channelMenu.Items)
            {
                menuItem.Checked = false;
            }
            mSelected.Checked = true;

            // If the channel name is something other than an exact frequency,
            // then show the channel label, because there's no other way
            // to know what channel we're at.
            bool isPurelyNumericChannelName = true;
            try
            {
                double numericChannelName = Convert.ToDouble(mSelected.Text);
                isPurelyNumericChannelName = (double)mSelected.Tag == numericChannelName;
            }
            catch (Exception)
            {
                isPurelyNumericChannelName = false;
            }

            // At least three and up to six decimals are shown. A channel named "162.55" at 162.55
            // shows "162.550"; one named "Phoenix WX" at the same frequency shows "162.550 Phoenix
            // WX".
            string channelString = ((double)mSelected.Tag).ToString("###0.000###");
            if (!isPurelyNumericChannelName)
            {
                channelString += (" " + mSelected.Text);
            }

            this.channelLabel.Text = channelString;
        }

        // Makes the next channel in the array selected. 
        private void upChannelButton_Click(object sender, System.EventArgs e)
        {
            // Zero channels and one channel need separate handling in
            // the memory display. Hence, multiple checks
            // after (channelMenu.Items.Count > 0).

            if (this.channelMenu.Items.Count > 0)
            {
                int itemOffset = GetCheckedChannelIndex();

                // An unchecked menu gives Count, and the first item is then selected.
                if( itemOffset == this.channelMenu.Items.Count )
                {
                    // This should never happen, but in case it does:
                    //
                    // Wrap around to top of list.
                    this.UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[0]);
                }
                else
                if ( itemOffset > 0 )
                {
                    // Move to next lower in index, wrapping around to list bottom.
                    this.UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[itemOffset - 1]);
                }
                else
                {
                    // At index 0 this wraps to the last item; with three items, 0 goes to 2.
                    this.UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[this.channelMenu.Items.Count - 1]);
                }
            }
        }

        // Makes the next channel in the array selected. 
        private void downChannelButton_Click(object sender, System.EventArgs e)
        {
            // Zero channels and one channel need separate handling in
            // the memory display. Hence, multiple checks
            // after (channelMenu.Items.Count > 0).

            if (this.channelMenu.Items.Count > 0)
            {
                int itemOffset = GetCheckedChannelIndex();

                if (itemOffset == this.channelMenu.Items.Count)
                {
                    // This should never happen, but in case it does:
                    //
                    // Wrap around to top of list.
                    this.UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[0]);
                }
                else
                if (itemOffset < this.channelMenu.Items.Count - 1)
                {
                    // Move to next higher index, wrapping around to list top.
                    this.UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[itemOffset + 1]);
                }
                else
                {
                    // At the last index this wraps to index 0; with three items, 2 goes to 0.
                    this.UpdateChannelDisplay((System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[0]);
                }
            }
        }

        /// <summary>
        /// "Up" means a larger step here. Index 0 is 100.0, so moving up goes to index - 1, and
        /// from 100.0 it wraps to 0.000001.
        /// </summary>
        private void incrementUpButton_Click(object sender, System.EventArgs e)
        {
            // Index 0 is the largest increment
            if (this.incrementIndex > 0)
            {
                freqIncrementMenu.Items[this.incrementIndex - 1].PerformClick(); 
            }
            else
            {
                freqIncrementMenu.Items[allowedIncrements.Length - 1].PerformClick(); // = 0.000001
            }
        }

        /// <summary>
        /// "Down" means a smaller step; for example, index 2 (1.0) goes to index 3 (0.5).
        /// </summary>
        private void incrementDownButton_Click(object sender, System.EventArgs e)
        {
            // The last index is the smallest increment.
            if (this.incrementIndex == allowedIncrements.Length - 1) // = 19
            {
                freqIncrementMenu.Items[0].PerformClick(); // = 100.0
            }
            else
            {
                freqIncrementMenu.Items[this.incrementIndex + 1].PerformClick(); 
            }
        }

        // Timer interval was set from somewhere else, because the mouse or key
        // events haven't happened yet.
        // Therefore, start the timer from one of the mouse or key events that cause
        // this to happen.

        private void incrementTimer_Tick(object sender, System.EventArgs e)
        {
            // Timer will have been set to go off once, then off again quickly as long
            // as there's a MouseDown event.
            this.incrementTimer.Interval = incrementTimerFastInterval;

            // Ticks repeat the step-size buttons, not the frequency, so holding one cycles
            // Increment through the list and wraps at either end. After the first 200 ms tick the
            // interval is 100 ms, so a one-second hold gives about 9 timer steps (200, 300, ...
            // 1000 ms).
            if (this.countingUp)
            {
                this.incrementUpButton.PerformClick();
            }
            else
            {
                this.incrementDownButton.PerformClick();
            }
        }

        private void incrementButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // sender is one of the two buttons in the UI for frequency increment display and control
            this.countingUp = sender == this.incrementUpButton;
            // The timer starts at the 200 ms hold interval, as set in the designer and by MouseUp.
            // e is not read, because the key handlers pass null.
            this.incrementTimer.Start();
        }

        private void incrementButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.incrementTimer.Enabled)
            {
                // The 200 ms first delay is restored before stopping, so the next press again
                // waits before it repeats.
                this.incrementTimer.Interval = incrementTimerHoldInterval;
                incrementTimer.Stop();
            }
        }

        // Timer interval was set from somewhere else, because the mouse or key
        // events haven't happened yet.
        // Therefore, start the timer from one of the mouse or key events that cause
        // this to happen.

        private void channelTimer_Tick(object sender, System.EventArgs e)
        {
            // Timer will have been set to go off once, then off again quickly as long
            // as there's a MouseDown event.
            this.channelTimer.Interval = incrementTimerFastInterval;

            if (this.countingUp)
            {
                this.upChannelButton.PerformClick();
            }
            else
            {
                this.downChannelButton.PerformClick();
            }
        }

        private void channelButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // sender is one of the two buttons in the UI for frequency/channel increment display and control
            this.countingUp = sender == this.upChannelButton;
            // countingUp is the same flag the increment timer reads, and each MouseDown overwrites
            // it.
            this.channelTimer.Start();
        }

        /// <summary>
        /// The channel arrow buttons only move the check mark and label. The checked channel is
        /// committed here: PerformClick runs channelMenuItem_Click, which sets the frequency and
        /// raises SelectedChannelChanged once per press rather than once per step. The Enabled test
        /// keeps a MouseLeave that follows a release from committing a second time. The no-check
        /// value Count is not committed here.
        /// </summary>
        private void channelButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.channelTimer.Enabled)
            {
                this.channelTimer.Interval = incrementTimerHoldInterval;
                this.channelTimer.Stop();
                int itemOffset = GetCheckedChannelIndex();
                if (itemOffset >= 0 && itemOffset < this.channelMenu.Items.Count)
                {
                    System.Windows.Forms.ToolStripMenuItem menuItem =
                        (System.Windows.Forms.ToolStripMenuItem)this.channelMenu.Items[itemOffset];
                    menuItem.PerformClick();
                }
            }
        }

        // Zero checked menu items returns MenuItems.Count, which is one higher 
        // than the highest valid menu item
        private int GetCheckedChannelIndex()
        {
            // An empty menu returns 0, which also equals Count.
            int itemOffset = 0;
            foreach (System.Windows.Forms.ToolStripMenuItem menuItem in this.channelMenu.Items)
            {
                if (menuItem.Checked)
                {
                    break;
                }
                ++itemOffset;
            }
            return itemOffset;
        }

        // If the mouse leaves the button's area, then we want to
        // stop the channelTimer and handle events from there.
        private void channelButton_MouseLeave(object sender, System.EventArgs e)
        {
            // Null is passed for the event args, which channelButton_MouseUp does not read.
            // Leaving the button ends a hold and commits the channel just as a release would.
            channelButton_MouseUp(sender, null);
        }

        // If the mouse leaves the button's area, then we want to
        // stop the incrementTimer and handle events from there.
        private void incrementButton_MouseLeave(object sender, System.EventArgs e)
        {
            // Null is passed for the event args, which incrementButton_MouseUp does not read.
            incrementButton_MouseUp(sender, null);
        }

        // If the channel menu button is clicked, display the menu.
        private void memButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The menu opens at the press point relative to the button, for any mouse button.
            this.channelMenu.Show(this.memButton, e.Location);
        }

        // If the tuning step button is clicked, display the menu.
        private void tuningStepButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.freqIncrementMenu.Show(this.tuningStepButton, e.Location);
        }

        // It's okay to accept characters from the keyboard
        private void upChannelButton_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Up is normally a navigation key that moves focus. Marking it as an input key
            // delivers it to KeyDown.
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                e.IsInputKey = true;
            }
        }

        // Processes key events for the channel arrows
        private void upChannelButton_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                // This steps once right away and then starts the hold timer, which KeyUp stops.
                // Keyboard auto-repeat sends further KeyDown events, and each of them steps again.
                upChannelButton.PerformClick(); // unless timer hasn't elapsed.
                channelButton_MouseDown(upChannelButton, null);
            }
        }

        // Handle the MouseUp event if key goes up.
        private void upChannelButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                channelButton_MouseUp(upChannelButton, null);
            }
        }

        private void downChannelButton_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                e.IsInputKey = true;
            }
        }

        private void downChannelButton_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                downChannelButton.PerformClick(); // unless timer hasn't elapsed.
                channelButton_MouseDown(downChannelButton, null);
            }
        }

        // Handle MouseUp when key goes up
        private void downChannelButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                channelButton_MouseUp(downChannelButton, null);
            }
        }


        // Handle keys like all other keys.
        private void incrementUpButton_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                e.IsInputKey = true;
            }
        }

        // Handle the KeyDown event same as if the mouse went down.
        private void incrementUpButton_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                this.incrementUpButton.PerformClick(); // unless timer hasn't elapsed.
                this.incrementButton_MouseDown(this.incrementUpButton, null);
            }
        }

        // Handle a KeyUp event like a MouseUp event
        private void incrementUpButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                this.incrementButton_MouseUp(this.incrementUpButton, null);
            }
        }

        // Handle keys like all other keys.
        private void incrementDownButton_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                e.IsInputKey = true;
            }
        }

        // Handle the KeyDown event same as if the mouse went down.
        private void incrementDownButton_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                this.incrementDownButton.PerformClick(); // unless timer hasn't elapsed
                this.incrementButton_MouseDown(this.incrementDownButton, null);
            }
        }

        // Handle a KeyUp event like a MouseUp event
        private void incrementDownButton_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                this.incrementButton_MouseUp(this.incrementUpButton, null);
            }
        }

        private void frequencyDisplayText_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Arrow keys and Return are marked as input keys so that they reach KeyDown instead of
            // moving focus or going to the form.
            if (e.KeyCode == System.Windows.Forms.Keys.Down ||
                e.KeyCode == System.Windows.Forms.Keys.Up   ||
                e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                e.IsInputKey = true;
            }
        }

        // Handle the KeyDown event same as if the mouse went down.
        private void frequencyDisplayText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                // The change goes through the Frequency setter so that channel matching runs.
                // FrequencyChanged is raised on KeyUp, once per release rather than once per
                // auto-repeat. For example, 162.4 with a 0.025 step gives about 162.425.
                this.Frequency += this.Increment;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                this.Frequency -= this.Increment;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Return )
            {
                // Reassigning the typed value runs channel matching before clients are told.
                this.Frequency = this.frequencyDisplayText.Value;
                if (this.FrequencyChanged != null)
                {
                    this.FrequencyChanged(this, new System.EventArgs());
                }
            }
        }

        // Handle change in the selected frequency display on release.
        // The frequency button/control is not displayed as a button. When released
        // the frequency/channel changes normally.
        private void frequencyDisplayText_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Down)
            {
                if (this.FrequencyChanged != null)
                {
                    this.FrequencyChanged(this, new System.EventArgs());
                }
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Up)
            {
                if (this.FrequencyChanged != null)
                {
                    this.FrequencyChanged(this, new System.EventArgs());
                }
            }
        }

        // Updates the frequency and notifies clients when the
        // frequency text box loses focus.
        private void frequencyDisplayText_Leave(object sender, System.EventArgs e)
        {
            // FrequencyChanged is raised every time focus leaves, whether or not the value
            // changed.
            this.Frequency = this.frequencyDisplayText.Value;
            if (this.FrequencyChanged != null)
            {
                this.FrequencyChanged(this, new System.EventArgs());
            }            
        }

        // Changes the background color of the frequency display
        private void frequencyDisplayText_EnabledChanged(object sender, System.EventArgs e)
        {
            // Use ControlDarkDark as background color
            if (this.frequencyDisplayText.Enabled)
            {
                this.frequencyDisplayText.BackColor = System.Drawing.Color.FromName(System.Drawing.KnownColor.ControlDarkDark.ToString());
            }
            else // Use same background color as menu
            {
                // This is the background the scan flashing starts from.
                this.frequencyDisplayText.BackColor = System.Drawing.Color.FromName(System.Drawing.KnownColor.Control.ToString());
            }
        }
    }
}
