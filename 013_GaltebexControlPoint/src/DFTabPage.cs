/*
 * Lets the user view and change the direction-finder settings of one LocalSite. The constructor
 * stores the site, builds the controls, then shows, hides and relabels them according to the DF's
 * address and type. UpdateDFPanelSettings and UpdateDFParameterSettings copy site.df.dfSettings
 * into the controls. Their EventHandler signature lets them be subscribed to events. Each click
 * handler sends one choice back through a LocalSite setter, so the UI and the site stay linked
 * only through those calls. The volume knob works only on an MPTSite: its handler casts the site,
 * and the knob is shown only for an MPT DF.
 */
using System;
using Galtebex.ControlPointLibrary;
using System.Windows.Forms;

namespace Galtebex.ControlPoint
{
    public partial class DFTabPage : UserControl
    {
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton modeSyncBtn;
        private System.Windows.Forms.RadioButton modePulseBtn;
        private System.Windows.Forms.RadioButton modeContBtn;
        private System.Windows.Forms.Button calSig0;
        private System.Windows.Forms.Button calSig9;
        private System.Windows.Forms.Button calBrgBtn;
        private System.Windows.Forms.Label DFAddressLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox selfTestBox;
        private System.Windows.Forms.CheckBox attenBox;
        private System.Windows.Forms.CheckBox dimDispBox;
        private System.Windows.Forms.GroupBox SwpRate;
        private System.Windows.Forms.RadioButton swp2400;
        private System.Windows.Forms.RadioButton swp1200;
        private System.Windows.Forms.RadioButton swp600;
        private System.Windows.Forms.RadioButton swp300;
        private System.Windows.Forms.RadioButton swp0;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton avg20;
        private System.Windows.Forms.RadioButton avg10;
        private System.Windows.Forms.RadioButton avg5;
        private System.Windows.Forms.RadioButton avg2;
        private System.Windows.Forms.RadioButton avg1;
        private NumTextLibrary.IntText calBearingText;
        private System.Windows.Forms.Button defaultBtn;
        private System.Windows.Forms.Button resetBtn;
        private ZenmeLia.KnobSetting dfVolumeKnob;
        private System.Windows.Forms.Label dfVolumeLabel;

        /// <summary>
        /// Every refresh method and handler reads or writes through this field; the constructor
        /// dereferences it at once, so a null site fails there.
        /// </summary>
        private LocalSite site;

