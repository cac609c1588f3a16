/*
 * Plays back records through the static Playback reader. nextRecord indexes the first record not
 * yet handed on, and playbackTime is the clock. Play advances the clock on each 250 ms tick, Step
 * jumps it to the next record's time, and the slider moves nextRecord. Every path ends in
 * SendRecordsUpTo, which sends the records timed at or before the clock, advances nextRecord and
 * raises PlaybackRecordUpdate.
 */
namespace Galtebex.ControlPoint
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Galtebex.Utilities;

    /// <summary>
    /// Plays back the file opened by Playback: Play runs a playback clock at the chosen speed and
    /// hands on every record whose time has come, Pause holds it, Step hands on the records of the
    /// next time, and the slider jumps to any record. Each update carries the records and the
    /// playback time.
    /// </summary>
    public class PlaybackControlDlg : Form
    {
        /// <summary>
        /// The timer period in milliseconds, and also how much recorded time one tick covers at 1x.
        /// </summary>
        private const int tickInterval = 250;
        /// <summary>
        /// Speed factors in the same order as the combo box items; the selected index picks one.
        /// </summary>
        private static readonly int[] speeds = new int[] { 1, 2, 5, 10, 60 };

        private Button playButton;
        private Button pauseButton;
        private Button stepButton;
        private ComboBox speedComboBox;
        private TrackBar positionTrackBar;
        private Label timeLabel;
        private Timer playTimer;

        private int nextRecord;
        private int recordCount;
        private DateTime playbackTime;

        public delegate void PlaybackRecordChangedEventHandler(object sender, PlaybackEventArg e);

        public event PlaybackRecordChangedEventHandler PlaybackRecordUpdate;
        public event KeyEventHandler PlaybackKeyDown;

        public PlaybackControlDlg()
        {
            this.InitializeComponent();
            // Reads from the file Playback has open. The clock starts at the first record's time,
            // and no record is sent until the first Play, Step or slide.
            this.recordCount = (int)Playback.Count();
            // With zero or one record, the slider range is 0 to 0.
            this.positionTrackBar.Maximum = Math.Max(0, this.recordCount - 1);
            this.nextRecord = 0;
            this.playbackTime = Playback.ReadFirstRecord().recordTime;
            this.timeLabel.Text = this.playbackTime.ToString();
        }

        private void InitializeComponent()
        {
            this.playButton = new Button();
            this.pauseButton = new Button();
            this.stepButton = new Button();
            this.speedComboBox = new ComboBox();
            this.positionTrackBar = new TrackBar();
            this.timeLabel = new Label();
            this.playTimer = new Timer();
            this.positionTrackBar.BeginInit();
            base.SuspendLayout();
            this.playButton.Location = new System.Drawing.Point(12, 12);
            this.playButton.Name = "playButton";
            this.playButton.Size = new System.Drawing.Size(60, 23);
            this.playButton.TabIndex = 0;
            this.playButton.Text = "Play";
            this.playButton.Click += new EventHandler(this.playButton_Click);
            this.pauseButton.Location = new System.Drawing.Point(78, 12);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Size = new System.Drawing.Size(60, 23);
            this.pauseButton.TabIndex = 1;
            this.pauseButton.Text = "Pause";
            this.pauseButton.Click += new EventHandler(this.pauseButton_Click);
            this.stepButton.Location = new System.Drawing.Point(144, 12);
            this.stepButton.Name = "stepButton";
            this.stepButton.Size = new System.Drawing.Size(60, 23);
            this.stepButton.TabIndex = 2;
            this.stepButton.Text = "Step";
            this.stepButton.Click += new EventHandler(this.stepButton_Click);
            this.speedComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (int speed in speeds)
                this.speedComboBox.Items.Add(speed.ToString() + "x");
            this.speedComboBox.Location = new System.Drawing.Point(210, 13);
            this.speedComboBox.Name = "speedComboBox";
            this.speedComboBox.SelectedIndex = 0;
            this.speedComboBox.Size = new System.Drawing.Size(60, 21);
            this.speedComboBox.TabIndex = 3;
            this.positionTrackBar.Location = new System.Drawing.Point(12, 41);
            this.positionTrackBar.Name = "positionTrackBar";
            this.positionTrackBar.Size = new System.Drawing.Size(258, 45);
            this.positionTrackBar.TabIndex = 4;
            this.positionTrackBar.TickStyle = TickStyle.None;
            this.positionTrackBar.Scroll += new EventHandler(this.positionTrackBar_Scroll);
            this.timeLabel.Location = new System.Drawing.Point(12, 80);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(258, 18);
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.playTimer.Interval = tickInterval;
            this.playTimer.Tick += new EventHandler(this.playTimer_Tick);
            base.ClientSize = new System.Drawing.Size(282, 106);
            base.Controls.Add(this.playButton);
            base.Controls.Add(this.pauseButton);
            base.Controls.Add(this.stepButton);
            base.Controls.Add(this.speedComboBox);
            base.Controls.Add(this.positionTrackBar);
            base.Controls.Add(this.timeLabel);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.KeyPreview = true;
            base.Name = "PlaybackControlDlg";
            base.TopMost = true;
            this.Text = "Playback";
            base.KeyDown += new KeyEventHandler(this.PlaybackControlDlg_KeyDown);
            base.FormClosing += new FormClosingEventHandler(this.PlaybackControlDlg_FormClosing);
            this.positionTrackBar.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void playButton_Click(object sender, EventArgs e)
        {
            if (this.nextRecord < this.recordCount)
                this.playTimer.Start();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            this.playTimer.Stop();
        }

        /// <summary>
        /// The playback clock moves on by the tick times the speed; every record up to it is
        /// handed on. Playing stops after the last record.
        /// </summary>
        private void playTimer_Tick(object sender, EventArgs e)
        {
            // At 5x, each tick moves the clock by 250 × 5 = 1250 ms of recorded time.
            this.playbackTime += TimeSpan.FromMilliseconds(tickInterval * speeds[this.speedComboBox.SelectedIndex]);
            this.SendRecordsUpTo(this.playbackTime);
            if (this.nextRecord >= this.recordCount)
                this.playTimer.Stop();
        }

        /// <summary>
        /// Hands on every record that shares the time of the next one.
        /// </summary>
        private void stepButton_Click(object sender, EventArgs e)
        {
            // Stepping stops the timer, so Step and Play never advance together.
            this.playTimer.Stop();
            if (this.nextRecord < this.recordCount)
            {
                // Setting the clock to this record's time sends that record and every following
                // record with the same time.
                this.playbackTime = Playback.ReadRecord(this.nextRecord).recordTime;
                this.SendRecordsUpTo(this.playbackTime);
            }
        }

        private void positionTrackBar_Scroll(object sender, EventArgs e)
        {
            // The slider value is a record index. Moving back lets records be sent again, while
            // moving forward skips the records between.
            this.nextRecord = this.positionTrackBar.Value;
            this.playbackTime = Playback.ReadRecord(this.nextRecord).recordTime;
            this.SendRecordsUpTo(this.playbackTime);
        }

        private void SendRecordsUpTo(DateTime time)
        {
            List<PlaybackRecord> records = new List<PlaybackRecord>();
            while (this.nextRecord < this.recordCount)
            {
                PlaybackRecord p = Playback.ReadRecord(this.nextRecord);
                // The loop stops at the first record later than the time, taking records in file
                // order.
                if (p.recordTime > time)
                    break;
                records.Add(p);
                this.nextRecord++;
            }
            // After the last record nextRecord equals recordCount, one past Maximum, so the value
            // is capped. An update is raised even when no records were sent, so the listener still
            // gets the time.
            this.positionTrackBar.Value = Math.Min(this.nextRecord, this.positionTrackBar.Maximum);
            this.timeLabel.Text = time.ToString();
            if (this.PlaybackRecordUpdate != null)
                this.PlaybackRecordUpdate(this, new PlaybackEventArg(records.ToArray(), time));
        }

        private void PlaybackControlDlg_KeyDown(object sender, KeyEventArgs e)
        {
            // Because KeyPreview is on, key presses arrive here even while a child control has
            // focus.
            if (this.PlaybackKeyDown != null)
                this.PlaybackKeyDown(sender, e);
        }

        private void PlaybackControlDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.playTimer.Stop();
        }
    }
}
