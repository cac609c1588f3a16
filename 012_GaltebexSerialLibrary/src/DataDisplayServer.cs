/*
 * Runs a TCP server on local port 22101 that sends queued text lines to one connected client at a
 * time. Any code calls the static QueString to add a line, and the constructor's background worker
 * owns the listening socket and drains the queue. The queue is static and shared under a lock by
 * both sides. The constructor replaces the queue, so QueString relies on an instance having been
 * built first. Lines build up while no client is connected and go out once one connects.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SocketTools;

namespace Galtebex.SerialLibrary
{
    public class DataDisplayServer
    {
        private static Queue<string> displayMessageQueue;
        private SocketWrench displayMessageServer;
        private BackgroundWorker bw;

        public DataDisplayServer()
        {
            displayMessageQueue = new Queue<string>();
            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerAsync();

        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            displayMessageServer = new SocketWrench();
            displayMessageServer.Protocol = SocketWrench.SocketProtocol.TCP_PROTOCOL_TCP;
            displayMessageServer.LocalPort = 22101;
            displayMessageServer.Blocking = true;
            displayMessageServer.Timeout = 10;

            // Accept runs in blocking mode with the Timeout set, so each pass serves only the
            // client it accepted, until that socket reports any error.
            while (!e.Cancel)
            {
                if (displayMessageServer.Listen() == true)
                {
                    SocketWrench clientSocket = new SocketWrench();
                    clientSocket.Timeout = 10;
                    if (clientSocket.Accept(displayMessageServer.Handle) == true)
                    {
                        //client has connected
                        while (clientSocket.LastError == SocketWrench.ErrorCode.SOCKT_ERROR_NONE)
                        {
                            string message = "";
                            lock (displayMessageQueue)
                            {
                                if (displayMessageQueue.Count > 0)
                                {
                                    message = displayMessageQueue.Dequeue(); //get the data from the Queue
                                }
                            }

                            // One message goes out per 20 ms pass, so a client gets at most 50
                            // lines a second. A message dequeued while the socket isn't writable
                            // is not sent.
                            if (message.Length > 0 && clientSocket.IsWritable)
                            {
                                clientSocket.Write(message);
                            }
                            System.Threading.Thread.Sleep(20);
                        }
                    }
                    // After a timeout the pending lines are discarded, so the next client sees
                    // only lines queued from then on.
                    if (clientSocket.LastError == SocketWrench.ErrorCode.SOCKT_ERROR_TIMEDOUT)
                    {
                        lock (displayMessageQueue)
                        {
                            displayMessageQueue.Clear();
                            try
                            {
                                displayMessageQueue.TrimExcess();
                            }
                            catch { }
                        }
                    }
                    clientSocket.Shutdown(SocketWrench.ShutdownOptions.SOCKT_SHUTDOWN_BOTH);
                }
                System.Threading.Thread.Sleep(10);
            }

        }

        public static void QueString(string str)
        {
            lock (displayMessageQueue)
            {
                displayMessageQueue.Enqueue(str);
            }
        }
    }
}