        //Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.modeSyncBtn = new System.Windows.Forms.RadioButton();
            this.modePulseBtn = new System.Windows.Forms.RadioButton();
            this.modeContBtn = new System.Windows.Forms.RadioButton();
            this.calSig0 = new System.Windows.Forms.Button();
            this.calSig9 = new System.Windows.Forms.Button();
            this.calBrgBtn = new System.Windows.Forms.Button();
            this.DFAddressLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.selfTestBox = new System.Windows.Forms.CheckBox();
            this.attenBox = new System.Windows.Forms.CheckBox();
            this.dimDispBox = new System.Windows.Forms.CheckBox();
            this.SwpRate = new System.Windows.Forms.GroupBox();
            this.swp2400 = new System.Windows.Forms.RadioButton();
            this.swp1200 = new System.Windows.Forms.RadioButton();
            this.swp600 = new System.Windows.Forms.RadioButton();
            this.swp300 = new System.Windows.Forms.RadioButton();
            this.swp0 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.avg20 = new System.Windows.Forms.RadioButton();
            this.avg10 = new System.Windows.Forms.RadioButton();
            this.avg5 = new System.Windows.Forms.RadioButton();
            this.avg2 = new System.Windows.Forms.RadioButton();
            this.avg1 = new System.Windows.Forms.RadioButton();
            this.calBearingText = new NumTextLibrary.IntText();
            this.defaultBtn = new System.Windows.Forms.Button();
            this.resetBtn = new System.Windows.Forms.Button();
            this.dfVolumeKnob = new ZenmeLia.KnobSetting();
            this.dfVolumeLabel = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.SwpRate.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.modeSyncBtn);
            this.groupBox2.Controls.Add(this.modePulseBtn);
            this.groupBox2.Controls.Add(this.modeContBtn);
            this.groupBox2.Location = new System.Drawing.Point(189, 133);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(81, 84);
            this.groupBox2.TabIndex = 27;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Mode";
            this.groupBox2.Visible = false;
            // 
            // modeSyncBtn
            // 
            this.modeSyncBtn.AutoSize = true;
            this.modeSyncBtn.Location = new System.Drawing.Point(6, 51);
            this.modeSyncBtn.Name = "modeSyncBtn";
            this.modeSyncBtn.Size = new System.Drawing.Size(49, 17);
            this.modeSyncBtn.TabIndex = 2;
            this.modeSyncBtn.TabStop = true;
            this.modeSyncBtn.Text = "Sync";
            this.modeSyncBtn.UseVisualStyleBackColor = true;
            this.modeSyncBtn.Click += new System.EventHandler(this.modeSyncBtn_Click);
            // 
            // modePulseBtn
            // 
            this.modePulseBtn.AutoSize = true;
            this.modePulseBtn.Location = new System.Drawing.Point(7, 31);
            this.modePulseBtn.Name = "modePulseBtn";
            this.modePulseBtn.Size = new System.Drawing.Size(51, 17);
            this.modePulseBtn.TabIndex = 1;
            this.modePulseBtn.TabStop = true;
            this.modePulseBtn.Text = "Pulse";
            this.modePulseBtn.UseVisualStyleBackColor = true;
            this.modePulseBtn.Click += new System.EventHandler(this.modePulseBtn_Click);
            // 
            // modeContBtn
            // 
            this.modeContBtn.AutoSize = true;
            this.modeContBtn.Location = new System.Drawing.Point(6, 11);
            this.modeContBtn.Name = "modeContBtn";
            this.modeContBtn.Size = new System.Drawing.Size(47, 17);
            this.modeContBtn.TabIndex = 0;
            this.modeContBtn.TabStop = true;
            this.modeContBtn.Text = "Cont";
            this.modeContBtn.UseVisualStyleBackColor = true;
            this.modeContBtn.Click += new System.EventHandler(this.modeContBtn_Click);
            // 
            // calSig0
            // 
            this.calSig0.Location = new System.Drawing.Point(190, 98);
            this.calSig0.Name = "calSig0";
            this.calSig0.Size = new System.Drawing.Size(75, 23);
            this.calSig0.TabIndex = 25;
            this.calSig0.Text = "Cal Sig = 0";
            this.calSig0.UseVisualStyleBackColor = true;
            this.calSig0.Visible = false;
            this.calSig0.Click += new System.EventHandler(this.calSig0_Click);
            // 
            // calSig9
            // 
            this.calSig9.Location = new System.Drawing.Point(190, 69);
            this.calSig9.Name = "calSig9";
            this.calSig9.Size = new System.Drawing.Size(75, 23);
            this.calSig9.TabIndex = 24;
            this.calSig9.Text = "Cal Sig = 9";
            this.calSig9.UseVisualStyleBackColor = true;
            this.calSig9.Visible = false;
            this.calSig9.Click += new System.EventHandler(this.calSig9_Click);
            // 
            // calBrgBtn
            // 
            this.calBrgBtn.Location = new System.Drawing.Point(189, 40);
            this.calBrgBtn.Name = "calBrgBtn";
            this.calBrgBtn.Size = new System.Drawing.Size(75, 23);
            this.calBrgBtn.TabIndex = 23;
            this.calBrgBtn.Text = "Cal BRG To";
            this.calBrgBtn.UseVisualStyleBackColor = true;
            this.calBrgBtn.Visible = false;
            this.calBrgBtn.Click += new System.EventHandler(this.calBrgBtn_Click);
            // 
            // DFAddressLabel
            // 
            this.DFAddressLabel.AutoSize = true;
            this.DFAddressLabel.Location = new System.Drawing.Point(155, 158);
            this.DFAddressLabel.Name = "DFAddressLabel";
            this.DFAddressLabel.Size = new System.Drawing.Size(19, 13);
            this.DFAddressLabel.TabIndex = 22;
            this.DFAddressLabel.Text = "01";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(89, 158);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "DF Address";
            // 
            // selfTestBox
            // 
            this.selfTestBox.AutoSize = true;
            this.selfTestBox.Location = new System.Drawing.Point(3, 202);
            this.selfTestBox.Name = "selfTestBox";
            this.selfTestBox.Size = new System.Drawing.Size(68, 17);
            this.selfTestBox.TabIndex = 20;
            this.selfTestBox.Text = "Self Test";
            this.selfTestBox.UseVisualStyleBackColor = true;
            this.selfTestBox.Click += new System.EventHandler(this.selfTestBox_Clidk);
            // 
            // attenBox
            // 
            this.attenBox.AutoSize = true;
            this.attenBox.Location = new System.Drawing.Point(3, 159);
            this.attenBox.Name = "attenBox";
            this.attenBox.Size = new System.Drawing.Size(75, 17);
            this.attenBox.TabIndex = 19;
            this.attenBox.Text = "Attenuator";
            this.attenBox.UseVisualStyleBackColor = true;
            this.attenBox.Click += new System.EventHandler(this.attenBox_Click);
            // 
            // dimDispBox
            // 
            this.dimDispBox.AutoSize = true;
            this.dimDispBox.Location = new System.Drawing.Point(3, 180);
            this.dimDispBox.Name = "dimDispBox";
            this.dimDispBox.Size = new System.Drawing.Size(81, 17);
            this.dimDispBox.TabIndex = 18;
            this.dimDispBox.Text = "Dim Display";
            this.dimDispBox.UseVisualStyleBackColor = true;
            this.dimDispBox.Click += new System.EventHandler(this.dimDispBox_Click);
            // 
            // SwpRate
            // 
            this.SwpRate.Controls.Add(this.swp2400);
            this.SwpRate.Controls.Add(this.swp1200);
            this.SwpRate.Controls.Add(this.swp600);
            this.SwpRate.Controls.Add(this.swp300);
            this.SwpRate.Controls.Add(this.swp0);
            this.SwpRate.Location = new System.Drawing.Point(79, 3);
            this.SwpRate.Name = "SwpRate";
            this.SwpRate.Size = new System.Drawing.Size(85, 145);
            this.SwpRate.TabIndex = 17;
            this.SwpRate.TabStop = false;
            this.SwpRate.Text = "Sweep Rate";
            // 
            // swp2400
            // 
            this.swp2400.AutoSize = true;
            this.swp2400.Location = new System.Drawing.Point(13, 15);
            this.swp2400.Name = "swp2400";
            this.swp2400.Size = new System.Drawing.Size(49, 17);
            this.swp2400.TabIndex = 4;
            this.swp2400.TabStop = true;
            this.swp2400.Text = "2400";
            this.swp2400.UseVisualStyleBackColor = true;
            this.swp2400.Click += new System.EventHandler(this.swp2400_Click);
            // 
            // swp1200
            // 
            this.swp1200.AutoSize = true;
            this.swp1200.Location = new System.Drawing.Point(13, 38);
            this.swp1200.Name = "swp1200";
            this.swp1200.Size = new System.Drawing.Size(49, 17);
            this.swp1200.TabIndex = 3;
            this.swp1200.TabStop = true;
            this.swp1200.Text = "1200";
            this.swp1200.UseVisualStyleBackColor = true;
            this.swp1200.Click += new System.EventHandler(this.swp1200_Click);
            // 
            // swp600
            // 
            this.swp600.AutoSize = true;
            this.swp600.Location = new System.Drawing.Point(13, 61);
            this.swp600.Name = "swp600";
            this.swp600.Size = new System.Drawing.Size(43, 17);
            this.swp600.TabIndex = 2;
            this.swp600.TabStop = true;
            this.swp600.Text = "600";
            this.swp600.UseVisualStyleBackColor = true;
            this.swp600.Click += new System.EventHandler(this.swp600_Click);
            // 
            // swp300
            // 
            this.swp300.AutoSize = true;
            this.swp300.Location = new System.Drawing.Point(13, 84);
            this.swp300.Name = "swp300";
            this.swp300.Size = new System.Drawing.Size(43, 17);
            this.swp300.TabIndex = 1;
            this.swp300.TabStop = true;
            this.swp300.Text = "300";
            this.swp300.UseVisualStyleBackColor = true;
            this.swp300.Click += new System.EventHandler(this.swp300_Click);
            // 
            // swp0
            // 
            this.swp0.AutoSize = true;
            this.swp0.Location = new System.Drawing.Point(13, 107);
            this.swp0.Name = "swp0";
            this.swp0.Size = new System.Drawing.Size(31, 17);
            this.swp0.TabIndex = 0;
            this.swp0.TabStop = true;
            this.swp0.Text = "0";
            this.swp0.UseVisualStyleBackColor = true;
            this.swp0.Click += new System.EventHandler(this.swp0_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.avg20);
            this.groupBox1.Controls.Add(this.avg10);
            this.groupBox1.Controls.Add(this.avg5);
            this.groupBox1.Controls.Add(this.avg2);
            this.groupBox1.Controls.Add(this.avg1);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(70, 145);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Averages";
            // 
            // avg20
            // 
            this.avg20.AutoSize = true;
            this.avg20.Location = new System.Drawing.Point(13, 15);
            this.avg20.Name = "avg20";
            this.avg20.Size = new System.Drawing.Size(37, 17);
            this.avg20.TabIndex = 4;
            this.avg20.TabStop = true;
            this.avg20.Text = "20";
            this.avg20.UseVisualStyleBackColor = true;
            this.avg20.Click += new System.EventHandler(this.avg20_Click);
            // 
            // avg10
            // 
            this.avg10.AutoSize = true;
            this.avg10.Location = new System.Drawing.Point(13, 38);
            this.avg10.Name = "avg10";
            this.avg10.Size = new System.Drawing.Size(37, 17);
            this.avg10.TabIndex = 3;
            this.avg10.TabStop = true;
            this.avg10.Text = "10";
            this.avg10.UseVisualStyleBackColor = true;
            this.avg10.Click += new System.EventHandler(this.avg10_Click);
            // 
            // avg5
            // 
            this.avg5.AutoSize = true;
            this.avg5.Location = new System.Drawing.Point(13, 61);
            this.avg5.Name = "avg5";
            this.avg5.Size = new System.Drawing.Size(31, 17);
            this.avg5.TabIndex = 2;
            this.avg5.TabStop = true;
            this.avg5.Text = "4";
            this.avg5.UseVisualStyleBackColor = true;
            this.avg5.Click += new System.EventHandler(this.avg5_Click);
            // 
            // avg2
            // 
            this.avg2.AutoSize = true;
            this.avg2.Location = new System.Drawing.Point(13, 84);
            this.avg2.Name = "avg2";
            this.avg2.Size = new System.Drawing.Size(31, 17);
            this.avg2.TabIndex = 1;
            this.avg2.TabStop = true;
            this.avg2.Text = "2";
            this.avg2.UseVisualStyleBackColor = true;
            this.avg2.Click += new System.EventHandler(this.avg2_Click);
            // 
            // avg1
            // 
            this.avg1.AutoSize = true;
            this.avg1.Location = new System.Drawing.Point(13, 107);
            this.avg1.Name = "avg1";
            this.avg1.Size = new System.Drawing.Size(31, 17);
            this.avg1.TabIndex = 0;
            this.avg1.TabStop = true;
            this.avg1.Text = "1";
            this.avg1.UseVisualStyleBackColor = true;
            this.avg1.Click += new System.EventHandler(this.avg1_Click);
            // 
            // calBearingText
            // 
            this.calBearingText.IntMode = NumTextLibrary.IntText.INT_SIGN.UNSIGNED;
            this.calBearingText.Location = new System.Drawing.Point(280, 38);
            this.calBearingText.MaxValue = 359;
            this.calBearingText.MinValue = 0;
            this.calBearingText.Name = "calBearingText";
            this.calBearingText.Size = new System.Drawing.Size(37, 20);
            this.calBearingText.TabIndex = 28;
            this.calBearingText.Text = "0";
            this.calBearingText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.calBearingText.Value = 0;
            this.calBearingText.Visible = false;
            // 
            // defaultBtn
            // 
            this.defaultBtn.Location = new System.Drawing.Point(97, 176);
            this.defaultBtn.Name = "defaultBtn";
            this.defaultBtn.Size = new System.Drawing.Size(56, 23);
            this.defaultBtn.TabIndex = 29;
            this.defaultBtn.Text = "Defaults";
            this.defaultBtn.UseVisualStyleBackColor = true;
            this.defaultBtn.Click += new System.EventHandler(this.defaultBtn_Click);
            // 
            // resetBtn
            // 
            this.resetBtn.Location = new System.Drawing.Point(97, 205);
            this.resetBtn.Name = "resetBtn";
            this.resetBtn.Size = new System.Drawing.Size(56, 23);
            this.resetBtn.TabIndex = 30;
            this.resetBtn.Text = "Reset";
            this.resetBtn.UseVisualStyleBackColor = true;
            this.resetBtn.Click += new System.EventHandler(this.resetBtn_Click);
            // 
            // dfVolumeKnob
            // 
            this.dfVolumeKnob.Indicator = ZenmeLia.KnobBase.IndicatorType.KnobArc;
            this.dfVolumeKnob.Location = new System.Drawing.Point(15, 179);
            this.dfVolumeKnob.MaxValue = 63;
            this.dfVolumeKnob.MaxValueAngle = 300;
            this.dfVolumeKnob.MinValue = 0;
            this.dfVolumeKnob.MinValueAngle = 240;
            this.dfVolumeKnob.Name = "dfVolumeKnob";
            this.dfVolumeKnob.Size = new System.Drawing.Size(37, 38);
            this.dfVolumeKnob.TabIndex = 31;
            this.dfVolumeKnob.Text = "DF Volume";
            this.dfVolumeKnob.ToolTipText = null;
            this.dfVolumeKnob.Value = 0;
            this.dfVolumeKnob.ValueDoneChanging += new System.EventHandler(this.dfVolumeKnob_ValueDoneChanging);
            // 
            // dfVolumeLabel
            // 
            this.dfVolumeLabel.AutoSize = true;
            this.dfVolumeLabel.Location = new System.Drawing.Point(8, 220);
            this.dfVolumeLabel.Name = "dfVolumeLabel";
            this.dfVolumeLabel.Size = new System.Drawing.Size(59, 13);
            this.dfVolumeLabel.TabIndex = 32;
            this.dfVolumeLabel.Text = "DF Volume";
            // 
            // DFTabPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dfVolumeLabel);
            this.Controls.Add(this.dfVolumeKnob);
            this.Controls.Add(this.resetBtn);
            this.Controls.Add(this.defaultBtn);
            this.Controls.Add(this.calBearingText);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.calSig0);
            this.Controls.Add(this.calSig9);
            this.Controls.Add(this.calBrgBtn);
            this.Controls.Add(this.DFAddressLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.selfTestBox);
            this.Controls.Add(this.attenBox);
            this.Controls.Add(this.dimDispBox);
            this.Controls.Add(this.SwpRate);
            this.Controls.Add(this.groupBox1);
            this.Name = "DFTabPage";
            this.Size = new System.Drawing.Size(189, 240);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.SwpRate.ResumeLayout(false);
            this.SwpRate.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public DFTabPage(LocalSite aSite)
        {
            site = aSite;
            InitializeComponent();

            // A positive address is shown in hex with an " H" suffix, so 26 becomes "1A H". Zero
            // or a negative value hides both the value and its caption.
            if (site.df.dfAddress > 0)
            {
                DFAddressLabel.Text = site.df.dfAddress.ToString("X") + " H";
            }
            else
            {
                DFAddressLabel.Hide();
                label1.Hide();
            }
            // The MPT branch relies on the site being an MPTSite, because the cast below throws
            // InvalidCastException otherwise.
            if (site.df.dfType == DirectionFinder.DFTYPE.MPT)
            {
                // The site does not have a built in DF.  It relies 
                // on the External DF module
                dimDispBox.Hide();
                selfTestBox.Hide();

                // Only the captions change here. The click handlers still send SWP300 through
                // SWP2400, so picking "250" sends SWP300.
                swp300.Text = "250";
                swp600.Text = "500";
                swp1200.Text = "1000";
                swp2400.Text = "2000";

                dfVolumeKnob.Show();
                dfVolumeLabel.Show();
                // The knob runs opposite to the stored volume: DfVolume 0 shows as 63, and
                // DfVolume 63 shows as 0. Only DfVolume values from 0 to 63 land inside the knob's
                // 0..63 range.
                dfVolumeKnob.Value = 63 - ((MPTSite)site).DfVolume;
                // These hides run even when the address check above showed the labels, so an MPT
                // DF never displays its address.
                label1.Hide();
                DFAddressLabel.Hide();
             }
            else
            {
                // Assume it's the built in DF
                dimDispBox.Show();
                // Both checkboxes are shown again here. Their Click handlers therefore only fire
                // for a built-in DF.
                selfTestBox.Show();

                // The captions are reset to the rates the handlers actually send, which undoes any
                // earlier MPT relabelling.
                swp300.Text = "300";
                swp600.Text = "600";
                swp1200.Text = "1200";
                swp2400.Text = "2400";

                // With the knob hidden, its handler and its MPTSite cast cannot be reached by the
                // user on a non-MPT site.
                dfVolumeKnob.Hide();
                dfVolumeLabel.Hide();
            }
        
        }

        /// <summary>
        /// Only the radio button matching the stored value is checked; a value with no matching
        /// case leaves the previous selection in place. The handlers are wired to Click, so setting
        /// Checked from code does not send the value back to the site.
        /// </summary>
        public void UpdateDFPanelSettings(object sender, EventArgs e)
        {
            switch (site.df.dfSettings.averages)
            {
                case (DirectionFinder.Averages.AVG1):
                    avg1.Checked = true;
                    break;
                case (DirectionFinder.Averages.AVG2):
                    avg2.Checked = true;
                    break;
                // AVG5 selects the button whose caption reads "4".
                case (DirectionFinder.Averages.AVG5):
                    avg5.Checked = true;
                    break;
                case (DirectionFinder.Averages.AVG10):
                    avg10.Checked = true;
                    break;
                case (DirectionFinder.Averages.AVG20):
                    avg20.Checked = true;
                    break;
            }

            switch (site.df.dfSettings.sweepRate)
            {
                case (DirectionFinder.SweepRate.SWP0):
                    swp0.Checked = true;
                    break;
                case (DirectionFinder.SweepRate.SWP300):
                    swp300.Checked = true;
                    break;
                case (DirectionFinder.SweepRate.SWP600):
                    swp600.Checked = true;
                    break;
                case (DirectionFinder.SweepRate.SWP1200):
                    swp1200.Checked = true;
                    break;
                case (DirectionFinder.SweepRate.SWP2400):
                    swp2400.Checked = true;
                    break;
            }

            attenBox.Checked = site.df.dfSettings.attenuatorOn;
            dimDispBox.Checked = site.df.dfSettings.dimDisplay;
            // The stored bearing goes in as text. The designer limits the field to 0..359, but the
            // value is not checked here.
            calBearingText.Text = site.df.dfSettings.calBearingValue.ToString();
        }

        /// <summary>
        /// This refreshes the mode and self-test settings separately from the panel refresh above.
        /// A caller therefore needs both methods to sync every control.
        /// </summary>
        public void UpdateDFParameterSettings(object sender, EventArgs e)
        {
            switch (site.df.dfSettings.mode)
            {
                case (DirectionFinder.Mode.CONT):
                    modeContBtn.Checked = true;
                    break;
                case (DirectionFinder.Mode.PULSE):
                    modePulseBtn.Checked = true;
                    break;
                case (DirectionFinder.Mode.SYNC):
                    modeSyncBtn.Checked = true;
                    break;
            }
            // The self-test box is still updated when it is hidden for an MPT DF.
            selfTestBox.Checked = site.df.dfSettings.selfTest;

        }


        private void avg1_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderAverages(DirectionFinder.Averages.AVG1);
        }

        private void avg2_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderAverages(DirectionFinder.Averages.AVG2);
        }

        private void avg5_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderAverages(DirectionFinder.Averages.AVG5);
        }

        private void avg10_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderAverages(DirectionFinder.Averages.AVG10);
        }

        private void avg20_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderAverages(DirectionFinder.Averages.AVG20);

        }

        private void swp0_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP0);
        }

        private void swp300_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP300);
        }

        private void swp600_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP600);
        }

        private void swp1200_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP1200);
        }

        private void swp2400_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderSweepRate(DirectionFinder.SweepRate.SWP2400);
        }

        /// <summary>
        /// For a CheckBox, Click is raised after Checked has already toggled, so the new state is
        /// sent. The same holds for the two handlers below.
        /// </summary>
        private void attenBox_Click(object sender, EventArgs e)
        {
            site.SetDFAttenuator(attenBox.Checked);
        }


        private void dimDispBox_Click(object sender, EventArgs e)
        {
            site.SetDFDimmed(dimDispBox.Checked);
        }

        private void selfTestBox_Clidk(object sender, EventArgs e)
        {
            site.SetDFSelfTest(selfTestBox.Checked);
        }

        private void modeContBtn_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderMode(DirectionFinder.Mode.CONT);
        }

        private void modePulseBtn_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderMode(DirectionFinder.Mode.PULSE);
        }

        private void modeSyncBtn_Click(object sender, EventArgs e)
        {
            site.SetDirectionFinderMode(DirectionFinder.Mode.SYNC);
        }

        private void calBrgBtn_Click(object sender, EventArgs e)
        {
            // If the text is not a whole number, Convert.ToInt32 throws here. Range checking is
            // left to the IntText control.
            site.SetDFCalBearing(System.Convert.ToInt32(calBearingText.Text));
        }

        private void calSig9_Click(object sender, EventArgs e)
        {
            site.SetDFS9();
        }

        private void calSig0_Click(object sender, EventArgs e)
        {
            site.SetDFS0();
        }

        private void defaultBtn_Click(object sender, EventArgs e)
        {
            // Nothing is sent unless the user answers Yes.
            if (MessageBox.Show("Setting the DF defaults will overwrite the Calibration constants.\n"
                                + "You may need to recalibrate.  Proceed?", "DF Warning", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                site.SetDFToDefault();
            }
        }

        private void resetBtn_Click(object sender, EventArgs e)
        {
            site.ResetDFProcessor();
        }

        private void dfVolumeKnob_ValueDoneChanging(object sender, EventArgs e)
        {
            ((MPTSite)site).DfVolume = -dfVolumeKnob.Value + 63;
        }
    }
}
