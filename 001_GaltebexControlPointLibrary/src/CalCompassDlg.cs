/*
 * Shows an always-on-top dialog that steps a user through compass calibration and then reports the
 * result. The caller sets Heading for each step and handles Continue to move on, while Cancel
 * raises Abort and closes the form. Once the caller has set MagneticEnvironment and NoiseScore, it
 * calls CalibrationComplete. That call swaps the step controls for an Ok button and turns both
 * numbers into advice text.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Summary description for CalCompassDlg.
    /// </summary>
    public class CalCompassDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label rotateLabel;
        private System.Windows.Forms.Label headingLabel;
        private System.Windows.Forms.Label rotateLabel2;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button cancelButton; 
 
        private System.Windows.Forms.Label noiseScoreLabel;
        private System.Windows.Forms.Label noiseScore;
        private System.Windows.Forms.Label magneticEnvironment;
        private System.Windows.Forms.Label magneticEnvironmentLabel;
        private System.Windows.Forms.TextBox adviceTextBox;
        private System.Windows.Forms.Button OkBtn;

        /// <summary>
        /// Raised on each Continue press. The form stays open, so the caller must supply the next
        /// heading or finish the calibration.
        /// </summary>
        public event System.EventHandler Continue;
        /// <summary>
        /// Raised only by the Cancel button, just before the form closes.
        /// </summary>
        public event System.EventHandler Abort;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CalCompassDlg()
        {
            InitializeComponent();
        }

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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rotateLabel = new System.Windows.Forms.Label();
            this.headingLabel = new System.Windows.Forms.Label();
            this.rotateLabel2 = new System.Windows.Forms.Label();
            this.continueButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.noiseScoreLabel = new System.Windows.Forms.Label();
            this.noiseScore = new System.Windows.Forms.Label();
            this.magneticEnvironment = new System.Windows.Forms.Label();
            this.magneticEnvironmentLabel = new System.Windows.Forms.Label();
            this.adviceTextBox = new System.Windows.Forms.TextBox();
            this.OkBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rotateLabel
            // 
            this.rotateLabel.AutoSize = true;
            this.rotateLabel.Location = new System.Drawing.Point(7, 15);
            this.rotateLabel.Name = "rotateLabel";
            this.rotateLabel.Size = new System.Drawing.Size(99, 13);
            this.rotateLabel.TabIndex = 0;
            this.rotateLabel.Text = "Rotate compass to ";
            // 
            // headingLabel
            // 
            this.headingLabel.AutoSize = true;
            this.headingLabel.Location = new System.Drawing.Point(104, 15);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new System.Drawing.Size(34, 13);
            this.headingLabel.TabIndex = 1;
            this.headingLabel.Text = "000.0";
            // 
            // rotateLabel2
            // 
            this.rotateLabel2.AutoSize = true;
            this.rotateLabel2.Location = new System.Drawing.Point(141, 15);
            this.rotateLabel2.Name = "rotateLabel2";
            this.rotateLabel2.Size = new System.Drawing.Size(175, 13);
            this.rotateLabel2.TabIndex = 2;
            this.rotateLabel2.Text = "degree heading and press Continue";
            // 
            // continueButton
            // 
            this.continueButton.Location = new System.Drawing.Point(69, 124);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(75, 23);
            this.continueButton.TabIndex = 3;
            this.continueButton.Text = "Continue";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(179, 124);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click_1);
            // 
            // noiseScoreLabel
            // 
            this.noiseScoreLabel.AutoSize = true;
            this.noiseScoreLabel.Location = new System.Drawing.Point(117, 39);
            this.noiseScoreLabel.Name = "noiseScoreLabel";
            this.noiseScoreLabel.Size = new System.Drawing.Size(77, 13);
            this.noiseScoreLabel.TabIndex = 5;
            this.noiseScoreLabel.Text = "Noise Score = ";
            this.noiseScoreLabel.Visible = false;
            // 
            // noiseScore
            // 
            this.noiseScore.AutoSize = true;
            this.noiseScore.Location = new System.Drawing.Point(195, 39);
            this.noiseScore.Name = "noiseScore";
            this.noiseScore.Size = new System.Drawing.Size(13, 13);
            this.noiseScore.TabIndex = 6;
            this.noiseScore.Text = "9";
            this.noiseScore.Visible = false;
            // 
            // magneticEnvironment
            // 
            this.magneticEnvironment.AutoSize = true;
            this.magneticEnvironment.Location = new System.Drawing.Point(215, 55);
            this.magneticEnvironment.Name = "magneticEnvironment";
            this.magneticEnvironment.Size = new System.Drawing.Size(13, 13);
            this.magneticEnvironment.TabIndex = 8;
            this.magneticEnvironment.Text = "9";
            this.magneticEnvironment.Visible = false;
            // 
            // magneticEnvironmentLabel
            // 
            this.magneticEnvironmentLabel.AutoSize = true;
            this.magneticEnvironmentLabel.Location = new System.Drawing.Point(92, 55);
            this.magneticEnvironmentLabel.Name = "magneticEnvironmentLabel";
            this.magneticEnvironmentLabel.Size = new System.Drawing.Size(125, 13);
            this.magneticEnvironmentLabel.TabIndex = 7;
            this.magneticEnvironmentLabel.Text = "Magnetic Environment = ";
            this.magneticEnvironmentLabel.Visible = false;
            // 
            // adviceTextBox
            // 
            this.adviceTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.adviceTextBox.Location = new System.Drawing.Point(10, 73);
            this.adviceTextBox.Multiline = true;
            this.adviceTextBox.Name = "adviceTextBox";
            this.adviceTextBox.ReadOnly = true;
            this.adviceTextBox.Size = new System.Drawing.Size(302, 45);
            this.adviceTextBox.TabIndex = 9;
            this.adviceTextBox.TabStop = false;
            this.adviceTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // OkBtn
            // 
            this.OkBtn.Location = new System.Drawing.Point(119, 124);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(75, 23);
            this.OkBtn.TabIndex = 10;
            this.OkBtn.Text = "Ok";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Visible = false;
            this.OkBtn.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // CalCompassDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 159);
            this.ControlBox = false;
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.adviceTextBox);
            this.Controls.Add(this.magneticEnvironment);
            this.Controls.Add(this.magneticEnvironmentLabel);
            this.Controls.Add(this.noiseScore);
            this.Controls.Add(this.noiseScoreLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.rotateLabel2);
            this.Controls.Add(this.headingLabel);
            this.Controls.Add(this.rotateLabel);
            this.Name = "CalCompassDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Calibrate Compass";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CalCompassDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void CalCompassDlg_Load(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Setting this shows only the caption label. The value label stays hidden until
        /// CalibrationComplete.
        /// </summary>
        public string MagneticEnvironment
        {
            set
            {
                magneticEnvironment.Text = value;
                magneticEnvironmentLabel.Show();
            }
        }
        
        /// <summary>
        /// Like MagneticEnvironment, this reveals only the caption until CalibrationComplete.
        /// </summary>
        public string NoiseScore
        {
            set
            {
                noiseScore.Text = value;
                noiseScoreLabel.Show();
            }
        }
        
        public string Heading
        {
            set
            {
                headingLabel.Text = value;
            }
        }
        
        public void CalibrationComplete()
        {
            headingLabel.Hide();
            rotateLabel.Hide();
            rotateLabel2.Hide();
            continueButton.Hide();
            cancelButton.Hide();
            OkBtn.Show();

            noiseScoreLabel.Show();
            noiseScore.Show();
            magneticEnvironment.Show();
            magneticEnvironmentLabel.Show();

            // Both texts must parse as integers, or Convert throws. If a setter was never called,
            // the designer default "9" is parsed.
            int magValue = Convert.ToInt32(magneticEnvironment.Text);
            int noiseValue = Convert.ToInt32(noiseScore.Text);
            // The accuracy is 2 raised to (8 minus the noise score) degrees. For example, a noise
            // score of 6 gives 4 and a score of 9 gives 0.5.
            double calAccuracy = Math.Pow((double)2,(double)(8-noiseValue));
            // The magnetic check comes first, so a value of 4 shows the relocation advice whatever
            // the noise score is.
            if (magValue < 5)
            {
                adviceTextBox.Text = "Magnetic environment is not optimal.\r\nConsider mounting compass in another location away from magnetic materials";
            }
            else if (noiseValue < 7)
            {
                // This is reached when the magnetic value is at least 5 and the noise score is
                // below 7. A score of 6, for example, reports 4 degrees and suggests a retry.
                adviceTextBox.Text = "Predicted compasss accuracy is " + calAccuracy.ToString() + " deg.\r\nYou may want to retry the calibration";
            }
            else
            {
                adviceTextBox.Text = "Calibration was successful.\r\nPredicted compass accuracy is " + calAccuracy.ToString() + " deg.";
            }
            adviceTextBox.Show();
        }
        
        private void continueButton_Click(object sender, System.EventArgs e)
        {
            // The null check skips raising the event when no handler is attached.
            if (Continue != null)
                Continue(this, new EventArgs());
            
        }

        /// <summary>
        /// Wired to the Ok button, this closes the form without raising Abort.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Wired to the Cancel button. Abort handlers run before Close, while the form is still
        /// open.
        /// </summary>
        private void cancelButton_Click_1(object sender, System.EventArgs e)
        {
            if  (Abort != null)
                Abort(this, new System.EventArgs());
            Close();
        }
    }
}
