using System;
using System.Windows.Forms;

namespace Galtebex.RemoteControlLibrary
{
    /// <summary>
    /// Text window for the radio-modem mobiles: the received text, a box for the text to send,
    /// and one send button per registered mobile besides the one for all mobiles.
    /// </summary>
    public partial class MobileTextForm : Form
    {
        private int mobileToSendDataTo;

        /// <summary>
        /// Raised when a send button is clicked; TextToSend and MobileToSendDataTo hold the message.
        /// </summary>
        public event EventHandler SendText;

        public MobileTextForm()
        {
            InitializeComponent();
        }

        public string TextToSend
        {
            get { return sendTextBox.Text; }
        }

        /// <summary>
        /// The ID of the mobile the text goes to, or -1 for all mobiles.
        /// </summary>
        public int MobileToSendDataTo
        {
            get { return mobileToSendDataTo; }
        }

        public void NewMobileSite(int id)
        {
            Button button = new Button();
            button.Text = "Mobile " + id;
            button.Tag = id;
            button.Click += new EventHandler(sendButton_Click);
            buttonPanel.Controls.Add(button);
        }

        public void SetReceivedMessage(int id, string message)
        {
            receivedTextBox.AppendText("Mobile " + id + ": " + message + Environment.NewLine);
        }

        /// <summary>
        /// Removes the buttons of the mobiles; the one for all mobiles stays.
        /// </summary>
        public void RemoveButtons()
        {
            while (buttonPanel.Controls.Count > 1)
            {
                buttonPanel.Controls[1].Dispose();
            }
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            mobileToSendDataTo = (int)((Button)sender).Tag;
            if (SendText != null)
            {
                SendText(this, new EventArgs());
            }
            sendTextBox.Clear();
        }

        private void MobileTextForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The controller keeps this one window and shows it again on every received text.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
