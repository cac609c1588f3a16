/*
 * Provides two vertical sliders, volume and squelch, each ranging from 0 to 255 and each with a
 * label showing its value. Dragging a slider only updates its label, highlighted in magenta.
 * Releasing the mouse restores the label colour and raises VolumeChanged or SquelchChanged with
 * the value and the site. A scroll with no button held raises the event at once. Setting Volume or
 * Squelch in code also raises the event.
 */
namespace Galtebex.ControlPoint
{
    using Galtebex.ControlPointLibrary;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class RXTabPageControl : UserControl
    {
        private IContainer components;
        /// <summary>
        /// Backing delegate for SquelchChanged; it stays null until a handler is added, so every
        /// raise checks for null first.
        /// </summary>
        private RXAdjustEventHandler squelchChanged;
        private RXAdjustEventHandler volumeChanged;
        private Label label3;
        private Label label4;
        private LocalSite site;
        private Label squelchText;
        private TrackBar squelchTrackBar;
        private Label volumeText;
        private TrackBar volTrackBar;

        public event RXAdjustEventHandler SquelchChanged
        {
            add
            {
                // Combining with a null delegate yields just the new handler.
                this.squelchChanged = (RXAdjustEventHandler)Delegate.Combine(this.squelchChanged, value);
            }
            remove
            {
                this.squelchChanged = (RXAdjustEventHandler)Delegate.Remove(this.squelchChanged, value);
            }
        }

        public event RXAdjustEventHandler VolumeChanged
        {
            add
            {
                this.volumeChanged = (RXAdjustEventHandler)Delegate.Combine(this.volumeChanged, value);
            }
            remove
            {
                this.volumeChanged = (RXAdjustEventHandler)Delegate.Remove(this.volumeChanged, value);
            }
        }

        /// <summary>
        /// The site is passed along unchanged in every event this control raises.
        /// </summary>
        public RXTabPageControl(LocalSite s)
        {
            this.InitializeComponent();
            this.site = s;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.squelchText = new Label();
            this.squelchTrackBar = new TrackBar();
            this.volumeText = new Label();
            this.volTrackBar = new TrackBar();
            this.label3 = new Label();
            this.label4 = new Label();
            this.squelchTrackBar.BeginInit();
            this.volTrackBar.BeginInit();
            base.SuspendLayout();
            this.squelchText.AutoSize = true;
            this.squelchText.Location = new System.Drawing.Point(0x2f, 0x85);
            this.squelchText.Name = "squelchText";
            this.squelchText.Size = new System.Drawing.Size(0x13, 13);
            this.squelchText.TabIndex = 14;
            this.squelchText.Text = "20";
            this.squelchText.TextAlign = ContentAlignment.MiddleRight;
            this.squelchTrackBar.Location = new System.Drawing.Point(0x2b, 20);
            this.squelchTrackBar.Maximum = 0xff;
            this.squelchTrackBar.Name = "squelchTrackBar";
            this.squelchTrackBar.Orientation = Orientation.Vertical;
            this.squelchTrackBar.Size = new System.Drawing.Size(0x2a, 0x71);
            this.squelchTrackBar.TabIndex = 13;
            this.squelchTrackBar.TickFrequency = 10;
            this.squelchTrackBar.TickStyle = TickStyle.None;
            this.squelchTrackBar.Value = 20;
            this.squelchTrackBar.Scroll += new EventHandler(this.squelchTrackBar_Scroll);
            this.squelchTrackBar.MouseUp += new MouseEventHandler(this.squelchTrackBar_MouseUp);
            this.volumeText.AutoSize = true;
            this.volumeText.Location = new System.Drawing.Point(0x12, 0x85);
            this.volumeText.Name = "volumeText";
            this.volumeText.Size = new System.Drawing.Size(0x13, 13);
            this.volumeText.TabIndex = 12;
            this.volumeText.Text = "40";
            this.volumeText.TextAlign = ContentAlignment.MiddleRight;
            this.volTrackBar.Location = new System.Drawing.Point(13, 0x13);
            this.volTrackBar.Maximum = 0xff;
            this.volTrackBar.Name = "volTrackBar";
            this.volTrackBar.Orientation = Orientation.Vertical;
            this.volTrackBar.Size = new System.Drawing.Size(0x2a, 0x73);
            this.volTrackBar.TabIndex = 11;
            this.volTrackBar.TickFrequency = 10;
            this.volTrackBar.TickStyle = TickStyle.None;
            this.volTrackBar.Value = 40;
            this.volTrackBar.Scroll += new EventHandler(this.volumeTrackBar_Scroll);
            this.volTrackBar.MouseUp += new MouseEventHandler(this.volTrackBar_MouseUp);
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x1c, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "VOL";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(40, 7);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0x1c, 13);
            this.label4.TabIndex = 0x10;
            this.label4.Text = "SQL";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.squelchText);
            base.Controls.Add(this.squelchTrackBar);
            base.Controls.Add(this.volumeText);
            base.Controls.Add(this.volTrackBar);
            base.Name = "RXTabPageControl";
            base.Size = new System.Drawing.Size(0x52, 150);
            this.squelchTrackBar.EndInit();
            this.volTrackBar.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Also called from the Scroll handler with a null MouseEventArgs, so e must not be used
        /// here. For example, dragging from 20 to 50 raises nothing until release, then one event
        /// carrying 50.
        /// </summary>
        private void squelchTrackBar_MouseUp(object sender, MouseEventArgs e)
        {
            this.squelchText.BackColor = SystemColors.Control;
            if (this.squelchChanged != null)
            {
                this.squelchChanged(this, new RXAdjustEventArgs(this.squelchTrackBar.Value, this.site));
            }
        }

