using System;
using System.Windows.Forms;
using Galtebex.GPSTime;
using Galtebex.Utilities;

namespace Galtebex.TextMessaging
{
    /// <summary>
    /// Text window for one link: the text received from the other end, and a box for the text to
    /// send to it.
    /// </summary>
    public partial class TextMessageForm : Form
    {
        public delegate void AddToReceiveTextHandler(string text);

        /// <summary>
        /// AddTextToReceivedText, for callers on other threads to hand to BeginInvoke.
        /// </summary>
        public Delegate AddToReceiveTextDelegate;

        /// <summary>
        /// Raised when the send button is clicked; TextToSend holds the message.
        /// </summary>
        public event EventHandler SendText;

        public TextMessageForm()
        {
            InitializeComponent();
            AddToReceiveTextDelegate = new AddToReceiveTextHandler(AddTextToReceivedText);
        }

        public string TextToSend
        {
            get { return sendTextBox.Text; }
        }

        public void AddTextToReceivedText(string text)
        {
            receivedTextBox.AppendText(text + Environment.NewLine);
            Log("Received", text);
        }

        /// <summary>
        /// Writes a message to the text message log when logging and text logging are on; the
        /// window's title names the other end.
        /// </summary>
        private void Log(string type, string text)
        {
            if (OptionsDialog.LoggingEnabled && OptionsDialog.TextMessageLoggingEnabled)
                DataLogger.WriteTextMessageLogFile(DateTime.Today.ToString("d") + "\t" +
                    DataLogger.MakeTimeStringForLog(GPSTimeSynchronizer.Now.TimeOfDay) + "\t" + type + "\t" + Text + "\t" + text);
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (SendText != null)
            {
                SendText(this, new EventArgs());
                Log("Sent", TextToSend);
            }
            sendTextBox.Clear();
        }

        private void TextMessageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Each link keeps its one window and shows it again later.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
