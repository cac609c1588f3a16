/*
 * A WinForms timer that can be locked off. Setting PermanentlyDisabled to true stops the timer,
 * and its Enabled setter then ignores every change until the flag is set back to false.
 */
using System.Windows.Forms;

namespace Galtebex.ControlPointLibrary
{
    public class TimerDisableable : Timer
    {
        bool permanentlyDisabled = false;
        public bool PermanentlyDisabled
        {
            set
            {
                // Stops the timer through the base property directly, so the new flag does not
                // block the stop.
                if (value == true)
                    base.Enabled = false;
                permanentlyDisabled = value;
            }
        }
        public TimerDisableable()
            : base()
        {
        }

        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                // While the lock is on, assignments are silently ignored and the getter still
                // reports the real base state.
                if (permanentlyDisabled == false)
                    base.Enabled = value;
            }
        }
    }
}
