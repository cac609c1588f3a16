/*
 * Runs a TCP server that accepts client connections and gives each one a BackgroundWorker that
 * polls its own socket. Outgoing messages go through QueueMessage, which puts the same array on
 * every connected client's queue. Each worker writes its queue to the socket, then reads any
 * waiting bytes and hands them back through ReportProgress. bw_ProgressChanged either registers a
 * newly connected peer, turning away a second connection from an address already present, or
 * passes received bytes to DecodeMessage, whose framing state lives in that client's
 * BackgroundWorkerData. When a worker ends, bw_RunWorkerCompleted records why, refreshes the
 * client list, raises the disconnect event and drops the worker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SocketTools;
using Galtebex.TextMessaging;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using Galtebex.CRC;
using Galtebex.Utilities;
using Galtebex.NetworkMessaging;
   

namespace Galtebex.NetworkMonitoring
{
    public class DFNetworkMonitor : IDisposable
    {
        /// <summary>
        /// Start and end markers of a received frame, checked by DecodeMessage.
        /// </summary>
        private const byte STX = 0x02;
        private const byte ETX = 0x03;

        private SocketWrench socket;
        /// <summary>
        /// Gates ShowClients, which shows the client list form only while this is true.
        /// </summary>
        static private bool showClientList = false;

        public delegate void NetworkMonitorEventHandler(Object sender, NetworkMonitorEventArgs e);

        public event NetworkMonitorEventHandler NetworkMonitorConnected;
        public event NetworkMonitorEventHandler NetworkMonitorDisconnected;

        private ClientListForm clientListForm;
        private System.Windows.Forms.Timer keepAliveTimer;

        /// <summary>
        /// Static and shared with the worker threads and QueueMessage, so every add, remove and
        /// walk of this list happens under a lock on it.
        /// </summary>
        static private List<Queue<byte[]>> messageQueues;  // holds a messageQueue for each client
        /// <summary>
        /// Holds each running worker with its per-client state; entries are added in
        /// socket_OnAccept and removed in bw_RunWorkerCompleted.
        /// </summary>
        private Dictionary<BackgroundWorker, BackgroundWorkerData> backgroundWorkers;


        // constructor
        public DFNetworkMonitor(int ipPort)
        {
            messageQueues = new List<Queue<byte[]>>();
            backgroundWorkers = new Dictionary<BackgroundWorker, BackgroundWorkerData>();

            // create the default socket
            socket = new SocketWrench();
            // Non-blocking, so Listen returns and new connections arrive through OnAccept; each
            // accepted connection gets its own socket in bw_DoWork.
            socket.Blocking = false;
            socket.Protocol = SocketWrench.SocketProtocol.TCP;
            socket.OnAccept += new SocketWrench.OnAcceptEventHandler(socket_OnAccept);

            if (!socket.IsInitialized)
                throw new Exception("Unable to initialize network monitoring server");

            // A failed Listen only shows a warning instead of throwing, so the object exists but
            // accepts no clients and starts no keep-alive timer.
            if (socket.Listen("0.0.0.0", ipPort) == false)
            {
                if (socket.LastError == SocketWrench.ErrorCode.WSAEACCES)
                {
                    MessageBox.Show("IP port " + ipPort + " is currently being used by another program.\r\n" +
                                                  "Try specifying an alternate port number for the network monitoring server.", "IP Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                    MessageBox.Show(socket.LastErrorString, "IP Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Every 5000 ms a registration message is queued for every connected client.
                keepAliveTimer = new System.Windows.Forms.Timer();
                keepAliveTimer.Interval = 5000;
                keepAliveTimer.Tick += new EventHandler(keepAliveTimer_Tick);
                keepAliveTimer.Start();
                keepAliveTimer.Tag = 0;
            }

            messageQueues = new List<Queue<byte[]>>();

        }

        /// <summary>
        /// Puts the same array reference on each client queue that exists at call time, so a client
        /// that connects later never gets it. The list lock keeps the set of queues fixed during
        /// the walk, and each queue lock matches the one bw_DoWork holds while dequeuing.
        /// </summary>
        static public void QueueMessage(Byte[] msg)
        {
            lock (messageQueues)
            {
                foreach (Queue<byte[]> messageQueue in messageQueues)
                {
                    lock (messageQueue)
                    {
                        messageQueue.Enqueue(msg);
                    }
                }
            }

        }

        private void keepAliveTimer_Tick(object sender, EventArgs e)
        {
            QueueMessage(NetworkMessages.MakeRegistrationMessage(OptionsDialog.SlaveName, OptionsDialog.NetworkFrequency));

        }

        #region IDisposable Members

        /// <summary>
        /// Asks every worker to cancel and stops the listening socket; each worker ends on its next
        /// loop pass, not at once.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<BackgroundWorker, BackgroundWorkerData> kvp in backgroundWorkers)
            {
                kvp.Key.CancelAsync();
            }

            if (socket.IsListening)
                socket.Cancel();

        }
        #endregion

        /// <summary>
        /// Runs for each incoming connection: registers a worker with new per-client data marked
        /// Connected, then passes the accepted handle as the worker argument.
        /// </summary>
        private void socket_OnAccept(Object sender, SocketWrench.AcceptEventArgs e)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            // add to list of runnning background workers
            backgroundWorkers.Add(bw, new BackgroundWorkerData());
            backgroundWorkers[bw].Connected = "Connected";

            bw.RunWorkerAsync(e.Handle);
        }
        

        /// <summary>
        /// Result is read only after Error and Cancelled are ruled out, because BackgroundWorker
        /// throws when Result is read from a run that failed or was cancelled.
        /// </summary>
        private void bw_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
        	
            BackgroundWorkerData bwd = backgroundWorkers[bw];

            if (e.Error != null)
            {
                // An exception thrown inside bw_DoWork becomes the status kept for this client.
                bwd.Connected = e.Error.Message;
            }
            else if (e.Cancelled)
            {
                bwd.Connected = "Disconnected";
            }
            else
            {
                // The reason bw_DoWork stored in e.Result, such as "Port closed by Client" or the
                // socket's error text.
                bwd.Connected = (String)e.Result;
            }

            // Refreshing the list and raising the event before Remove lets both still see this
            // client with its final status.
            ShowClients();

            
            if (NetworkMonitorDisconnected != null)
			{
                NetworkMonitorDisconnected(this, new NetworkMonitorEventArgs(bwd));
            }
            backgroundWorkers.Remove(bw);
        }


        /// <summary>
        /// Runs on the worker thread for one client. Each pass, every 5 ms, writes out the queued
        /// messages, reads whatever bytes are waiting, then checks for socket errors and
        /// cancellation. Any of these can set finished, which ends the loop and leads to disconnect
        /// and removal of the queue.
        /// </summary>
        private void bw_DoWork(Object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;
            bool finished = false;

            // attach to the socket the server sent back to us in the worker argument
            SocketWrench socket = new SocketWrench();
            socket.Initialize();
            // The handle comes from socket_OnAccept through RunWorkerAsync.
            socket.Accept((int)e.Argument);


            // Blocking mode for this client's reads and writes; the loop checks IsWritable and
            // IsReadable before each.
            socket.Blocking = true;

            Queue<Byte[]> messageQueue = new Queue<byte[]>();
            // The queue already holds a registration message when it is added to the list, so that
            // message goes out before anything broadcast afterwards.
            messageQueue.Enqueue(NetworkMessages.MakeRegistrationMessage(OptionsDialog.SlaveName, OptionsDialog.NetworkFrequency));  // MakeRegistrationMessage
            lock (messageQueues)
            {
                messageQueues.Add(messageQueue);
            }

            // set up the event
            if (socket.LastError == 0)
            {
                // Size 0 because a CONNECTED report carries only the peer address.
                ProgressData pd = new ProgressData(0);
                pd.IPAddress = socket.PeerAddress;
                pd.Type = ProgressData.ProgressDataType.CONNECTED;
                bw.ReportProgress(0, pd);
            }
            else
            {
                e.Result = socket.LastErrorString;
                finished = true;
            }


            // quit when allowed and unable to connect on the first try
            if (bw.CancellationPending)
            {
                e.Cancel = true;
                finished = true;
            }


            // loop until unable to connect
            while (!finished)
            {
                // send messages first
                if ((socket.IsWritable) && (socket.LastError == 0))
                {
                    // The lock covers only the dequeue, so QueueMessage is not held up while Write
                    // runs.
                    while (!finished)
                    {
                        byte[] msg;
                        lock (messageQueue)
                        {
                            if (messageQueue.Count == 0)
                                break;
                            msg = messageQueue.Dequeue();
                        }
                        int count = socket.Write(msg);
                        if (count == -1)
                        {
                            e.Result = socket.LastErrorString;
                            finished = true;
                        }
                    }
                }

                // see if there is incoming data
                if ((socket.IsReadable) && (socket.LastError == 0))
                {
                    // Peek gives the number of waiting bytes without taking them: -1 is an error,
                    // 0 means the peer closed, and a positive count sizes the buffer that Read
                    // then fills.
                    int count = socket.Peek();
                    if (count == -1)
                    {
                        e.Result = socket.LastErrorString;
                        finished = true;
                    }
                    else if (count == 0)
                    {
                        e.Result = "Port closed by Client";
                        finished = true;
                    }
                    else
                    {
                        // A new buffer for each report, since bw_ProgressChanged may handle it
                        // after this loop has moved on.
                        ProgressData pd = new ProgressData(count);
                        socket.Read(pd.RcvBytes);

                        pd.IPAddress = socket.PeerAddress;
                        pd.Type = ProgressData.ProgressDataType.MSG_RECEIVED;
                        bw.ReportProgress(0, pd);
                    }
                }



                if (socket.LastError != 0)
                {
                    e.Result = socket.LastErrorString;
                    finished = true;
                }



                // test for user canceling process (Will likely never happen)
                if (bw.CancellationPending)
                {
                    e.Cancel = true;
                    finished = true;
                }

                // The short sleep keeps the polling loop from spinning while idle.
                Thread.Sleep(5);
            }
            
            // client disconnected
            socket.Disconnect();
            socket.Dispose();

            // remove message queue for this client
            lock (messageQueues)
            {
                // Once removed, QueueMessage stops filling a queue that nothing drains.
                messageQueues.Remove(messageQueue);
            }


        }

        /// <summary>
        /// Holds the received CRC from states 5 and 6 until DecodeMessage checks it in state 7; a
        /// single static value serves every client.
        /// </summary>
        static private UInt32 crc;


        /// <summary>
        /// Handles each report from bw_DoWork: MSG_RECEIVED bytes go to DecodeMessage with this
        /// client's state, and CONNECTED starts the duplicate-address check.
        /// </summary>
        private void bw_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            bool duplicateClient = false;
            BackgroundWorker bw = sender as BackgroundWorker;
            BackgroundWorkerData bwd = backgroundWorkers[bw];

            ProgressData pD = e.UserState as ProgressData;

            if (pD.Type == ProgressData.ProgressDataType.MSG_RECEIVED)
            {
                DecodeMessage(bwd, pD);
            }

            else if (pD.Type == ProgressData.ProgressDataType.CONNECTED)
            {
                foreach (KeyValuePair<BackgroundWorker, BackgroundWorkerData> kvp in backgroundWorkers)
                {
                    if (kvp.Value.IPAddress == pD.IPAddress)
                    {
                        bw.CancelAsync();
                        duplicateClient = true;
                        break;
                    }
                }


                if (!duplicateClient)
                {
                    bwd.IPAddress = pD.IPAddress;
                    ShowClients();
                    if (NetworkMonitorConnected != null)
                    {
                        NetworkMonitorConnected(this, new NetworkMonitorEventArgs(bwd));
                    }

                }
            }
        }

         

        /// <summary>
        /// Byte-by-byte state machine over a frame: STX, a 16-bit little-endian length, that many
        /// bytes beginning with the subsystem byte, a 16-bit little-endian CRC, then ETX. The state
        /// lives in bwData, so a frame split across reads picks up where it stopped. Example: STX
        /// 03 00 TEXT 'H' 'i' crcLo crcHi ETX stores TEXT, 'H', 'i' and, if ETX and the CRC match,
        /// shows "Hi".
        /// </summary>
        static private void DecodeMessage(BackgroundWorkerData bwData, ProgressData pD)
        {
            for (int b = 0; b < pD.RcvBytes.Length; b++)
            {
                switch (bwData.MsgReadState)
                {
                    case 0:
                        if (pD.RcvBytes[b] == STX)  // <STX>
                            bwData.MsgReadState++;
                        break;

                    case 1:                             // length low
                        bwData.MsgLength = pD.RcvBytes[b];
                        bwData.MsgReadState++;
                        break;

                    case 2:                             // length high
                        // Built from two bytes, the length runs from 0 to 65535, so the check
                        // below only turns away zero.
                        bwData.MsgLength |= (pD.RcvBytes[b] << 8);

                        if (bwData.MsgLength <= 0)          // a message holds at least the subsystem byte
                        {
                            bwData.MsgReadState = 0;
                            break;
                        }

                        bwData.MsgReadState++;
                        // Each byte is stored at Length - MsgLength, which counts up from 0 as
                        // MsgLength counts down; with length 3 the bytes land at 0, 1 and 2.
                        bwData.SocketMessage = new byte[bwData.MsgLength];
                        break;

                    case 3:                             // subsystem
                        // Only TEXT frames are kept; any other subsystem byte drops back to
                        // looking for STX.
                        if (pD.RcvBytes[b] == (byte)NetworkMessages.NetworkMessageType.TEXT)
                        {
                            bwData.SocketMessage[bwData.SocketMessage.Length - bwData.MsgLength] = pD.RcvBytes[b];
                            bwData.MsgLength--;
                            // With a length of 1, no payload follows, so state 4 is skipped and
                            // CRC reading starts.
                            bwData.MsgReadState += (bwData.MsgLength > 0) ? 1 : 2;
                        }
                        else
                            bwData.MsgReadState = 0;
                        break;

                    case 4:                             // message
                        bwData.SocketMessage[bwData.SocketMessage.Length - bwData.MsgLength] = pD.RcvBytes[b];

                        if (--bwData.MsgLength <= 0)
                            bwData.MsgReadState++;
                        break;

                    case 5:                             // CRC low
                        crc = pD.RcvBytes[b];
                        bwData.MsgReadState++;
                        break;

                    case 6:                             // CRC high
                        crc |= ((uint)(pD.RcvBytes[b]) << 8);
                        bwData.MsgReadState++;
                        break;

                    case 7:                             // <ETX>

                        // The CRC covers the whole stored message including the subsystem byte; if
                        // it differs or ETX is missing, the frame is dropped without notice.
                        if ((pD.RcvBytes[b] == ETX) && (crc == CRC.CRCCalculator.CalcCRC(bwData.SocketMessage)))  // ok message
                        {
                            // Skips index 0, the subsystem byte, and shows the rest as ASCII.
                            bwData.TextForm.AddTextToReceivedText(Encoding.ASCII.GetString(bwData.SocketMessage, 1, bwData.SocketMessage.Length - 1));
                        }

                        // Back to looking for STX whether or not the frame was accepted.
                        bwData.MsgReadState = 0;
                        break;

                } // switch
            } // for

        }

        /// <summary>
        /// Lets callers broadcast to all clients without an instance.
        /// </summary>
        static public void SendNetworkMonitoringMessage(Byte[] msg)
        {
            DFNetworkMonitor.QueueMessage(msg);
        }

        /// <summary>
        /// Builds the form when needed, then reloads it from backgroundWorkers, so it lists the
        /// current workers with their statuses.
        /// </summary>
        public void ShowClients()
		{
            // only show the form if the user has called for it.
            if (showClientList)
			{
                // need to create the form if it has not been created, or if it has been disposed of
                if (clientListForm == null)
				{
                    clientListForm = new ClientListForm();
                    clientListForm.MouseDoubleClick += new MouseEventHandler(clientListForm_MouseDoubleClick);
                    clientListForm.FormClosed += new FormClosedEventHandler(clientListForm_FormClosed);
                }

                clientListForm.AddClients(backgroundWorkers);
                clientListForm.Show();

				clientListForm.BringToFront();
            }
		}

        /// <summary>
        /// Disposing and clearing the field lets ShowClients build a new form the next time.
        /// </summary>
        private void clientListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // must get rid of this form so it can be recreated completely
            clientListForm.Dispose();
            clientListForm = null;
        }

        /// <summary>
        /// Opens the text window of the first client whose address matches the selection.
        /// </summary>
        private void clientListForm_MouseDoubleClick(object sender, MouseEventArgs e)
		{
            ClientListForm clf = sender as ClientListForm;

            // get ipaddress of the selected client
            String selIPAddr = clf.SelectedClient;

            // make the text boxes pop up
            foreach (KeyValuePair<BackgroundWorker, BackgroundWorkerData> kvp in backgroundWorkers)
            {
                if (kvp.Value.IPAddress == selIPAddr)
                {
                    kvp.Value.TextForm.Show();
                    kvp.Value.TextForm.BringToFront();
                    break;
                }
            }
        }

        /// <summary>
        /// Halts the processing performed by the background workers running for each
        /// connection to client computers.
        /// </summary>
		public void HaltNetworkMonitor()
        {
            // CancelAsync only sets CancellationPending; each worker stops on its next loop pass.
            foreach (KeyValuePair<BackgroundWorker, BackgroundWorkerData> kvp in backgroundWorkers)
            {
                kvp.Key.CancelAsync();
            }
        }


    }
}
