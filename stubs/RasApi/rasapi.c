/* Stand-in for the Windows dial-up (RAS) functions of rasapi32.dll and the two WinINet
 * functions of wininet.dll that Galtebex.Utilities.NetworkMonitor calls. Mono has neither,
 * so GaltebexUtilities.dll.config maps both DLLs to this library (libRasApi.so), built by
 * 006_GaltebexUtilities' project. This machine has no dial-up: there are no phonebook
 * entries and no RAS connections, dialling fails, and the internet is reached over a LAN. */

#define ERROR_INVALID_HANDLE 6
#define ERROR_CANNOT_FIND_PHONEBOOK_ENTRY 623
#define INTERNET_CONNECTION_LAN 0x02

int RasEnumConnectionsA(void *rasconn, int *cb, int *connections)
{
    *connections = 0;
    return 0;
}

unsigned int RasEnumEntries(const char *reserved, const char *phonebook, void *entries,
                            int *cb, int *count)
{
    *cb = 0;
    *count = 0;
    return 0;
}

unsigned int RasGetConnectionStatistics(void *hrasconn, void *stats)
{
    return ERROR_INVALID_HANDLE;
}

unsigned int RasHangUp(void *hrasconn)
{
    return hrasconn ? 0 : ERROR_INVALID_HANDLE;
}

int InternetDial(void *hwnd, const char *connectoid, unsigned int flags, int *connection,
                 unsigned int reserved)
{
    *connection = 0;
    return ERROR_CANNOT_FIND_PHONEBOOK_ENTRY;
}

int InternetGetConnectedState(int *description, int reserved)
{
    *description = INTERNET_CONNECTION_LAN;
    return 1;
}
