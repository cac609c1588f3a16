/*
 * Checks the numeric text boxes. IntText's Value and Text track each other, and FloatText writes
 * its Text through its Format string. Limits on either box apply only when the box is validated,
 * and only if limits were set.
 */
using System.Windows.Forms;
using Galtebex.NumTextLibrary;
using Xunit;

namespace ControlPoint.Tests
{
    public class NumTextTests
    {
        // Validation is what brings a box into range, as when focus leaves it.
        private static void Validate(Control box)
        {
            // The box must be in a form for ValidateChildren to reach it. Disposing the form
            // disposes the box with it.
            using (Form form = new Form())
            {
                form.Controls.Add(box);
                form.ValidateChildren();
            }
        }

        [Fact]
        public void IntTextReadsAndWritesItsValueThroughText()
        {
            IntText box = new IntText();
            box.Value = -42;
            Assert.Equal("-42", box.Text);
            box.Text = "17";
            Assert.Equal(17, box.Value);
            box.Text = "";
            // Empty text reads as 0.
            Assert.Equal(0, box.Value);
        }

        [Fact]
        public void IntTextKeepsAnyValueWithoutLimitsAndClampsWithThem()
        {
            IntText free = new IntText();
            free.Value = 70000;
            Validate(free);
            Assert.Equal(70000, free.Value);

            IntText bearing = new IntText();
            bearing.MinValue = 0;
            bearing.MaxValue = 359;
            bearing.Value = 400;
            // Setting Value above MaxValue is kept as it is until validation.
            Assert.Equal(400, bearing.Value);
            Validate(bearing);
            Assert.Equal(359, bearing.Value);
        }

        [Fact]
        public void FloatTextWritesWithItsFormatAndClampsOnlyWithLimits()
        {
            FloatText freq = new FloatText();
            freq.Format = "###0.0000##";
            // The value is 1e-10 away from 1999.999999. Both its text and its value must match
            // that number to six places.
            freq.Value = 1999.9999990000001;
            Assert.Equal(1999.999999.ToString("###0.0000##"), freq.Text);
            Assert.Equal(1999.999999, freq.Value, 6);
            Validate(freq);
            Assert.Equal(1999.999999, freq.Value, 6);

            FloatText seconds = new FloatText();
            seconds.MinValue = 0;
            seconds.MaxValue = 59.99999;
            seconds.Value = -3.5;
            Validate(seconds);
            // −3.5 is below MinValue 0 and is raised to it.
            Assert.Equal(0.0, seconds.Value);
        }
    }
}
