/*
 * Lets a ReceivedDataIndicator sit in a ToolStrip. This host creates the indicator and keeps no
 * state of its own. All its LED name, state and toggle members pass straight through to the hosted
 * control, so the strip item and the control always show the same values.
 */
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Design;

namespace Galtebex.ZenmeLia
{
    public class ToolStripReceivedDataIndicator : ToolStripControlHost
    {
        /// <summary>
        /// The new indicator passed to the base constructor becomes the hosted Control.
        /// </summary>
        public ToolStripReceivedDataIndicator() : base(new ReceivedDataIndicator())
        {}

        public ReceivedDataIndicator ReceivedDataIndicator
        {
            get
            {
                // The hosted control is the one supplied by the constructor, so this cast returns
                // it. Every forwarding member below reaches the control through this property.
                return Control as ReceivedDataIndicator;
            }
        }

        /// <summary>
        /// The four name properties pass get and set through to the hosted control. Nothing is
        /// stored here.
        /// </summary>
        public string LED1Name
        {
            get
            {
                return ReceivedDataIndicator.LED1Name;
            }
            set
            {
                ReceivedDataIndicator.LED1Name = value;
            }
        }

        public string LED2Name
        {
            get
            {
                return ReceivedDataIndicator.LED2Name;
            }
            set
            {
                ReceivedDataIndicator.LED2Name = value;
            }
        }

        public string LED3Name
        {
            get
            {
                return ReceivedDataIndicator.LED3Name;
            }
            set
            {
                ReceivedDataIndicator.LED3Name = value;
            }
        }

        public string LED4Name
        {
            get
            {
                return ReceivedDataIndicator.LED4Name;
            }
            set
            {
                ReceivedDataIndicator.LED4Name = value;
            }
        }

        /// <summary>
        /// The state properties also read the hosted control each time, so they show changes made
        /// by the toggle methods below.
        /// </summary>
        public bool LED1State
        {
            get
            {
                return ReceivedDataIndicator.LED1State;
            }
            set
            {
                ReceivedDataIndicator.LED1State = value;
            }
        }

        public bool LED2State
        {
            get
            {
                return ReceivedDataIndicator.LED2State;
            }
            set
            {
                ReceivedDataIndicator.LED2State = value;
            }
        }

        public bool LED3State
        {
            get
            {
                return ReceivedDataIndicator.LED3State;
            }
            set
            {
                ReceivedDataIndicator.LED3State = value;
            }
        }

        public bool LED4State
        {
            get
            {
                return ReceivedDataIndicator.LED4State;
            }
            set
            {
                ReceivedDataIndicator.LED4State = value;
            }
        }

        /// <summary>
        /// The four toggle methods call the matching method on the hosted control. What a toggle
        /// does to an LED is defined there, not in this host.
        /// </summary>
        public void ToggleLED1()
        {
            ReceivedDataIndicator.ToggleLED1();
        }

        public void ToggleLED2()
        {
            ReceivedDataIndicator.ToggleLED2();
        }

        public void ToggleLED3()
        {
            ReceivedDataIndicator.ToggleLED3();
        }

        public void ToggleLED4()
        {
            ReceivedDataIndicator.ToggleLED4();
        }
    }
}
