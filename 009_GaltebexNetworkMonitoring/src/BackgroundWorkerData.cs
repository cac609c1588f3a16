using System;
using Galtebex.TextMessaging;
using System.Windows.Forms;
using Galtebex.Utilities;
using Galtebex.NetworkMessaging;

namespace Galtebex.NetworkMonitoring
{
    /// <summary>
    /// Per-client state kept on the UI thread: the partial frame being decoded and the text window
    /// for that client.
    /// </summary>
    public class BackgroundWorkerData
    {
        /// <summary>
        /// Buffer for the frame body, sized from the length field; holds the subsystem byte
        /// followed by the text.
        /// </summary>
        private byte[] socketMessage;
        public byte[] SocketMessage { get { return socketMessage; } set { socketMessage = value; } }

        /// <summary>
        /// Frame decoder state, 0 to 7; it persists between reads so a frame split across reads
        /// still decodes.
        /// </summary>
        private int msgReadState;
        public int MsgReadState { get { return msgReadState; } set { msgReadState = value; } }

        /// <summary>
        /// Body bytes still to be read; counts down as bytes are stored.
        /// </summary>
        private int msgLength;
        public int MsgLength { get { return msgLength; } set { msgLength = value; } }

        private TextMessageForm textForm;
        public TextMessageForm TextForm { get { return textForm; } }

        private String name;
        public String Name
        {
            get { return name; }
            set
            {
                // The window title follows the name, which takes priority over the address.
                name = value;
                textForm.Text = name;
            }
        }

        private String ipAddress;
        public String IPAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                // The address becomes the title only while no name has been set.
                if (name == null)
                    textForm.Text = ipAddress;
            }
        }

        private String connected; // must be "Connected", if not then a message tells why
        public String Connected { get { return connected; } set { connected = value; } }


        // constructor
        public BackgroundWorkerData()
        {
            // Placeholder address until the CONNECTED report sets the real one.
            ipAddress = "0.0.0.0";
            textForm = new TextMessageForm();
            // Text typed in this window is broadcast to every client, not just this one.
            textForm.SendText += new EventHandler(textForm_SendText);
            textForm.Hide();
        }

        // if user clicks the "send" button, then grab the text from the text form, and attach it
        //  to the queue message that will be sent via DFNetworkMonitor.QueueMessage
        private void textForm_SendText(Object sender, EventArgs e)
		{
            // The typed text goes to every client queue.
            TextMessageForm tmf = sender as TextMessageForm;
            DFNetworkMonitor.QueueMessage(NetworkMessages.MakeTextMessage(tmf.TextToSend));
        }

    }
}
