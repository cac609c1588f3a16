/*
 * Four IndicatorLED controls sit in a 2×2 grid: led1 top left, led3 top right, led2 bottom left
 * and led4 bottom right. Each LED's name is kept as its ToolTip text. Each LED's on/off state is
 * passed straight to its On property. The constructor gives them the default names LED1 to LED4.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Galtebex.ZenmeLia
{
	/// <summary>
	/// Control that shows four indicator LEDs, each with a tooltip name.
	/// </summary>
	public class ReceivedDataIndicator : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip toolTip1;
		private IndicatorLED led1;
		private IndicatorLED led2;
		private IndicatorLED led3;
		private IndicatorLED led4;

		public ReceivedDataIndicator()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            LED1Name = "LED1";
            LED2Name = "LED2";
            LED3Name = "LED3";
            LED4Name = "LED4";
		}

        /// <summary>
        /// The name is held only in toolTip1, so the getter reads back what the tooltip holds.
        /// Setting a name also makes the LED visible.
        /// </summary>
        public string LED1Name
        {
            get { return toolTip1.GetToolTip(led1); }
            set { toolTip1.SetToolTip(led1, value); led1.Visible = true; }
        }

        public string LED2Name
        {
            get { return toolTip1.GetToolTip(led2); }
            set { toolTip1.SetToolTip(led2, value); led2.Visible = true; }
        }

        public string LED3Name
        {
            get { return toolTip1.GetToolTip(led3); }
            set { toolTip1.SetToolTip(led3, value); led3.Visible = true; }
        }

        public string LED4Name
        {
            get { return toolTip1.GetToolTip(led4); }
            set { toolTip1.SetToolTip(led4, value); led4.Visible = true; }
        }

		/// <summary>
		/// Reads and writes IndicatorLED.On directly; the Toggle methods below flip the same
		/// property.
		/// </summary>
		public bool LED1State
		{
			get { return led1.On; }
			set { led1.On = value; }
		}

		public bool LED2State
		{
			get { return led2.On; }
			set { led2.On = value; }
		}

		public bool LED3State
		{
			get { return led3.On; }
			set { led3.On = value; }
		}

		public bool LED4State
		{
			get { return led4.On; }
			set { led4.On = value; }
		}

		public void ToggleLED1() { led1.On = !led1.On; }
		public void ToggleLED2() { led2.On = !led2.On; }
		public void ToggleLED3() { led3.On = !led3.On; }
		public void ToggleLED4() { led4.On = !led4.On; }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceivedDataIndicator));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.led4 = new Galtebex.ZenmeLia.IndicatorLED();
			this.led3 = new Galtebex.ZenmeLia.IndicatorLED();
			this.led2 = new Galtebex.ZenmeLia.IndicatorLED();
			this.led1 = new Galtebex.ZenmeLia.IndicatorLED();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
			this.imageList1.Images.SetKeyName(0, "ledOff1.bmp");
			this.imageList1.Images.SetKeyName(1, "ledOn.bmp");
			// 
			// led4
			// 
			this.led4.Location = new System.Drawing.Point(10, 10);
			this.led4.Name = "led4";
			this.led4.OffColor = System.Drawing.Color.Brown;
			this.led4.On = false;
			this.led4.OnColor = System.Drawing.Color.Red;
			this.led4.Size = new System.Drawing.Size(11, 11);
			this.led4.TabIndex = 3;
			// 
			// led3
			// 
			this.led3.Location = new System.Drawing.Point(10, 0);
			this.led3.Name = "led3";
			this.led3.OffColor = System.Drawing.Color.Brown;
			this.led3.On = false;
			this.led3.OnColor = System.Drawing.Color.Red;
			this.led3.Size = new System.Drawing.Size(11, 11);
			this.led3.TabIndex = 2;
			// 
			// led2
			// 
			this.led2.Location = new System.Drawing.Point(0, 10);
			this.led2.Name = "led2";
			this.led2.OffColor = System.Drawing.Color.Brown;
			this.led2.On = false;
			this.led2.OnColor = System.Drawing.Color.Red;
			this.led2.Size = new System.Drawing.Size(11, 11);
			this.led2.TabIndex = 1;
			// 
			// led1
			// 
			this.led1.Location = new System.Drawing.Point(0, 0);
			this.led1.Name = "led1";
			this.led1.OffColor = System.Drawing.Color.Brown;
			this.led1.On = false;
			this.led1.OnColor = System.Drawing.Color.Red;
			this.led1.Size = new System.Drawing.Size(11, 11);
			this.led1.TabIndex = 0;
			// 
			// ReceivedDataIndicator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.led4,
																		  this.led3,
																		  this.led2,
																		  this.led1});
			this.Name = "ReceivedDataIndicator";
			this.Size = new System.Drawing.Size(23, 22);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
