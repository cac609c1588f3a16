// Stand-in for SocketTools.SocketWrench, the commercial Windows socket component that every TCP
// and UDP link of the program goes through. It cannot be had here, so this is a small working
// replacement over System.Net.Sockets, written from the program's own calls and holding only
// the members they use. With Blocking = false the events are raised on the thread that created
// the socket (the UI thread), as the callers expect.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SocketTools
{
    public class SocketWrench : IDisposable
    {
        public enum SocketProtocol
        {
            TCP = 0, TCP_PROTOCOL_TCP = 0, SOCKET_PROTOCOL_TCP = 0, TcpProtocolDefault = 0,
            UDP = 1, PROTOCOL_UDP = 1
        }

        public enum SocketStatus
        {
            NotConnected = 0, SOCKET_STATUS_IDLE = 0, SocketConnectionIdle = 0,
            Connecting, Connected, Listening, Closed
        }

        [Flags]
        public enum SocketOptions { None = 0, SocketKeepalive = 1, optAcceptReuseAddress = 2 }

        public enum ShutdownOptions { SOCKT_SHUTDOWN_BOTH = 2 }

        /// <summary>
        /// Winsock numbers; other socket errors keep their own number.
        /// </summary>
        public enum ErrorCode
        {
            SOCKT_ERROR_NONE = 0,
            WSAEINTR = 10004,
            WSAEACCES = 10013,
            WSAEWOULDBLOCK = 10035,
            WSAECONNABORTED = 10053,
            WSAENOTCONN = 10057,
            SOCKT_ERROR_TIMEDOUT = 10060
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorCode Error;
            public string Description;
            public ErrorEventArgs(ErrorCode error, string description) { Error = error; Description = description; }
        }

        public class AcceptEventArgs : EventArgs
        {
            public int Handle;
            public AcceptEventArgs(int handle) { Handle = handle; }
        }

        public delegate void OnErrorEventHandler(object sender, ErrorEventArgs e);
        public delegate void OnAcceptEventHandler(object sender, AcceptEventArgs e);

        public event EventHandler OnConnect;
        public event EventHandler OnDisconnect;
        public event EventHandler OnRead;
        public event OnErrorEventHandler OnError;
        public event OnAcceptEventHandler OnAccept;

        // Handles cross threads as plain ints: a listening socket, or a connection the listener
        // took in for an OnAccept handler, waiting for Accept(handle).
        private static readonly Dictionary<int, Socket> handles = new Dictionary<int, Socket>();
        private static readonly List<Socket> listeners = new List<Socket>();
        private static int nextHandle = 1;

        private readonly SynchronizationContext context;
        private Socket socket;
        private int handle = -1;
        private IPEndPoint peer;
        private bool blocking;

        /// <summary>
        /// Off by default: the socket then raises its events, and reads and writes do not wait.
        /// </summary>
        public bool Blocking
        {
            get { return blocking; }
            set
            {
                bool start = blocking && !value;
                blocking = value;
                if (start && socket != null)
                    StartEvents();
            }
        }
        public SocketProtocol Protocol { get; set; }
        public SocketOptions Options { get; set; }
        public bool NoDelay { get; set; }
        public int LocalPort { get; set; }
        /// <summary>Seconds a blocking call waits; 0 waits without limit.</summary>
        public int Timeout { get; set; }
        public string HostAddress { get; set; }
        public string HostName { get; set; }
        public int RemotePort { get; set; }
        public SocketStatus Status { get; private set; }
        public ErrorCode LastError { get; private set; }
        public string LastErrorString { get; private set; }
        public bool IsInitialized { get; private set; }

        public SocketWrench()
        {
            context = SynchronizationContext.Current;
            LastErrorString = "";
            Initialize();
        }

        public bool Initialize()
        {
            IsInitialized = true;
            return true;
        }

        public int Handle { get { return handle; } }
        public string PeerAddress { get { return peer == null ? "" : peer.Address.ToString(); } }
        public bool IsConnected { get { return Status == SocketStatus.Connected; } }
        public bool IsListening { get { return Status == SocketStatus.Listening; } }

        /// <summary>True when data, a closed connection or a pending connection waits.</summary>
        public bool IsReadable { get { return Poll(SelectMode.SelectRead); } }

        public bool IsWritable { get { return (IsConnected || Protocol == SocketProtocol.UDP) && Poll(SelectMode.SelectWrite); } }

        private bool Poll(SelectMode mode)
        {
            Socket s = socket;
            try { return s != null && s.Poll(0, mode); }
            catch (Exception ex) { SetError(ex); return false; }
        }

        private Socket NewSocket()
        {
            Socket s = Protocol == SocketProtocol.UDP
                ? new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
                : new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            if ((Options & SocketOptions.optAcceptReuseAddress) != 0)
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            if ((Options & SocketOptions.SocketKeepalive) != 0 && Protocol != SocketProtocol.UDP)
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            if (Protocol != SocketProtocol.UDP)
                s.NoDelay = NoDelay;
            return s;
        }

        private void Attach(Socket s)
        {
            if (Timeout > 0)
                s.ReceiveTimeout = s.SendTimeout = Timeout * 1000;
            socket = s;
            lock (handles)
            {
                handle = nextHandle++;
                handles[handle] = s;
            }
            LocalPort = ((IPEndPoint)s.LocalEndPoint).Port;
        }

        private void SetError(Exception ex)
        {
            SocketException se = ex as SocketException;
            if (se != null)
                LastError = se.SocketErrorCode == SocketError.TimedOut ? ErrorCode.SOCKT_ERROR_TIMEDOUT : (ErrorCode)(int)se.SocketErrorCode;
            else
                LastError = ErrorCode.WSAENOTCONN;
            LastErrorString = ex.Message;
        }

        private void ClearError()
        {
            LastError = ErrorCode.SOCKT_ERROR_NONE;
            LastErrorString = "";
        }

        public bool Listen()
        {
            return Listen("0.0.0.0", LocalPort);
        }

        /// <summary>
        /// Listening again on a socket that already listens only reports success.
        /// </summary>
        public bool Listen(string address, int port)
        {
            if (IsListening)
                return true;
            return Open(address, port, true);
        }

        public bool Bind(string address, int port)
        {
            Close(SocketStatus.NotConnected);
            return Open(address, port, false);
        }

        private bool Open(string address, int port, bool listen)
        {
            ClearError();
            Socket s = null;
            try
            {
                s = NewSocket();
                s.Bind(new IPEndPoint(IPAddress.Parse(address), port));
                if (listen)
                {
                    s.Listen(5);
                    lock (listeners)
                    {
                        listeners.Add(s);
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(ex);
                // The callers take WSAEACCES for a port held by another program.
                if (ex is SocketException && ((SocketException)ex).SocketErrorCode == SocketError.AddressAlreadyInUse)
                    LastError = ErrorCode.WSAEACCES;
                if (s != null)
                    s.Close();
                return false;
            }
            Attach(s);
            if (listen)
                Status = SocketStatus.Listening;
            StartEvents();
            return true;
        }

        /// <summary>
        /// Takes the connection behind the handle: one an OnAccept handler was given, or the next
        /// one on a listening socket's handle, waiting for it up to Timeout.
        /// </summary>
        public bool Accept(int listenHandle)
        {
            ClearError();
            Socket s;
            lock (handles)
            {
                if (!handles.TryGetValue(listenHandle, out s))
                {
                    LastError = ErrorCode.WSAENOTCONN;
                    LastErrorString = "Invalid socket handle";
                    return false;
                }
                if (!IsListeningSocket(s))
                    handles.Remove(listenHandle);
            }
            try
            {
                if (IsListeningSocket(s))
                {
                    if (Timeout > 0 && !s.Poll(Timeout * 1000000, SelectMode.SelectRead))
                    {
                        LastError = ErrorCode.SOCKT_ERROR_TIMEDOUT;
                        LastErrorString = "The operation has timed out";
                        return false;
                    }
                    s = s.Accept();
                }
            }
            catch (Exception ex)
            {
                SetError(ex);
                return false;
            }
            Protocol = SocketProtocol.TCP;
            s.NoDelay = NoDelay;
            peer = (IPEndPoint)s.RemoteEndPoint;
            Attach(s);
            Status = SocketStatus.Connected;
            StartEvents();
            return true;
        }

        private static bool IsListeningSocket(Socket s)
        {
            lock (listeners)
            {
                return listeners.Contains(s);
            }
        }

        public bool Resolve(string host, ref string address)
        {
            try
            {
                foreach (IPAddress a in Dns.GetHostAddresses(host))
                {
                    if (a.AddressFamily == AddressFamily.InterNetwork)
                    {
                        address = a.ToString();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
            return false;
        }

        /// <summary>
        /// Connects to HostAddress (or HostName) and RemotePort. When not blocking it only starts
        /// the attempt; OnConnect or OnError tells how it ended.
        /// </summary>
        public bool Connect()
        {
            if (Status == SocketStatus.Connecting || Status == SocketStatus.Connected)
                return false;
            Close(SocketStatus.NotConnected);
            ClearError();
            string host = String.IsNullOrEmpty(HostAddress) ? HostName : HostAddress;
            Socket s = NewSocket();
            Status = SocketStatus.Connecting;
            if (Blocking)
                return ConnectTo(s, host);
            ThreadPool.QueueUserWorkItem(delegate
            {
                if (!ConnectTo(s, host))
                {
                    Raise(delegate { if (OnError != null) OnError(this, new ErrorEventArgs(LastError, LastErrorString)); });
                    return;
                }
                Raise(delegate { if (OnConnect != null) OnConnect(this, EventArgs.Empty); });
                StartEvents();
            });
            return true;
        }

        /// <summary>Connects s to host and RemotePort; on a failure the error is set and s closed.</summary>
        private bool ConnectTo(Socket s, string host)
        {
            try
            {
                s.Connect(host, RemotePort);
            }
            catch (Exception ex)
            {
                SetError(ex);
                s.Close();
                Status = SocketStatus.NotConnected;
                return false;
            }
            peer = (IPEndPoint)s.RemoteEndPoint;
            Attach(s);
            Status = SocketStatus.Connected;
            return true;
        }

        /// <summary>Bytes waiting to be read; 0 when the peer has closed, -1 on an error.</summary>
        public int Peek()
        {
            Socket s = socket;
            if (s == null)
                return NotConnected();
            if (!Blocking && s.Available == 0 && !Poll(SelectMode.SelectRead))
                return WouldBlock();
            try
            {
                byte[] buf = new byte[Math.Max(s.Available, 1)];
                int n = s.Receive(buf, SocketFlags.Peek);
                return n == 0 ? 0 : Math.Max(n, s.Available);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return -1;
            }
        }

        public int Read(byte[] buffer)
        {
            return Read(buffer, buffer.Length);
        }

        /// <summary>Returns the bytes read, 0 when the peer has closed, -1 on an error.</summary>
        public int Read(byte[] buffer, int length)
        {
            Socket s = socket;
            if (s == null)
                return NotConnected();
            if (!Blocking && s.Available == 0 && !Poll(SelectMode.SelectRead))
                return WouldBlock();
            try
            {
                return s.Receive(buffer, 0, Math.Min(length, buffer.Length), SocketFlags.None);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return -1;
            }
        }

        public int ReadFrom(byte[] buffer, ref string address, ref int port)
        {
            Socket s = socket;
            if (s == null)
                return NotConnected();
            if (!Blocking && s.Available == 0)
                return WouldBlock();
            try
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n = s.ReceiveFrom(buffer, ref from);
                address = ((IPEndPoint)from).Address.ToString();
                port = ((IPEndPoint)from).Port;
                return n;
            }
            catch (Exception ex)
            {
                SetError(ex);
                return -1;
            }
        }

        public int Write(byte[] buffer)
        {
            return Write(buffer, buffer.Length);
        }

        public int Write(string text)
        {
            return Write(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>Returns the bytes written, -1 on an error.</summary>
        public int Write(byte[] buffer, int length)
        {
            Socket s = socket;
            if (s == null)
                return NotConnected();
            try
            {
                return s.Send(buffer, 0, length, SocketFlags.None);
            }
            catch (Exception ex)
            {
                SetError(ex);
                return -1;
            }
        }

        public int WriteTo(byte[] buffer, string address, int port)
        {
            return WriteTo(buffer, buffer.Length, address, port);
        }

        /// <summary>Sends one datagram; an unbound socket is bound to any free port first.</summary>
        public int WriteTo(byte[] buffer, int length, string address, int port)
        {
            try
            {
                if (socket == null)
                {
                    Socket s = NewSocket();
                    s.Bind(new IPEndPoint(IPAddress.Any, 0));
                    Attach(s);
                    StartEvents();
                }
                return socket.SendTo(buffer, 0, length, SocketFlags.None, new IPEndPoint(IPAddress.Parse(address), port));
            }
            catch (Exception ex)
            {
                SetError(ex);
                return -1;
            }
        }

        private int NotConnected()
        {
            LastError = ErrorCode.WSAENOTCONN;
            LastErrorString = "The socket is not connected";
            return -1;
        }

        private int WouldBlock()
        {
            LastError = ErrorCode.WSAEWOULDBLOCK;
            LastErrorString = "The operation would block";
            return -1;
        }

        public void Shutdown(ShutdownOptions how)
        {
            Socket s = socket;
            try
            {
                if (s != null && s.Connected)
                    s.Shutdown(SocketShutdown.Both);
            }
            catch (Exception ex)
            {
                SetError(ex);
            }
            Close(SocketStatus.NotConnected);
        }

        public void Disconnect() { Close(SocketStatus.NotConnected); }

        public void Cancel() { Close(SocketStatus.NotConnected); }

        public void Reset()
        {
            Close(SocketStatus.Closed);
            ClearError();
        }

        public void Dispose() { Close(SocketStatus.Closed); }

        private void Close(SocketStatus status)
        {
            Socket s = socket;
            socket = null;
            Status = status;
            if (s == null)
                return;
            lock (handles)
            {
                handles.Remove(handle);
            }
            lock (listeners)
            {
                listeners.Remove(s);
            }
            handle = -1;
            s.Close();
        }

        /// <summary>
        /// When not blocking, a thread watches the socket and raises OnAccept, OnRead and
        /// OnDisconnect. Each event is handled before the socket is looked at again.
        /// </summary>
        private void StartEvents()
        {
            if (Blocking)
                return;
            Socket s = socket;
            Thread t = new Thread(delegate () { Watch(s); });
            t.IsBackground = true;
            t.Start();
        }

        private void Watch(Socket s)
        {
            try
            {
                while (socket == s && !blocking)
                {
                    if (!s.Poll(50000, SelectMode.SelectRead) || socket != s)
                        continue;
                    if (IsListeningSocket(s))
                    {
                        Socket c = s.Accept();
                        int h;
                        lock (handles)
                        {
                            h = nextHandle++;
                            handles[h] = c;
                        }
                        Raise(delegate { if (OnAccept != null) OnAccept(this, new AcceptEventArgs(h)); });
                    }
                    else if (s.Available > 0 || s.SocketType == SocketType.Dgram)
                    {
                        if (OnRead == null)
                            Thread.Sleep(20);
                        Raise(delegate { if (OnRead != null) OnRead(this, EventArgs.Empty); });
                    }
                    // Nothing waits: the peer has closed, or the socket's owner has read the data
                    // itself.
                    else if (PeerClosed(s))
                    {
                        // The peer has closed: reads now give 0 until Disconnect closes this end, and
                        // the error tells of it, as to the callers' loops that run until an error.
                        Status = SocketStatus.NotConnected;
                        LastError = ErrorCode.WSAECONNABORTED;
                        LastErrorString = "The connection was closed by the peer";
                        Raise(delegate { if (OnDisconnect != null) OnDisconnect(this, EventArgs.Empty); });
                        return;
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                if (socket != s)
                    return;
                SetError(ex);
                try
                {
                    Raise(delegate { if (OnError != null) OnError(this, new ErrorEventArgs(LastError, LastErrorString)); });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// A peek that does not wait: no byte after a close, none waiting when the owner has read them.
        /// </summary>
        private static bool PeerClosed(Socket s)
        {
            SocketError error;
            s.Blocking = false;
            int n = s.Receive(new byte[1], 0, 1, SocketFlags.Peek, out error);
            s.Blocking = true;
            return n == 0 && error == SocketError.Success;
        }

        /// <summary>
        /// Runs the handler on the creating thread and waits until it has run.
        /// </summary>
        private void Raise(SendOrPostCallback raise)
        {
            if (context == null)
            {
                raise(null);
                return;
            }
            ManualResetEvent done = new ManualResetEvent(false);
            context.Post(delegate { try { raise(null); } finally { done.Set(); } }, null);
            done.WaitOne();
        }
    }
}
