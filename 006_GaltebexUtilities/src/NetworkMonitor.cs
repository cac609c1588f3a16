/*
 * Dials a Windows dial-up connection through RAS and WinINet, watches it, and hangs it up,
 * reporting outcomes through three static events. ConnectToInternet picks a phonebook entry,
 * asking the user through RASSelectionDlg when there are several. A BackgroundWorker then dials
 * that entry and polls RasEnumConnections until the link is up or about five seconds pass. After a
 * success, a second worker polls every 100 ms until the link drops or CloseConnection cancels it,
 * and hangs up on cancellation. All steps read and write the one static connectionParams record
 * that holds the handle, entry name and status. The file also declares the interop structures and
 * two plain playback record structs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GUID = System.Guid;

namespace Galtebex.Utilities
{
    /// <summary>
    /// Every member is static, so the class is used without an instance and all callers share one
    /// connection state.
    /// </summary>
    public class NetworkMonitor
    {
        #region Win32 DLL calls

        /// <summary>
        /// Only one RASCONN is passed by ref, so the buffer has room for one connection; lpcb
        /// carries the buffer size in bytes and lpcConnections receives the count.
        /// </summary>
        [DllImport("Rasapi32.dll", EntryPoint = "RasEnumConnections", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RasEnumConnections(ref RASCONN lprasconn, ref int lpcb, ref int lpcConnections);
        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        internal static extern UInt32 RasGetConnectionStatistics(IntPtr hRasConn, [In, Out] RasStats lpStatistics);
        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern uint RasHangUp(IntPtr hrasconn);
        [DllImport("rasapi32.dll", CharSet = CharSet.Auto)]
        public static extern uint RasEnumEntries(string reserved, string lpszPhonebook,
            [In, Out] RasEntryName[] lprasentryname, ref int lpcb, out int lpcEntries);

        /// <summary>
        /// A return of 0 means the dial succeeded; lpdwConnection receives a connection number.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        public extern static int InternetDial(IntPtr hwnd, [In] string lpszConnectoid, UInt32 dwFlags, ref int lpdwConnection, UInt32 dwReserved);

        /// <summary>
        /// Description receives connection flags, which this class reads nowhere.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);
        #endregion

        #region Event Delegates

        /// <summary>
        /// The sender argument is the connection name string.
        /// </summary>
        public static event EventHandler ConnectionSucceeded;
        /// <summary>
        /// The sender argument is the name that was dialed.
        /// </summary>
        public static event EventHandler ConnectionFailed;
        /// <summary>
        /// The sender argument is a boxed bool: true when CloseConnection ended the link, false
        /// when the link dropped.
        /// </summary>
        public static event EventHandler ConnectionLost;

        #endregion

        #region Types

        public enum CONNECTION_STATUS
        {
            NO_CONNECTION,
            WAITING_FOR_CONNECTION,
            CONNECTED,
            /// <summary>
            /// Set only while the modal selection dialog is open, so the status getter does not
            /// overwrite it with NO_CONNECTION during that time.
            /// </summary>
            DIAL_UP_DIALOG_DISPLAYED
        };

        private struct CONNECTION_PARAMS
        {
            public IntPtr ConnectedRASHandle;
            public string ConnectionName;
            public CONNECTION_STATUS ConnectionStatus;
        };

        #endregion

        /// <summary>
        /// Reading this property also updates the shared status, so a read can change what later
        /// code sees.
        /// </summary>
        public static CONNECTION_STATUS ConnectionStatus
        {
            set 
            { 
                connectionParams.ConnectionStatus = value; 
            }
            // When WinINet reports a connection, the status becomes CONNECTED. Otherwise a pending
            // dial or an open dialog is kept, and any other state falls back to NO_CONNECTION.
            get 
            {
                int Description;
                bool connectionStatus = InternetGetConnectedState(out Description, 0);
                if (connectionStatus == true)
                {
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.CONNECTED;
                }
                else if ((connectionParams.ConnectionStatus != CONNECTION_STATUS.WAITING_FOR_CONNECTION) &&
                    (connectionParams.ConnectionStatus != CONNECTION_STATUS.DIAL_UP_DIALOG_DISPLAYED))
                {
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
                }

                return connectionParams.ConnectionStatus;
            }
        }

        #region Private Functions

        /// <summary>
        /// Sizes the buffer in two passes. The first call uses a one-entry buffer. If
        /// RasEnumEntries reports more entries, the array is grown to that count and the call is
        /// repeated with the updated lpcb. The return code of RasEnumEntries is ignored, and only
        /// the reported count is used.
        /// </summary>
        private static string[] GetNamesOfRASNetworkConnections()
        {
            int lpcEntries = 1;
            int cb = 0;
            int lpcb = 0;
            RasEntryName[] rasEntryNames = null;

            // figure out size of buffer required
            cb = Marshal.SizeOf(typeof(RasEntryName));
            lpcb = lpcEntries * cb;

            rasEntryNames = new RasEntryName[lpcEntries];
            // RAS reads dwSize from each element to check the structure version, so it must be set
            // before every call.
            rasEntryNames[0].dwSize = cb;

            RasEnumEntries(null, null, rasEntryNames, ref lpcb, out lpcEntries);
            if (lpcEntries > 1)
            {
                // The second pass uses the count and the byte size (lpcb) returned by the first
                // call.
                rasEntryNames = new RasEntryName[lpcEntries];
                for (int i = 0; i < rasEntryNames.Length; i++)
                {
                    rasEntryNames[i].dwSize = cb;
                }

                RasEnumEntries(null, null, rasEntryNames, ref lpcb, out lpcEntries);
            }

            // The result is sized by the array, not by the count. With zero entries the array
            // keeps length 1 and names[0] stays null, which ConnectToInternet then treats as
            // having no entry.
            string[] names = new string[rasEntryNames.Length];
            if (lpcEntries > 0)
            {
                for (int i = 0; i < rasEntryNames.Length; i++)
                {
                    names[i] = rasEntryNames[i].szEntryName;
                }
            }

            return names;
        }

        private static int Connect(string Connection)
        {
            int returnValue = 0;
            // 1 << 1 is 2.
            UInt32 flags = (UInt32) (1 << 1); // use INTERNET_AUTODIAL_FORCE_UNATTENDED flag

            // The connection number written through the ref argument is replaced by the return
            // code, so only the status is kept.
            returnValue = InternetDial(IntPtr.Zero, Connection, flags, ref returnValue, 0);
            if (returnValue == 0)
            {
                connectionParams.ConnectionName = Connection;
            }

            return returnValue;
        }

        /// <summary>
        /// Hangs up the handle stored by UpdateConnectionParams. After the monitor finishes, that
        /// handle is IntPtr.Zero.
        /// </summary>
        public static void Disconnect()
        {
            RasHangUp(connectionParams.ConnectedRASHandle);
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Acts only when the status getter reports NO_CONNECTION; in any other state it returns
        /// that state at once. A return of WAITING_FOR_CONNECTION means a dial has started, and its
        /// outcome arrives later through ConnectionSucceeded or ConnectionFailed.
        /// </summary>
        public static CONNECTION_STATUS ConnectToInternet()
        {
            if (ConnectionStatus == CONNECTION_STATUS.NO_CONNECTION)
            {
                string[] rasConnectionNames = GetNamesOfRASNetworkConnections();
                // Cleared so an earlier name is not redialed when no entry is chosen.
                connectionParams.ConnectionName = "";

                if (rasConnectionNames.Length > 1)
                {
                    if (ConnectionStatus == CONNECTION_STATUS.DIAL_UP_DIALOG_DISPLAYED)
                    {
                        return ConnectionStatus;
                    }

                    RASSelectionDlg rasDlg = new RASSelectionDlg(rasConnectionNames);
                    // The dialog is modal, so the status stays DIAL_UP_DIALOG_DISPLAYED until
                    // ShowDialog returns. It is then reset whether or not an entry was chosen.
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.DIAL_UP_DIALOG_DISPLAYED;
                    if (rasDlg.ShowDialog() == DialogResult.OK)
                    {
                        connectionParams.ConnectionName = rasDlg.SelectedConnection;

                    }
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
                    rasDlg.Dispose();
                }
                else if (rasConnectionNames.Length == 1)
                {
                    connectionParams.ConnectionName = rasConnectionNames[0];
                }

                // An empty name comes from a cancelled dialog. A null name comes from the
                // zero-entry case of GetNamesOfRASNetworkConnections.
                if ((connectionParams.ConnectionName != string.Empty) &&
                    (connectionParams.ConnectionName != null))
                {
                    BackgroundWorker connectBW = new BackgroundWorker();
                    connectBW.DoWork += new DoWorkEventHandler(connectBW_DoWork);
                    connectBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(connectBW_RunWorkerCompleted);
                    connectBW.RunWorkerAsync();
                    // Set after the worker starts. The worker's polling loop keeps running until
                    // UpdateConnectionParams reports CONNECTED.
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.WAITING_FOR_CONNECTION;

                }
                else
                {
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
                }
            }

            return connectionParams.ConnectionStatus;
        }

        /// <summary>
        /// Runs on a worker thread. Its e.Result is 0 on success, -1 when the link never appeared,
        /// or InternetDial's nonzero code.
        /// </summary>
        private static void connectBW_DoWork(object sender, DoWorkEventArgs e)
        {
            int returnVal = Connect(connectionParams.ConnectionName);

            int delayVal = -1;

            if (returnVal == 0)
            {
                // delayVal starts at -1, so the pre-increment gives 0 through 49: at most 50 polls
                // with 100 ms sleeps, about 5 s. Once the status is CONNECTED, && skips the
                // increment, so delayVal stays below 50.
                while ((connectionParams.ConnectionStatus != CONNECTION_STATUS.CONNECTED) && (++delayVal < 50))
                {
                    UpdateConnectionParams();
                    System.Threading.Thread.Sleep(100);
                }

                if (delayVal < 50)
                {
                    e.Result = returnVal;
                }
                else
                {
                    e.Result = -1;
                }
            }
            else
            {
                e.Result = returnVal;
            }
        }

        /// <summary>
        /// Non-null only while a monitor worker exists; CloseConnection uses it.
        /// </summary>
        private static BackgroundWorker monitorBW;
        /// <summary>
        /// BackgroundWorker raises this on the context captured by RunWorkerAsync, normally the UI
        /// thread. An exception thrown in DoWork arrives here as e.Error.
        /// </summary>
        private static void connectBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else
            {
                if ((int)e.Result == 0)
                {
                    if (ConnectionSucceeded != null)
                    {
                        ConnectionSucceeded(connectionParams.ConnectionName, new EventArgs());
                    }

                    // The monitor needs WorkerSupportsCancellation so that CloseConnection's
                    // CancelAsync is allowed.
                    monitorBW = new BackgroundWorker();
                    monitorBW.DoWork += new DoWorkEventHandler(monitorBW_DoWork);
                    monitorBW.WorkerSupportsCancellation = true;
                    monitorBW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(monitorBW_RunWorkerCompleted);
                    monitorBW.RunWorkerAsync();
                }
                else
                {
                    connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
                    if (ConnectionFailed != null)
                    {
                        ConnectionFailed(connectionParams.ConnectionName, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The loop ends in one of two ways. On cancellation it hangs up and sets Result to true;
        /// when the link drops it sets Result to false.
        /// </summary>
        private static void monitorBW_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!e.Cancel)
            {
                if (monitorBW.CancellationPending)
                {
                    e.Cancel = true;
                    // continue re-tests the while condition, which is now false, so the loop
                    // exits.
                    continue;
                }

                UpdateConnectionParams();

                if (connectionParams.ConnectionStatus == NetworkMonitor.CONNECTION_STATUS.NO_CONNECTION)
                {
                    e.Result = false;
                    break;
                }

                System.Threading.Thread.Sleep(100);
            }

            if (e.Cancel)
            {
                Disconnect();
                e.Result = true;
            }
        }

        /// <summary>
        /// When DoWork set e.Cancel, Cancelled is true, and reading e.Result would throw
        /// InvalidOperationException. That is why true is passed directly in that case. The status
        /// and handle are cleared whether or not an error occurred.
        /// </summary>
        private static void monitorBW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else
            {
                if (ConnectionLost != null)
                {
                    ConnectionLost(e.Cancelled ? (object)true : e.Result, new EventArgs());
                }
            }

            connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
            connectionParams.ConnectedRASHandle = IntPtr.Zero;

            monitorBW.Dispose();
            // Nulled so CloseConnection does nothing until the next successful connect creates a
            // new monitor.
            monitorBW = null;
        }

        /// <summary>
        /// Only requests cancellation. The worker hangs up at its next check, within about 100 ms,
        /// and ConnectionLost then fires with true.
        /// </summary>
        public static void CloseConnection()
        {
            if (monitorBW != null)
            {
                monitorBW.CancelAsync();
            }
        }

        /// <summary>
        /// Any nonzero return from RasEnumConnections is treated as no connection.
        /// </summary>
        private static void UpdateConnectionParams()
        {
            int connections = 0;
            int cb;
            UInt32 lastError;
            RASCONN r = new RASCONN();

            // dwSize and cb must both hold the structure size, or RAS rejects the buffer.
            r.dwSize = Marshal.SizeOf(typeof(RASCONN));
            r.hrasconn = IntPtr.Zero;
            cb = Marshal.SizeOf(typeof(RASCONN));

            lastError = (UInt32)RasEnumConnections(ref r, ref cb, ref connections);

            if (lastError != 0)
            {
                connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
                return;
            }

            if (connections > 0)
            {
                // Stores the handle of the connection RAS reported; Disconnect later hangs up this
                // handle.
                connectionParams.ConnectedRASHandle = r.hrasconn;
                connectionParams.ConnectionStatus = CONNECTION_STATUS.CONNECTED;
            }
            else
            {
                connectionParams.ConnectionStatus = CONNECTION_STATUS.NO_CONNECTION;
            }
        }

        #endregion

        #region Private Data members

        /// <summary>
        /// Shared by the UI thread, the connect worker and the monitor worker.
        /// </summary>
        private static CONNECTION_PARAMS connectionParams;

        #endregion

        /// <summary>
        /// Checks to see if there is a dialup application currently active that is internet capable?
        /// </summary>
        public static bool IsDialupConnection
        {
            // Uses the same one-slot enumeration as UpdateConnectionParams but changes no state;
            // an error gives false.
            get
            {
                int connections = 0;
                int cb;
                UInt32 lastError;
                RASCONN r = new RASCONN();

                r.dwSize = Marshal.SizeOf(typeof(RASCONN));
                r.hrasconn = IntPtr.Zero;
                cb = Marshal.SizeOf(typeof(RASCONN));

                lastError = (UInt32)RasEnumConnections(ref r, ref cb, ref connections);

                if (lastError != 0)
                {
                    return false;
                }

                return (connections > 0) ? true : false;
            }
        }
    }

    public struct FixedSitePlaybackRecord
    {
        public string siteName;
        public double latitude, longitude;
        public int color;
        public int width, height;
        public int bearingLineWidth;
    }

    public struct PlaybackRecord
    {
        public DateTime recordTime;
        public Double networkFrequency;
        public string siteType;
        public string siteName;
        public int bearing;
        public int sMeter;
        public double frequency;
        public double latitude, longitude;
        public int heading;
    }

    /// <summary>
    /// Sequential layout with fixed inline strings lets Marshal.SizeOf yield the byte size RAS
    /// checks against dwSize.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct RASCONN
    {
        public int dwSize;
        public IntPtr hrasconn;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string szEntryName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szDeviceType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szPhonebook;
        public int dwSubEntry;
        public GUID guidEntry;
    }

    /// <summary>
    /// Win32 RASENTRYNAME: one phonebook entry as RasEnumEntries fills it; dwSize must hold the
    /// structure's size before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct RasEntryName
    {
        public int dwSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
        public string szEntryName;
        public int dwFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
        public string szPhonebookPath;
    }

    /// <summary>
    /// Win32 RAS_STATS, only named in the RasGetConnectionStatistics declaration, which nothing
    /// calls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class RasStats
    {
    }
}