        private void squelchTrackBar_Scroll(object sender, EventArgs e)
        {
            this.squelchText.Text = this.squelchTrackBar.Value.ToString();
            this.squelchText.BackColor = Color.Magenta;
            // With no button held, the change did not come from a drag, so no MouseUp will follow
            // and the value is sent now.
            if (Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
            {
                this.squelchTrackBar_MouseUp(sender, null);
            }
        }

        private void volTrackBar_MouseUp(object sender, MouseEventArgs e)
        {
            this.volumeText.BackColor = SystemColors.Control;
            if (this.volumeChanged != null)
            {
                this.volumeChanged(this, new RXAdjustEventArgs(this.volTrackBar.Value, this.site));
            }
        }

        private void volumeTrackBar_Scroll(object sender, EventArgs e)
        {
            this.volumeText.Text = this.volTrackBar.Value.ToString();
            this.volumeText.BackColor = Color.Magenta;
            // Same rule as for squelch: a change without a held button is sent immediately.
            if (Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
            {
                this.volTrackBar_MouseUp(sender, null);
            }
        }

        /// <summary>
        /// The setter raises SquelchChanged even if the value did not change; TrackBar rejects
        /// values outside 0 to 255.
        /// </summary>
        public int Squelch
        {
            get
            {
                return this.squelchTrackBar.Value;
            }
            set
            {
                this.squelchTrackBar.Value = value;
                this.squelchText.Text = value.ToString();
                if (this.squelchChanged != null)
                {
                    this.squelchChanged(this, new RXAdjustEventArgs(this.squelchTrackBar.Value, this.site));
                }
            }
        }

        /// <summary>
        /// Same behaviour as Squelch, for the volume slider.
        /// </summary>
        public int Volume
        {
            get
            {
                return this.volTrackBar.Value;
            }
            set
            {
                this.volTrackBar.Value = value;
                this.volumeText.Text = value.ToString();
                if (this.volumeChanged != null)
                {
                    this.volumeChanged(this, new RXAdjustEventArgs(this.volTrackBar.Value, this.site));
                }
            }
        }

        /// <summary>
        /// Visible reports false whenever the control itself is not shown, so the getter can be
        /// false even after setting true.
        /// </summary>
        public bool VolumeEnabled
        {
            get
            {
                return this.volTrackBar.Visible;
            }
            set
            {
                if (value)
                {
                    this.volTrackBar.Show();
                    this.volumeText.Show();
                    this.label3.Show();
                }
                else
                {
                    this.volTrackBar.Hide();
                    this.volumeText.Hide();
                    this.label3.Hide();
                }
            }
        }

        /// <summary>
        /// The handler receives the new slider value and the site in RXAdjustEventArgs.
        /// </summary>
        public delegate void RXAdjustEventHandler(object sender, RXAdjustEventArgs r);
    }
}
