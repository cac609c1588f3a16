using System;
using System.Windows.Forms;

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
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (SendText != null)
            {
                SendText(this, new EventArgs());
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
