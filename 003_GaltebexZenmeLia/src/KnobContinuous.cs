namespace Galtebex.ZenmeLia
{
    /// <summary>
    /// An endless knob: Value has no limits, and each step turns the indicator by StepAngle
    /// degrees clockwise, round and round.
    /// </summary>
    public class KnobContinuous : KnobBase
    {
        private const int StepAngle = 10;

        public override int Value
        {
            get { return base.Value; }
            set
            {
                // valueAngle counts counterclockwise from 3 o'clock; 0 points up.
                this.valueAngle = 90 - (value % (360 / StepAngle)) * StepAngle;
                base.Value = value;
            }
        }

        public KnobContinuous()
        {
            this.valueAngle = 90;
        }
    }
}
