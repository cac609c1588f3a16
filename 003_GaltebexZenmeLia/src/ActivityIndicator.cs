/*
 * A ToolStrip or StatusStrip label that works as an on/off lamp. Setting On swaps the label's
 * Image between OnImage and OffImage. When an auto-off timer exists, turning the lamp on starts
 * it, and its Tick turns the lamp off again after OnTime milliseconds. When called from a thread
 * other than the owning ToolStrip's UI thread, the On and Enabled setters route their work through
 * that ToolStrip's Invoke.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// Activity indicator lamp that goes on when the On property is set to true.
    /// </summary>
    [ToolStripItemDesignerAvailabilityAttribute(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    [DesignerCategory("code")]
    public class ActivityIndicator : ToolStripLabel
    {
        /// <summary>
        /// Auto-off timer. It exists only after OnTime has been assigned a positive value, so the
        /// 200 ms default alone creates none, and the lamp then stays lit until On is set false.
        /// </summary>
        private Timer onTimer;
        private bool on;
        private int onTime = 200;
        private Image onImage;
        private Image offImage;

        /// <summary>
        /// Setting 0 disposes the timer, which ends auto-off. Setting a positive value either
        /// creates the timer or only updates its interval.
        /// </summary>
        public int OnTime
        {
            get { return onTime; }
            set
            {
                onTime = value;

                // manage the timer - if we loose it, then recreate it
                if (onTimer == null)
                {
                    if (onTime > 0)
                    {
                        onTimer = new Timer();
                        onTimer.Interval = onTime;
                        onTimer.Tick += new EventHandler(onTimer_Tick);
                    }
                }
                else // have a timer
                {
                    if (onTime == 0) // no more auto off
                    {
                        onTimer.Dispose();
                        onTimer = null;
                    }
                    else
                    {
                        onTimer.Interval = onTime;
                    }
                }
            }
        }
        /// <summary>
        /// Has the same signature as SetIndicator, so SetIndicator can be wrapped and passed to
        /// Control.Invoke.
        /// </summary>
        private delegate void SetIndicatorCallback(bool on);

        public bool On
        {
            get { return on; }
            set
            {
                on = value;

                // The parent ToolStrip owns the window handle, and Invoke blocks until
                // SetIndicator has run on its thread. With no parent there is nothing to marshal
                // to, so the update runs on the caller's thread.
                ToolStrip s = GetCurrentParent();

                if (s != null)
                {
                    if (s.InvokeRequired)
                    {
                        SetIndicatorCallback d = new SetIndicatorCallback(SetIndicator);
                        s.Invoke(d, new object[] { on });
                    }
                    else
                    {
                        SetIndicator(on);
                    }
                }
                else
                {
                    SetIndicator(on);
                }
            }
        }

        /// <summary>
        /// A null image is skipped, so a lamp with only one image set keeps showing it in both
        /// states. Turning on starts the auto-off timer and turning off stops it.
        /// </summary>
        private void SetIndicator(bool state)
        {
            if (state)
            {
                if (onImage != null)
                {
                    Image = onImage;
                }
                if (onTimer != null)
                {
                    onTimer.Start();
                }
            }
            else
            {
                if (offImage != null)
                {
                    Image = offImage;
                }

                if (onTimer != null)
                {
                    onTimer.Stop();
                }
            }

            Invalidate();
        }

        /// <summary>
        /// The new image is shown at once only while the lamp is lit; otherwise it waits for the
        /// next On = true. OffImage mirrors this for the off state.
        /// </summary>
        public Image OnImage
        {
            get { return onImage; }
            set
            {
                onImage = value;
                if (on)
                {
                    Image = value;
                    Invalidate();
                }
            }
        }

        public Image OffImage
        {
            get { return offImage; }
            set
            {
                offImage = value;
                if (!on)
                {
                    Image = value;
                    Invalidate();
                }
            }
        }

        public ActivityIndicator()
        {
            InitializeComponent();
            // Places any text above the lamp image.
            TextImageRelation = TextImageRelation.TextAboveImage;
        }

        /// <summary>
        /// The timer is stopped first so it fires once per lighting. On = false then stops it again
        /// through SetIndicator.
        /// </summary>
        private void onTimer_Tick(object sender, EventArgs e)
        {
            onTimer.Stop();
            On = false;
        }

        /// <summary>
        /// Constructor using container.
        /// </summary>
        /// <param name="container"></param>
        public ActivityIndicator(System.ComponentModel.IContainer container)
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);

            // Unlike the parameterless constructor, this one leaves TextImageRelation at its
            // default.
            InitializeComponent();
        }

        /// <summary>
        /// Uses the same marshalling as On: when called from another thread, the base setter runs
        /// on the parent ToolStrip's thread.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                ToolStrip s = GetCurrentParent();
                if (s != null)
                {
                    if (s.InvokeRequired)
                    {
                        s.Invoke( (MethodInvoker) (() => {base.Enabled = value;} ) );
                    }
                    else
                    {
                        base.Enabled = value;
                    }
                }
                else
                {
                    base.Enabled = value;
                }
            }
        }

        #region Component Designer generated code
        private Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
