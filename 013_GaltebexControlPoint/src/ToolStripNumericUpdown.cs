using System.Windows.Forms;

namespace Galtebex.ControlPoint
{
    public class ToolStripNumericUpdown : ToolStripControlHost
    {
        public ToolStripNumericUpdown()
            : base(new NumericUpDown())
        {
            // Value is bounded by this, so setting Value above 1000 throws.
            UpdownControl.Maximum = 1000;
            UpdownControl.Increment = .1M;
            // Six places show steps of .1 as 0.100000 and let typed values keep fine precision.
            UpdownControl.DecimalPlaces = 6;
            UpdownControl.Font = new System.Drawing.Font("Tahoma", 8.25f);
            UpdownControl.UpDownAlign = LeftRightAlignment.Left;
            UpdownControl.TextAlign = HorizontalAlignment.Right;
            // Keeps the box its control's width; Mono's tool strip would shrink it to the arrows.
            UpdownControl.MinimumSize = UpdownControl.Size;
        }

        public NumericUpDown UpdownControl
        {
            get { return Control as NumericUpDown; }
        }

        public decimal Increment
        {
            get { return UpdownControl.Increment; }
            set { UpdownControl.Increment = value; }
        }

        public decimal Value
        {
            get { return UpdownControl.Value; }
            // Throws ArgumentOutOfRangeException outside Minimum (default 0) to Maximum (1000), so
            // set Maximum before assigning larger values.
            set { UpdownControl.Value = value; }
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            //since were using a host control , we have to subscribe to the events.
            base.OnSubscribeControlEvents(control);

            // The control here is the NumericUpDown passed to the base constructor.
            NumericUpDown updownControl = control as NumericUpDown;
            updownControl.KeyDown += new KeyEventHandler(OnKeyDown);
            updownControl.KeyUp += new KeyEventHandler(OnKeyUp);
            updownControl.MouseUp += new MouseEventHandler(OnMouseUp);
            // Mono raises KeyUp on the inner text box only, and no MouseUp for the arrows: a value
            // changed while a mouse button is down is passed on as the MouseUp.
            foreach (Control c in updownControl.Controls)
                c.KeyUp += new KeyEventHandler(OnKeyUp);
            updownControl.ValueChanged += delegate
            {
                if (Control.MouseButtons != MouseButtons.None)
                    OnMouseUp(updownControl, new MouseEventArgs(Control.MouseButtons, 1, 0, 0, 0));
            };
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            //Since we're using a host control, we have to unsubscribe from the events.
            base.OnUnsubscribeControlEvents(control);

            NumericUpDown updownControl = control as NumericUpDown;
            // Removing a freshly built delegate works because delegates compare equal by target
            // and method, matching the one added on subscribe.
            updownControl.KeyDown -= new KeyEventHandler(OnKeyDown);
            updownControl.KeyUp -= new KeyEventHandler(OnKeyUp);
            updownControl.MouseUp -= new MouseEventHandler(OnMouseUp);
        }

        /// <summary>
        /// Raised when the NumericUpDown MouseUp
        /// </summary>
        public event MouseEventHandler MouseUp;
        void OnMouseUp(object sender, MouseEventArgs e)
        {
            // The sender is replaced with this, so subscribers get the tool strip item rather than
            // the inner NumericUpDown.
            if (MouseUp != null)
                MouseUp(this, e);
        }

        /// <summary>
        /// Raised when the NumericUpDown KeyUp
        /// </summary>
        public event KeyEventHandler KeyUp;
        void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);
        }

        /// <summary>
        /// Raised when the NumericUpDown KeyDown
        /// </summary>
        public event KeyEventHandler KeyDown;
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
                KeyDown(this, e);
        }

    } // class
} // namespace
