namespace Galtebex.ControlPoint
{
    partial class SiteDialogPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.siteComboBox = new System.Windows.Forms.ComboBox();
            this.rxComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.latDir = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.lonDir = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.comPortBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.siteColorBox = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.lineWidthBox = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.sizeComboBox = new System.Windows.Forms.ComboBox();
            this.dfAddressBox = new System.Windows.Forms.ComboBox();
            this.rxAddressBox = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.enabledCheckBox = new System.Windows.Forms.CheckBox();
            this.IPAddressText = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.phoneText = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.modemSetup = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.localChkBox = new System.Windows.Forms.CheckBox();
            this.longMinFloat = new Galtebex.NumTextLibrary.FloatText();
            this.latMinFloat = new Galtebex.NumTextLibrary.FloatText();
            this.IPPort = new Galtebex.NumTextLibrary.IntText();
            this.longSecText = new Galtebex.NumTextLibrary.FloatText();
            this.longMinText = new Galtebex.NumTextLibrary.IntText();
            this.longDegText = new Galtebex.NumTextLibrary.IntText();
            this.latSecText = new Galtebex.NumTextLibrary.FloatText();
            this.latMinText = new Galtebex.NumTextLibrary.IntText();
            this.latDegText = new Galtebex.NumTextLibrary.IntText();
            this.slaveIDLabel = new System.Windows.Forms.Label();
            this.slaveIDBox = new System.Windows.Forms.ComboBox();
            this.MGRSTextBox = new System.Windows.Forms.TextBox();
            this.MGRSLabel = new System.Windows.Forms.Label();
            this.urlTextBox = new System.Windows.Forms.TextBox();
            this.ipRadioButton = new System.Windows.Forms.RadioButton();
            this.urlRadioButton = new System.Windows.Forms.RadioButton();
            this.monitorAudioCheckbox = new System.Windows.Forms.CheckBox();
            this.dfComboBox = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // siteComboBox
            // 
            this.siteComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.siteComboBox.FormattingEnabled = true;
            this.siteComboBox.Items.AddRange(new object[] {
            "Polled",
            "Direct Serial",
            "Modem",
            "TCP/IP",
            "UDP/IP"});
            this.siteComboBox.Location = new System.Drawing.Point(7, 183);
            this.siteComboBox.Name = "siteComboBox";
            this.siteComboBox.Size = new System.Drawing.Size(91, 21);
            this.siteComboBox.TabIndex = 17;
            // 
            // rxComboBox
            // 
            this.rxComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rxComboBox.FormattingEnabled = true;
            this.rxComboBox.Items.AddRange(new object[] {
            "AOR 5000",
            "AOR 8600",
            "ICOM 8500",
            "PCR1500",
            "AOR SR2200",
            "Other"});
            this.rxComboBox.Location = new System.Drawing.Point(100, 183);
            this.rxComboBox.Name = "rxComboBox";
            this.rxComboBox.Size = new System.Drawing.Size(81, 21);
            this.rxComboBox.TabIndex = 18;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Latitude";
            // 
            // latDir
            // 
            this.latDir.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.latDir.FormattingEnabled = true;
            this.latDir.Items.AddRange(new object[] {
            "N",
            "S"});
            this.latDir.Location = new System.Drawing.Point(8, 21);
            this.latDir.Name = "latDir";
            this.latDir.Size = new System.Drawing.Size(35, 21);
            this.latDir.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(69, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(9, 6);
            this.label2.TabIndex = 9;
            this.label2.Text = "°";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(98, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(9, 6);
            this.label3.TabIndex = 10;
            this.label3.Text = "\'";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(149, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(12, 6);
            this.label4.TabIndex = 11;
            this.label4.Text = "\"";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(149, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(12, 6);
            this.label5.TabIndex = 19;
            this.label5.Text = "\"";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(99, 55);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(9, 6);
            this.label6.TabIndex = 18;
            this.label6.Text = "\'";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(69, 54);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(9, 6);
            this.label7.TabIndex = 17;
            this.label7.Text = "°";
            // 
            // lonDir
            // 
            this.lonDir.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lonDir.FormattingEnabled = true;
            this.lonDir.Items.AddRange(new object[] {
            "E",
            "W"});
            this.lonDir.Location = new System.Drawing.Point(8, 60);
            this.lonDir.Name = "lonDir";
            this.lonDir.Size = new System.Drawing.Size(35, 21);
            this.lonDir.TabIndex = 5;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(5, 43);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 13);
            this.label8.TabIndex = 13;
            this.label8.Text = "Longitude";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(5, 167);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 13);
            this.label9.TabIndex = 20;
            this.label9.Text = "Site Type";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(99, 167);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(50, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "Receiver";
            // 
            // comPortBox
            // 
            this.comPortBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comPortBox.FormattingEnabled = true;
            this.comPortBox.Location = new System.Drawing.Point(10, 225);
            this.comPortBox.Name = "comPortBox";
            this.comPortBox.Size = new System.Drawing.Size(70, 21);
            this.comPortBox.Sorted = true;
            this.comPortBox.TabIndex = 21;
            this.comPortBox.SelectedIndexChanged += new System.EventHandler(this.comPortBox_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 209);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 13);
            this.label11.TabIndex = 23;
            this.label11.Text = "COM Port";
            // 
            // siteColorBox
            // 
            this.siteColorBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.siteColorBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.siteColorBox.FormattingEnabled = true;
            this.siteColorBox.Location = new System.Drawing.Point(8, 141);
            this.siteColorBox.Name = "siteColorBox";
            this.siteColorBox.Size = new System.Drawing.Size(56, 21);
            this.siteColorBox.TabIndex = 14;
            this.siteColorBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.siteColorBox_DrawItem);
            this.siteColorBox.SelectedIndexChanged += new System.EventHandler(this.siteColorBox_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 127);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(31, 13);
            this.label12.TabIndex = 25;
            this.label12.Text = "Color";
            // 
            // lineWidthBox
            // 
            this.lineWidthBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lineWidthBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lineWidthBox.FormattingEnabled = true;
            this.lineWidthBox.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "6",
            "8"});
            this.lineWidthBox.Location = new System.Drawing.Point(70, 141);
            this.lineWidthBox.Name = "lineWidthBox";
            this.lineWidthBox.Size = new System.Drawing.Size(60, 21);
            this.lineWidthBox.TabIndex = 15;
            this.lineWidthBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lineWidthBox_DrawItem);
            this.lineWidthBox.SelectedIndexChanged += new System.EventHandler(this.lineWidthBox_SelectedIndexChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(68, 127);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(58, 13);
            this.label13.TabIndex = 27;
            this.label13.Text = "Line Width";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(136, 127);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(27, 13);
            this.label14.TabIndex = 29;
            this.label14.Text = "Size";
            // 
            // sizeComboBox
            // 
            this.sizeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.sizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sizeComboBox.FormattingEnabled = true;
            this.sizeComboBox.Items.AddRange(new object[] {
            "8",
            "12",
            "16"});
            this.sizeComboBox.Location = new System.Drawing.Point(138, 141);
            this.sizeComboBox.Name = "sizeComboBox";
            this.sizeComboBox.Size = new System.Drawing.Size(60, 21);
            this.sizeComboBox.TabIndex = 6;
            this.sizeComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.sizeComboBox_DrawItem);
            this.sizeComboBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.sizeComboBox_MeasureItem);
            this.sizeComboBox.SelectedIndexChanged += new System.EventHandler(this.sizeComboBox_SelectedIndexChanged);
            // 
            // dfAddressBox
            // 
            this.dfAddressBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.dfAddressBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dfAddressBox.FormattingEnabled = true;
            this.dfAddressBox.Location = new System.Drawing.Point(5, 33);
            this.dfAddressBox.Name = "dfAddressBox";
            this.dfAddressBox.Size = new System.Drawing.Size(65, 21);
            this.dfAddressBox.TabIndex = 9;
            this.dfAddressBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.civAddressBox_DrawItem);
            // 
            // rxAddressBox
            // 
            this.rxAddressBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.rxAddressBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rxAddressBox.FormattingEnabled = true;
            this.rxAddressBox.Location = new System.Drawing.Point(76, 33);
            this.rxAddressBox.Name = "rxAddressBox";
            this.rxAddressBox.Size = new System.Drawing.Size(65, 21);
            this.rxAddressBox.TabIndex = 10;
            this.rxAddressBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.civAddressBox_DrawItem);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.rxAddressBox);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.dfAddressBox);
            this.groupBox1.Location = new System.Drawing.Point(167, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(150, 61);
            this.groupBox1.TabIndex = 32;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "CIV Addresses";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(74, 17);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(22, 13);
            this.label16.TabIndex = 34;
            this.label16.Text = "RX";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(12, 17);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(21, 13);
            this.label15.TabIndex = 33;
            this.label15.Text = "DF";
            // 
            // enabledCheckBox
            // 
            this.enabledCheckBox.AutoSize = true;
            this.enabledCheckBox.Location = new System.Drawing.Point(170, 72);
            this.enabledCheckBox.Name = "enabledCheckBox";
            this.enabledCheckBox.Size = new System.Drawing.Size(65, 17);
            this.enabledCheckBox.TabIndex = 11;
            this.enabledCheckBox.Text = "Enabled";
            this.enabledCheckBox.UseVisualStyleBackColor = true;
            this.enabledCheckBox.CheckedChanged += new System.EventHandler(this.enabledCheckBox_CheckedChanged);
            // 
            // IPAddressText
            // 
            this.IPAddressText.Location = new System.Drawing.Point(66, 226);
            this.IPAddressText.Name = "IPAddressText";
            this.IPAddressText.Size = new System.Drawing.Size(99, 20);
            this.IPAddressText.TabIndex = 22;
            this.IPAddressText.Text = "127.0.0.1";
            this.IPAddressText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.IPAddressText.Validated += new System.EventHandler(this.IPAddressText_Validated);
            this.IPAddressText.Validating += new System.ComponentModel.CancelEventHandler(this.IPAddressText_Validating);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(177, 210);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(39, 13);
            this.label18.TabIndex = 37;
            this.label18.Text = "IP Port";
            // 
            // phoneText
            // 
            this.phoneText.Location = new System.Drawing.Point(100, 226);
            this.phoneText.Name = "phoneText";
            this.phoneText.Size = new System.Drawing.Size(100, 20);
            this.phoneText.TabIndex = 23;
            this.phoneText.Text = "1-555-555-5555";
            this.phoneText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.phoneText.Validated += new System.EventHandler(this.phoneText_Validated);
            this.phoneText.Validating += new System.ComponentModel.CancelEventHandler(this.phoneText_Validating);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(100, 210);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(78, 13);
            this.label19.TabIndex = 39;
            this.label19.Text = "Phone Number";
            // 
            // modemSetup
            // 
            this.modemSetup.Location = new System.Drawing.Point(8, 265);
            this.modemSetup.Name = "modemSetup";
            this.modemSetup.Size = new System.Drawing.Size(254, 20);
            this.modemSetup.TabIndex = 27;
            this.modemSetup.Text = "AT &F &D0 -SMS=1 #VLS=5 $SB2400 &E3 E0  X4 &W";
            this.modemSetup.Validated += new System.EventHandler(this.modemSetup_Validated);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 249);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(103, 13);
            this.label20.TabIndex = 41;
            this.label20.Text = "Modem Setup String";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(121, 17);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(9, 6);
            this.label21.TabIndex = 44;
            this.label21.Text = "\'";
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(121, 57);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(9, 6);
            this.label22.TabIndex = 45;
            this.label22.Text = "\'";
            // 
            // localChkBox
            // 
            this.localChkBox.AutoSize = true;
            this.localChkBox.Location = new System.Drawing.Point(170, 112);
            this.localChkBox.Name = "localChkBox";
            this.localChkBox.Size = new System.Drawing.Size(52, 17);
            this.localChkBox.TabIndex = 12;
            this.localChkBox.Text = "Local";
            this.localChkBox.UseVisualStyleBackColor = true;
            this.localChkBox.Visible = false;
            this.localChkBox.CheckedChanged += new System.EventHandler(this.localChkBox_CheckedChanged);
            // 
            // longMinFloat
            // 
            this.longMinFloat.Format = "###0.0#####";
            this.longMinFloat.Location = new System.Drawing.Point(79, 60);
            this.longMinFloat.MaxValue = 59.99999;
            this.longMinFloat.MinValue = 0;
            this.longMinFloat.Name = "longMinFloat";
            this.longMinFloat.Size = new System.Drawing.Size(42, 20);
            this.longMinFloat.TabIndex = 7;
            this.longMinFloat.Text = "59.999";
            this.longMinFloat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.longMinFloat.Value = 59.999;
            // 
            // latMinFloat
            // 
            this.latMinFloat.Format = "###0.0#####";
            this.latMinFloat.Location = new System.Drawing.Point(79, 21);
            this.latMinFloat.MaxValue = 59.99999;
            this.latMinFloat.MinValue = 0;
            this.latMinFloat.Name = "latMinFloat";
            this.latMinFloat.Size = new System.Drawing.Size(42, 20);
            this.latMinFloat.TabIndex = 3;
            this.latMinFloat.Text = "59.999";
            this.latMinFloat.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.latMinFloat.Value = 59.999;
            // 
            // IPPort
            // 
            this.IPPort.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.INT_SIGNED;
            this.IPPort.Location = new System.Drawing.Point(174, 226);
            this.IPPort.MaxValue = 32767;
            this.IPPort.MinValue = 0;
            this.IPPort.Name = "IPPort";
            this.IPPort.Size = new System.Drawing.Size(48, 20);
            this.IPPort.TabIndex = 24;
            this.IPPort.Text = "2101";
            this.IPPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.IPPort.Value = 2101;
            this.IPPort.Validated += new System.EventHandler(this.IPPort_Validated);
            // 
            // longSecText
            // 
            this.longSecText.Format = "###0.0#####";
            this.longSecText.Location = new System.Drawing.Point(108, 60);
            this.longSecText.MaxLength = 6;
            this.longSecText.MaxValue = 59.99999;
            this.longSecText.MinValue = 0;
            this.longSecText.Name = "longSecText";
            this.longSecText.Size = new System.Drawing.Size(42, 20);
            this.longSecText.TabIndex = 8;
            this.longSecText.Text = "0.0";
            this.longSecText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.longSecText.Value = 0;
            // 
            // longMinText
            // 
            this.longMinText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.INT_SIGNED;
            this.longMinText.Location = new System.Drawing.Point(79, 60);
            this.longMinText.MaxLength = 2;
            this.longMinText.MaxValue = 59;
            this.longMinText.MinValue = 0;
            this.longMinText.Name = "longMinText";
            this.longMinText.Size = new System.Drawing.Size(22, 20);
            this.longMinText.TabIndex = 7;
            this.longMinText.Text = "0";
            this.longMinText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.longMinText.Value = 0;
            // 
            // longDegText
            // 
            this.longDegText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.INT_SIGNED;
            this.longDegText.Location = new System.Drawing.Point(47, 60);
            this.longDegText.MaxLength = 3;
            this.longDegText.MaxValue = 180;
            this.longDegText.MinValue = 0;
            this.longDegText.Name = "longDegText";
            this.longDegText.Size = new System.Drawing.Size(25, 20);
            this.longDegText.TabIndex = 6;
            this.longDegText.Text = "0";
            this.longDegText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.longDegText.Value = 0;
            // 
            // latSecText
            // 
            this.latSecText.Format = "###0.0#####";
            this.latSecText.Location = new System.Drawing.Point(108, 21);
            this.latSecText.MaxLength = 6;
            this.latSecText.MaxValue = 59.99999;
            this.latSecText.MinValue = 0;
            this.latSecText.Name = "latSecText";
            this.latSecText.Size = new System.Drawing.Size(42, 20);
            this.latSecText.TabIndex = 4;
            this.latSecText.Text = "0.0";
            this.latSecText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.latSecText.Value = 0;
            // 
            // latMinText
            // 
            this.latMinText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.INT_SIGNED;
            this.latMinText.Location = new System.Drawing.Point(79, 21);
            this.latMinText.MaxLength = 2;
            this.latMinText.MaxValue = 59;
            this.latMinText.MinValue = 0;
            this.latMinText.Name = "latMinText";
            this.latMinText.Size = new System.Drawing.Size(22, 20);
            this.latMinText.TabIndex = 3;
            this.latMinText.Text = "0";
            this.latMinText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.latMinText.Value = 0;
            // 
            // latDegText
            // 
            this.latDegText.IntMode = Galtebex.NumTextLibrary.IntText.INT_SIGN.INT_SIGNED;
            this.latDegText.Location = new System.Drawing.Point(47, 21);
            this.latDegText.MaxLength = 2;
            this.latDegText.MaxValue = 90;
            this.latDegText.MinValue = 0;
            this.latDegText.Name = "latDegText";
            this.latDegText.Size = new System.Drawing.Size(25, 20);
            this.latDegText.TabIndex = 2;
            this.latDegText.Text = "0";
            this.latDegText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.latDegText.Value = 0;
            // 
            // slaveIDLabel
            // 
            this.slaveIDLabel.AutoSize = true;
            this.slaveIDLabel.Location = new System.Drawing.Point(261, 167);
            this.slaveIDLabel.Name = "slaveIDLabel";
            this.slaveIDLabel.Size = new System.Drawing.Size(48, 13);
            this.slaveIDLabel.TabIndex = 47;
            this.slaveIDLabel.Text = "Slave ID";
            // 
            // slaveIDBox
            // 
            this.slaveIDBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.slaveIDBox.FormattingEnabled = true;
            this.slaveIDBox.Location = new System.Drawing.Point(264, 183);
            this.slaveIDBox.Name = "slaveIDBox";
            this.slaveIDBox.Size = new System.Drawing.Size(48, 21);
            this.slaveIDBox.TabIndex = 19;
            // 
            // MGRSTextBox
            // 
            this.MGRSTextBox.Location = new System.Drawing.Point(6, 96);
            this.MGRSTextBox.Name = "MGRSTextBox";
            this.MGRSTextBox.Size = new System.Drawing.Size(139, 20);
            this.MGRSTextBox.TabIndex = 13;
            // 
            // MGRSLabel
            // 
            this.MGRSLabel.AutoSize = true;
            this.MGRSLabel.Location = new System.Drawing.Point(7, 82);
            this.MGRSLabel.Name = "MGRSLabel";
            this.MGRSLabel.Size = new System.Drawing.Size(39, 13);
            this.MGRSLabel.TabIndex = 50;
            this.MGRSLabel.Text = "MGRS";
            // 
            // urlTextBox
            // 
            this.urlTextBox.Location = new System.Drawing.Point(55, 252);
            this.urlTextBox.Name = "urlTextBox";
            this.urlTextBox.Size = new System.Drawing.Size(210, 20);
            this.urlTextBox.TabIndex = 26;
            this.urlTextBox.Validated += new System.EventHandler(this.urlTextBox_Validated);
            // 
            // ipRadioButton
            // 
            this.ipRadioButton.AutoSize = true;
            this.ipRadioButton.Location = new System.Drawing.Point(3, 227);
            this.ipRadioButton.Name = "ipRadioButton";
            this.ipRadioButton.Size = new System.Drawing.Size(60, 17);
            this.ipRadioButton.TabIndex = 20;
            this.ipRadioButton.TabStop = true;
            this.ipRadioButton.Text = "IP Addr";
            this.ipRadioButton.UseVisualStyleBackColor = true;
            this.ipRadioButton.CheckedChanged += new System.EventHandler(this.ipRadioButton_CheckedChanged);
            // 
            // urlRadioButton
            // 
            this.urlRadioButton.AutoSize = true;
            this.urlRadioButton.Location = new System.Drawing.Point(2, 254);
            this.urlRadioButton.Name = "urlRadioButton";
            this.urlRadioButton.Size = new System.Drawing.Size(47, 17);
            this.urlRadioButton.TabIndex = 25;
            this.urlRadioButton.TabStop = true;
            this.urlRadioButton.Text = "URL";
            this.urlRadioButton.UseVisualStyleBackColor = true;
            this.urlRadioButton.CheckedChanged += new System.EventHandler(this.urlRadioButton_CheckedChanged);
            // 
            // monitorAudioCheckbox
            // 
            this.monitorAudioCheckbox.AutoSize = true;
            this.monitorAudioCheckbox.Location = new System.Drawing.Point(170, 92);
            this.monitorAudioCheckbox.Name = "monitorAudioCheckbox";
            this.monitorAudioCheckbox.Size = new System.Drawing.Size(91, 17);
            this.monitorAudioCheckbox.TabIndex = 51;
            this.monitorAudioCheckbox.Text = "Monitor Audio";
            this.monitorAudioCheckbox.UseVisualStyleBackColor = true;
            this.monitorAudioCheckbox.CheckedChanged += new System.EventHandler(this.monitorAudioCheckbox_CheckedChanged);
            // 
            // dfComboBox
            // 
            this.dfComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dfComboBox.FormattingEnabled = true;
            this.dfComboBox.Items.AddRange(new object[] {
            "DDF6001",
            "MPT"});
            this.dfComboBox.Location = new System.Drawing.Point(182, 183);
            this.dfComboBox.Name = "dfComboBox";
            this.dfComboBox.Size = new System.Drawing.Size(81, 21);
            this.dfComboBox.TabIndex = 52;
            this.dfComboBox.SelectedIndexChanged += new System.EventHandler(this.dfComboBox_SelectedIndexChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(186, 167);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(21, 13);
            this.label17.TabIndex = 53;
            this.label17.Text = "DF";
            // 
            // SiteDialogPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label17);
            this.Controls.Add(this.dfComboBox);
            this.Controls.Add(this.monitorAudioCheckbox);
            this.Controls.Add(this.urlRadioButton);
            this.Controls.Add(this.ipRadioButton);
            this.Controls.Add(this.urlTextBox);
            this.Controls.Add(this.MGRSLabel);
            this.Controls.Add(this.MGRSTextBox);
            this.Controls.Add(this.slaveIDBox);
            this.Controls.Add(this.slaveIDLabel);
            this.Controls.Add(this.localChkBox);
            this.Controls.Add(this.label22);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.longMinFloat);
            this.Controls.Add(this.latMinFloat);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.modemSetup);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.phoneText);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.IPPort);
            this.Controls.Add(this.IPAddressText);
            this.Controls.Add(this.enabledCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.sizeComboBox);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.lineWidthBox);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.siteColorBox);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.comPortBox);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.longSecText);
            this.Controls.Add(this.longMinText);
            this.Controls.Add(this.lonDir);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.longDegText);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.latSecText);
            this.Controls.Add(this.latMinText);
            this.Controls.Add(this.latDir);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.latDegText);
            this.Controls.Add(this.rxComboBox);
            this.Controls.Add(this.siteComboBox);
            this.Name = "SiteDialogPage";
            this.Size = new System.Drawing.Size(320, 305);
            this.Load += new System.EventHandler(this.SiteDialogPage_Load);
            this.VisibleChanged += new System.EventHandler(this.SiteDialogPage_VisibleChanged);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox siteComboBox;
        private System.Windows.Forms.ComboBox rxComboBox;
        private Galtebex.NumTextLibrary.IntText latDegText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox latDir;
        private Galtebex.NumTextLibrary.IntText latMinText;
        private Galtebex.NumTextLibrary.FloatText latSecText;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private Galtebex.NumTextLibrary.FloatText longSecText;
        private Galtebex.NumTextLibrary.IntText longMinText;
        private System.Windows.Forms.ComboBox lonDir;
        private System.Windows.Forms.Label label8;
        private Galtebex.NumTextLibrary.IntText longDegText;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox comPortBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox siteColorBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox lineWidthBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox sizeComboBox;
        private System.Windows.Forms.ComboBox dfAddressBox;
        private System.Windows.Forms.ComboBox rxAddressBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox enabledCheckBox;
        private System.Windows.Forms.TextBox IPAddressText;
        private Galtebex.NumTextLibrary.IntText IPPort;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox phoneText;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox modemSetup;
        private System.Windows.Forms.Label label20;
        private Galtebex.NumTextLibrary.FloatText latMinFloat;
        private Galtebex.NumTextLibrary.FloatText longMinFloat;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.CheckBox localChkBox;
        private System.Windows.Forms.Label slaveIDLabel;
        private System.Windows.Forms.ComboBox slaveIDBox;
        private System.Windows.Forms.TextBox MGRSTextBox;
        private System.Windows.Forms.Label MGRSLabel;
        private System.Windows.Forms.TextBox urlTextBox;
        private System.Windows.Forms.RadioButton ipRadioButton;
        private System.Windows.Forms.RadioButton urlRadioButton;
        private System.Windows.Forms.CheckBox monitorAudioCheckbox;
        private System.Windows.Forms.ComboBox dfComboBox;
        private System.Windows.Forms.Label label17;
    }
}
