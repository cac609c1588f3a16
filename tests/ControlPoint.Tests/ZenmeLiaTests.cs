/*
 * Tests several ZenmeLia controls without showing a form. It checks how a Channel picks its
 * antenna band from its frequency and how FrequencyDisplay steps on arrow keys. It also checks how
 * the received-data indicator names and toggles its four LEDs, and how KnobSetting turns a value
 * into a needle angle. Private handlers and fields are reached by reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Galtebex.NumTextLibrary;
using Galtebex.ZenmeLia;
using Xunit;

namespace ControlPoint.Tests
{
    public class ZenmeLiaTests
    {
        [Fact]
        public void ChannelPicksTheAntennaBandAtEachEdge()
        {
            // The bands split at 250 and 500: just below 250 is VHF, 250 up to just below 500 is
            // UHF1, and 500 is UHF2.
            Assert.Equal(Channel.Antenna.VHF, new Channel("a", 249.999, true, false).antenna);
            Assert.Equal(Channel.Antenna.UHF1, new Channel("b", 250.0, true, false).antenna);
            Assert.Equal(Channel.Antenna.UHF1, new Channel("c", 499.999, true, false).antenna);
            Channel d = new Channel("d", 500.0, true, false);
            Assert.Equal(Channel.Antenna.UHF2, d.antenna);
            // Setting Frequency afterwards must pick the band again.
            d.Frequency = 162.55;
            Assert.Equal(Channel.Antenna.VHF, d.antenna);
        }

        private static void Key(Control c, string handler, Keys key)
        {
            // Calls Control's protected key handlers directly, so key events reach the control
            // without focus or a message loop.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new KeyEventArgs(key) });
        }

        [Fact]
        public void FrequencyDisplayStepsByTheChosenIncrementAndRaisesItsChange()
        {
            FrequencyDisplay display = new FrequencyDisplay();
            int changes = 0;
            display.FrequencyChanged += delegate { changes++; };
            display.Increment = 0.025;
            display.Frequency = 162.4;
            // The FloatText sits inside a child of the display, so the children of children are
            // searched.
            FloatText text = display.Controls.Cast<Control>().SelectMany(p => p.Controls.Cast<Control>()).OfType<FloatText>().Single();

            Key(text, "OnKeyDown", Keys.Up);
            Key(text, "OnKeyUp", Keys.Up);
            // One press up from 162.4 by 0.025 gives 162.425, compared to 6 decimals to allow for
            // floating-point error.
            Assert.Equal(162.425, display.Frequency, 6);
            Assert.Equal(1, changes);

            Key(text, "OnKeyDown", Keys.Down);
            Key(text, "OnKeyDown", Keys.Down);
            Key(text, "OnKeyUp", Keys.Down);
            // Two key-downs step twice, giving 162.425 − 2 × 0.025 = 162.375, yet the change count
            // rises by one only, not once per step.
            Assert.Equal(162.375, display.Frequency, 6);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ReceivedDataIndicatorNamesAndLightsEachLed()
        {
            // Built as the main window builds it, which also reads its image list resource.
            ToolStripReceivedDataIndicator item = new ToolStripReceivedDataIndicator();
            ReceivedDataIndicator leds = item.ReceivedDataIndicator;
            item.LED1Name = "Direction Finder";
            item.LED2Name = "Receiver";
            item.LED3Name = "GPS";
            item.LED4Name = "Compass";
            Assert.Equal(new[] { "Direction Finder", "Receiver", "GPS", "Compass" },
                new[] { leds.LED1Name, leds.LED2Name, leds.LED3Name, leds.LED4Name });

            // A single toggle must turn on LED3 alone, leaving the other three off.
            item.ToggleLED3();
            Assert.Equal(new[] { false, false, true, false },
                new[] { leds.LED1State, leds.LED2State, leds.LED3State, leds.LED4State });
            item.ToggleLED1();
            item.ToggleLED2();
            item.ToggleLED4();
            // The second toggle of LED3 turns it back off.
            item.ToggleLED3();
            Assert.Equal(new[] { true, true, false, true },
                new[] { leds.LED1State, leds.LED2State, leds.LED3State, leds.LED4State });
        }

        private static double Angle(KnobBase knob)
        {
            // Looks the field up on KnobBase itself, since a private field declared there is not
            // found through the subclass's type.
            return (double)typeof(KnobBase).GetField("valueAngle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(knob);
        }

        [Fact]
        public void KnobSettingMapsItsRangeOntoItsSweepAndClamps()
        {
            // As the DF volume knob is set up: 0..63 over the sweep from 240 to 300 degrees.
            KnobSetting knob = new KnobSetting();
            knob.MaxValue = 63;
            knob.MinValue = 0;
            knob.Value = 0;
            Assert.Equal(240.0, Angle(knob), 6);
            // Out-of-range values clamp to the limits, so 100 becomes 63. The asserted angles fit
            // angle = 240 − 300 × (Value − MinValue) / (MaxValue − MinValue), so 63 gives 240 −
            // 300 = −60.
            knob.Value = 100;
            Assert.Equal(63, knob.Value);
            Assert.Equal(-60.0, Angle(knob), 6);

            // A range that does not start at 0 still starts at MinValueAngle.
            knob.MinValue = 10;
            knob.MaxValue = 20;
            knob.Value = 5;
            Assert.Equal(10, knob.Value);
            Assert.Equal(240.0, Angle(knob), 6);
            knob.Value = 15;
            // With the range 10..20, 15 is halfway, giving 240 − 300 × 5 / 10 = 90.
            Assert.Equal(90.0, Angle(knob), 6);
        }
    }
}
