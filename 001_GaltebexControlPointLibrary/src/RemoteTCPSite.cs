using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Galtebex.SerialLibrary;


namespace Galtebex.ControlPointLibrary
{
    /// <summary>
    /// Open a connection by accepting a client-server link over IP. TCP prevents missing blocks of raw 
    /// data when it arrives back at the PC at the other end of the link. Uses socketTools for remote control.
    /// </summary>
    public class RemoteTCPSite : RemoteDirectConnectedSite
    {
        // queue for characters. First in is first out.
        private Queue<byte[]> xmitQueue;         

        private BackgroundWorker remoteIPbw;  // Manages IP communications

        private int handle;                   // IP port assigned 

        private DopComSocket socket;          // Links and manages TCP communications

        /// <summary>
        /// Construction - Also called listening to a port - The PC at this site acting as a server, and another PC the client
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="handle"></param>
        public RemoteTCPSite(Form parent, int handle): base(parent)
        {
            this.handle = handle;

            this.socket = new DopComSocket();
            // NoDelay turns off Nagle batching so short command frames go out at once.
            socket.Socket.NoDelay = true;
            xmitQueue = new Queue<byte[]>();

            remoteIPbw = new BackgroundWorker();
            remoteIPbw.WorkerSupportsCancellation = true;
            remoteIPbw.WorkerReportsProgress = true;
            
            // event model for event handler until work is completed            
            remoteIPbw.ProgressChanged += remoteIPbw_ProgressChanged;
            remoteIPbw.RunWorkerCompleted += remoteIPbw_RunWorkerCompleted;
            remoteIPbw.DoWork += remoteIPbw_DoWork;
                        
            // The worker starts from the constructor, so accepting the connection and the read
            // loop begin as soon as the site exists.
            remoteIPbw.RunWorkerAsync();
        }


        /// <summary>
        /// Worker does all the work, here in the background.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void remoteIPbw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = sender as BackgroundWorker;

            int state = 0;

            // Initialize and Accept run on the worker thread, so a blocking Accept does not stall
            // the form.
            this.socket.Socket.Initialize();

            // This Site listens a port, the remote PC is the client. Server vs client.
            if (!socket.Accept(handle))
            {
                // A non-empty Result marks an error; RunWorkerCompleted reports the connection as
                // lost in every case.
                e.Result = this.Name + " unable to accept connection, error " + socket.Socket.LastError;
                return;
            }

            while (!e.Cancel)
            {
                byte[] rcvdBuffer = new byte[512];
                int nBytes = 0;

                // Cancellation is sampled before the pass, so the loop ends only after the current
                // read and processing finish.
                e.Cancel = bw.CancellationPending;

                // The socket lock covers both the queue flush and the read, so the two never
                // overlap.
                lock (socket)
                {
                    // all clear to write
                    if (socket.Socket.IsWritable)
                    {
                        // Dump the queue to the client; each message is taken off under the
                        // queue's lock and written outside it.
                        while (true)
                        {
                            byte[] msg;
                            lock (xmitQueue)
                            {
                                if (xmitQueue.Count == 0)
                                    break;
                                msg = xmitQueue.Dequeue();
                            }
                            socket.Write(msg);
                        }
                    }

                    // data has arrived, get it and process
                    if (socket.Socket.IsReadable)
                    {
                        nBytes = socket.Read(rcvdBuffer);
                        
                        // A zero-byte read means the client closed the connection, and -1 means
                        // the read failed; both end the worker.
                        if (nBytes == 0)
                        {
                            e.Result = (this.Name + " " + "Port closed by client") ;
                            return;
                        }
                        else if (nBytes == -1)
                        {
                            e.Result = (this.Name + " " + "socket read failed, error " + socket.Socket.LastErrorString);
                            return;
                        }
                    }
                }

                // Process the received incoming characters
                for (int i = 0; i < nBytes; i++)
                {
                    switch (state)
                    {
                        case 0: // Find 0x0206 pattern
                            if (rcvdBuffer[i] == 0x02)
                                state = 1;  
                            break;
                        case 1:
                            if (rcvdBuffer[i] == 0x06)
                                state = 2;
                            else
                                state = 0;
                            break;
                        case 2: // We are at the command byte
                            // See if we can make a remote message
                            rcvdMessage = MakeRemoteMessage(rcvdBuffer[i]);

                            // valid command
                            if (rcvdMessage != null)
                            {
                                state = 3;
                            }
                            // invalid command
                            else
                            {
                                state = 0;
                            }

                            break;
                        case 3:
                            rcvdMessage.MakeReceiveBuffer(rcvdBuffer[i]);        // First count byte
                            state = 4;
                            break;
                        case 4:
                            RemoteMessage.RcvStatus rcvStatus = rcvdMessage.AddByteToRcvBuffer(rcvdBuffer[i]);

                            if (rcvStatus == RemoteMessage.RcvStatus.COMPLETE)
                            {
                                // The message is decoded through ProgressChanged on the thread
                                // that created the worker; it goes with the report, as the next
                                // frame may replace rcvdMessage before the decode runs.
                                bw.ReportProgress(0, rcvdMessage);           // decode, otherwise error or incomplete
                                state = 0;
                            }
                            else if (rcvStatus == RemoteMessage.RcvStatus.ERROR)
                            {
                                state = 0;
                            }

                            break;                        
                    }
                }
            }
            socket.Socket.Disconnect();         // All done
            // An empty Result marks a cancel requested by the user, as distinct from an error
            // text.
            e.Result = string.Empty;            // Special case of a blank string means the user cancelled
        }

        /// <summary>
        /// Decode the message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void remoteIPbw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ((RemoteMessage)e.UserState).DecodeMessage();
        }

        public override void Dispose()
        {
            // Stop the background worker
            remoteIPbw.CancelAsync();        
            base.Dispose();
        }
    
        /// <summary>
        /// Send data to the remote site
        /// </summary>
        /// <param name="buf"></param>
        public override void SendDataToRemote(byte[] buf)
        {
            // The base class handles the data before it is queued; the bytes reach the socket only
            // on the worker's next writable pass.
            base.SendDataToRemote(buf);
            lock (this.xmitQueue)
            {
                this.xmitQueue.Enqueue(buf);
            }

        }

        void remoteIPbw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {            
            // This runs after every worker exit, whether from cancel, client close or error.
            ConnectionIsLost();
        }
    }
}
