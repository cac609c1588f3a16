/*
 * Loads the program's options from the "OPTIONS" section of the current settings file into static
 * fields and exposes them through static properties. It also keeps a shared list of serial ports
 * that no configured feature has claimed. LoadOptions reads each value through CurrentIniFile with
 * a default for every key, then calls InitializeCOMPortOptions, which rebuilds the free-port list
 * from the system's ports minus the ones named in the loaded settings. Most properties are
 * read-only; some setters write the new value back to the settings file, and several raise
 * missionFileChanged so other code can tell the settings differ from disk. MissionFileName changes
 * which file CurrentIniFile points at, but it does not reload the fields, which keep their values
 * until LoadOptions runs again.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

using Galtebex.GeoConversion;

namespace Galtebex.Utilities
{
    public partial class OptionsDialog : Form
    {

        //this method needs to be called when the options file is loaded
        public static void LoadOptions()
        {
            // All reads below go through this one object, so they come from whichever file
            // MissionFileName last selected, or from the product-named fallback that
            // CurrentIniFile creates when no file is open.
            var iniFile = CurrentIniFile;
            
            // Section is state held by the shared ini object, so it is set once here and each key
            // below is read from the OPTIONS section.
            iniFile.Section = "OPTIONS";

            // The second argument of each Get…Val call is the default given to the ini reader for
            // that key, such as a 500 polling interval and a 3000 IP response time.
            pollingInterval = iniFile.GetIntVal("POLLTIME", 500);
            ipResponseTime = iniFile.GetIntVal("IPTIME", 3000);
            // Enums are stored as their integer values and cast back. A stored number that matches
            // no member still casts without error and gives an unnamed enum value.
            timeFormat = (TimeFormatEnum)iniFile.GetIntVal("TIMEFORMAT", (int)TimeFormatEnum.TWENTY_FOUR);
            timeZone = (TimeZoneEnum)iniFile.GetIntVal("TIMEZONE", (int)TimeZoneEnum.UTC);
            ipConnectTime = iniFile.GetIntVal("IPCONNECTTIME", 5000);
            polledDFResponseTime = iniFile.GetIntVal("DFTIME", 300);
            polledRXResponseTime = iniFile.GetIntVal("RXTIME", 1000);
            numberOfBearingLinesToDisplay = iniFile.GetIntVal("NBEARINGS", 1);
            // The default estimate count is maxMobileSites, which the color array initializer
            // further down fixes at 10.
            numberOfEstimatedPositionsToDisplay = iniFile.GetIntVal("NESTIMATES", maxMobileSites);
            mobileBleedTime = iniFile.GetIntVal("BLEEDTIME", 400);
            // One flag sets the format for both positions and angles, through GeoFormat and
            // AngleFormat.
            displayMinutes = iniFile.GetBoolVal("DISPMIN", false);
            // Colors are stored as the 32-bit ARGB integer from ToArgb and rebuilt with FromArgb,
            // so the stored number carries alpha as well as red, green and blue.
            estimateColor = Color.FromArgb(iniFile.GetIntVal("ESTCOLOR", Color.Black.ToArgb()));
            updatedEstimateColor = Color.FromArgb(iniFile.GetIntVal("UPDATECOLOR", Color.Blue.ToArgb()));
            averageEstimateColor = Color.FromArgb(iniFile.GetIntVal("AVGESTCOLOR", Color.Magenta.ToArgb()));
            virtualSiteColor = Color.FromArgb(iniFile.GetIntVal("VCOLOR", Color.LightGreen.ToArgb()));
            // The stored integer is divided by a million, so the default 156600000 becomes 156.6.
            // The key is read with GetIntVal, so only whole numbers are taken from the file.
            radioModemFrequency = ((double)iniFile.GetIntVal("RMFREQ", 156600000)) / 1e6;
            // "NONE" stands for no port. When InitializeCOMPortOptions passes it to RemoveCOMPort,
            // it matches nothing in the system list, so no port is withdrawn.
            radioModemCOMPort = iniFile.GetStrVal("RMPORT", "NONE");
            radioModemEnabled = iniFile.GetBoolVal("RMENABLED", false);
            radioModemPollingInterval = iniFile.GetIntVal("RMPOLLINTERVAL", 5000);
            radioModemSlotTime = iniFile.GetIntVal("RMSLOTTIME", 300);
            // The count key tells how many numbered REMCOMPORT keys follow. With a count of 2 the
            // loop reads REMCOMPORT0 and REMCOMPORT1, and zero or a negative count leaves the list
            // empty.
            int numRemComPorts = iniFile.GetIntVal("NUMREMCOMPORTS", 0);
            // The list is rebuilt on every load, so ports from an earlier settings file do not
            // carry over. InitializeCOMPortOptions iterates it and needs it to be non-null.
            remoteEnabledCOMPorts = new List<string>();
            for (int i = 0; i < numRemComPorts; i++)
            {
                remoteEnabledCOMPorts.Add(iniFile.GetStrVal("REMCOMPORT" + i.ToString(), "NONE"));
            }

            // Read as a double, unlike the other numeric keys. The NetworkFrequency setter writes
            // this same LASTFREQ key, but only the value read here reaches lastFrequency.
            lastFrequency = iniFile.GetDoubleVal("LASTFREQ", 100);
            // The TCP server port comes from the REMIPSERVERPORT key. Its default of 2102 is also
            // the SLAVEIPPORT default, and UDPPORT shares its default of 2103 with NETWORKIPPORT.
            tcpServerPort = iniFile.GetIntVal("REMIPSERVERPORT", 2102);
            remoteIPServerEnabled = iniFile.GetBoolVal("REMIPSERVEREN", false);
            tcpServerEnabled = iniFile.GetBoolVal("TCPSERVERENABLED", false);
            udpServerEnabled = iniFile.GetBoolVal("UDPSERVERENABLED", false);
            udpServerPort = iniFile.GetIntVal("UDPPORT", 2103);

            // Base folder for the folder defaults: Documents, then the application's company name,
            // then its product name, joined with backslashes.
            string userFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + "\\"
                    + System.Windows.Forms.Application.CompanyName + "\\" + System.Windows.Forms.Application.ProductName;

            // The master logging flag defaults to off, while the three kinds of logging under it
            // default to on.
            loggingEnabled = iniFile.GetBoolVal("LOGFILEEN", false);
            bearingLoggingEnabled = iniFile.GetBoolVal("BEARINGLOGEN", true);
            positionLoggingEnabled = iniFile.GetBoolVal("POSLOGEN", true);
            textMessageLoggingEnabled = iniFile.GetBoolVal("TEXTLOGEN", true);
            logFileType = (LogFileTypePref)iniFile.GetIntVal("LOGFILETYPE", (int)LogFileTypePref.DAILY);
            // A folder read from the ini file can point anywhere, and only the fallback lies under
            // userFolder. None of these folders is created here.
            logFileFolder = iniFile.GetStrVal("LOGFILEFOLDER", userFolder + "\\Log");
            // The error folder has no key and is always built from userFolder.
            errorFileFolder = userFolder + "\\Errors";
            screenCaptureFileFolder = iniFile.GetStrVal("SCRNCAPTURE", userFolder + "\\Screens");
            missionFileFolder = iniFile.GetStrVal("MISSION", userFolder + "\\Missions");
            // Assigned through the property rather than the field. Its setter only stores the
            // value.
            PlayBackEnabled = iniFile.GetBoolVal("PLAYBKFILEEN", false);
            playBackFileFolder = iniFile.GetStrVal("PLAYBACKFOLDER", userFolder + "\\PLAYBACK");
            playBackFileType = (LogFileTypePref)iniFile.GetIntVal("PLAYBACKFILETYPE", (int)LogFileTypePref.RUN);

            remoteTimeOut = iniFile.GetIntVal("REMTIMEOUT", 60);
            // The slave settings are read whether or not the slave connection is enabled. Only
            // InitializeCOMPortOptions looks at slaveConnectionEnabled before it uses the port.
            slaveConnectionType = (SlaveConnectionType)iniFile.GetIntVal("SLAVETYPE", (int)SlaveConnectionType.DIRECT);
            slaveConnectionEnabled = iniFile.GetBoolVal("SLAVEENABLED", false);
            slaveCOMPort = iniFile.GetStrVal("SLAVEPORT", "NONE");
            slaveIPPort = iniFile.GetIntVal("SLAVEIPPORT", 2102);
            slaveIPAddress = iniFile.GetStrVal("SLAVEIPADDR", "127.0.0.1");
            slaveURL = iniFile.GetStrVal("SLAVEURL", "");
            slaveURLEnabled = iniFile.GetBoolVal("SLAVEURLENABLED", false);
            slavePhoneNumber = iniFile.GetStrVal("SLAVEPHONENUM", "555-555-5555");
            slaveSetupString = iniFile.GetStrVal("SLAVEPHONESETUP",
                "AT &F &D0 -SMS=1 #VLS=5 $SB38400 &E3 E0  X4 &W");
            slaveName = iniFile.GetStrVal("SLAVENAME", "");
            holdBearing = iniFile.GetBoolVal("HOLDBRG", true);
            holdAverageEstimate = iniFile.GetBoolVal("HOLDAVGEST", true);
            // Stored as whole seconds and wrapped in a TimeSpan, so the default 30 gives a hold of
            // 30 seconds.
            averageEstimateHoldTime = TimeSpan.FromSeconds(iniFile.GetIntVal("AVGESTHOLDTIME", 30));
            showMGRS = iniFile.GetBoolVal("SHOWMGRS", false);
            mgrsPrecision = iniFile.GetIntVal("MGRSPRECISION", 5);
            allowRemoteFrequencySetting = iniFile.GetBoolVal("REMOTEFREQSET", false);
            // The three scan timings are plain integers. Their units are set by the code that
            // reads them, not here.
            scanLingerTime = iniFile.GetIntVal("SCANLINGERTIME", 10);
            scanDwellTime = iniFile.GetIntVal("SCANDWELLTIME", 10);
            scanMonitorTime = iniFile.GetIntVal("SCANMONITORTIME", 3);
            scanEnabled = iniFile.GetBoolVal("SCANENABLED", false);
            scanDwellEnabled = iniFile.GetBoolVal("SCANDWELLENABLED", true);
            // The sound settings are kept as read. An empty file name is accepted even when
            // PLAYSNDENABLED is true.
            playSoundTimeout = iniFile.GetIntVal("PLAYSNDTIMEOUT", 60);
            playSoundInterval = iniFile.GetIntVal("PLAYSNDINTERVAL", 10);
            playSoundFilename = iniFile.GetStrVal("PLAYSNDFILENAME", "");
            playSoundEnabled = iniFile.GetBoolVal("PLAYSNDENABLED", false);
            networkIPPort = iniFile.GetIntVal("NETWORKIPPORT", 2103);
            networkMonitoringEnabled = iniFile.GetBoolVal("NETWORKMONENABLED", false);
            priorityChannelTime = iniFile.GetIntVal("PRIORITYTIME", 30);
            systemSyncTime = iniFile.GetIntVal("SYNCTIME", 500);
            localBlankingTimerInterval = iniFile.GetIntVal("BLANKTIME", 1000);

            //administrator options
            adminOptionEnabled = iniFile.GetStrVal("AEPD", "").Length > 0;
            // Administrator options count as enabled only when the AEPD key holds a non-empty
            // string. AEOW is read as a bit set of AdministratorOptions, and the Admin…EditEnabled
            // properties each test one flag of it.
            adminOptions = (AdministratorOptions)iniFile.GetIntVal("AEOW", 0);

            //mobile options
            configuredAsMobile = iniFile.GetBoolVal("CONFIGUREDASMOBILE", false);
            // Read for every setup, mobile or not, and stored in seconds like AVGESTHOLDTIME.
            bearingHoldTime = TimeSpan.FromSeconds(iniFile.GetIntVal("BRGHOLDTIME", 30));

            // Passes the same ini object to STEncryptor after Section was set to OPTIONS above.
            STEncryptor.GetEncryptionParameters(iniFile);

            // C# requires an array size given with an initializer to be a constant equal to the
            // number of elements, so maxMobileSites + 5 is 15 and maxMobileSites is 10. Every
            // stored color index must fall in 0..14, or the lookups below, in MobileBeaconColor
            // and in MobileFixedSiteColor throw IndexOutOfRangeException.
            mobileAvailableColors = new Color[maxMobileSites + 5] { Color.Black,
                                                             Color.Red,
                                                             Color.Blue,
                                                             Color.Green,
                                                             Color.Cyan,
                                                             Color.Fuchsia,
                                                             Color.Yellow,
                                                             Color.Brown,
                                                             Color.Salmon,
                                                             Color.LimeGreen,
                                                             Color.White,
                                                             Color.Khaki,
                                                             Color.Linen,
                                                             Color.LightBlue,
                                                             Color.Beige
            };
            // The defaults map site i to color i. The array holds ten entries, which matches
            // maxMobileSites, so the loop below never runs past its end.
            mobileSiteColorIndices = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            mobileSiteColors = new Color[maxMobileSites];
            for (int i = 0; i < maxMobileSites; i++)
            {
                // Each site's default is its own index, so with no MSITECOLOR3 key site 3 gets
                // Color.Green, and a stored 10 would give it Color.White.
                mobileSiteColorIndices[i] = iniFile.GetIntVal("MSITECOLOR" + i.ToString(), mobileSiteColorIndices[i]);
                mobileSiteColors[i] = mobileAvailableColors[mobileSiteColorIndices[i]];
            }
            // Only indices are kept for the beacon and fixed-site colors. The properties look the
            // Color up on each read.
            mobileBeaconColorIndex = iniFile.GetIntVal("MBEACONCOLOR", 0);
            mobileFixedSiteColorIndex = iniFile.GetIntVal("MFIXEDCOLOR", 0);
            mobileSiteSize = iniFile.GetIntVal("MSITESIZE", 22);
            mobileReceiver = iniFile.GetIntVal("MRECEIVER", 672);
            mobileICOMReceiverID = iniFile.GetIntVal("MICOMRECEIVERID", 74);
            compassDisabled = iniFile.GetBoolVal("COMPASSDISABLED", false);
            centerBearingDisplayOnSite = iniFile.GetBoolVal("CENTERBDISP", false);
            bearingDisplayBrightness = iniFile.GetIntVal("BEARDISPBRIGHT", 100);
            // The position is stored as separate X and Y keys, which the BearingDisplayLocation
            // setter writes back.
            bearingDisplayLocation = new Point(iniFile.GetIntVal("BEARDISPX", 100), iniFile.GetIntVal("BEARDISPY", 100));
            bearingDisplayTransparent = iniFile.GetBoolVal("BEARDISPTRANSPARENT", false);
            bearingDisplayHeight = iniFile.GetIntVal("BEARDISPH", 200);
            bearingDisplayWidth = iniFile.GetIntVal("BEARDISPW", 200);
            // The DF type and its connection settings are read only for a mobile setup. Otherwise
            // those fields keep whatever values they held before this call.
            if (configuredAsMobile)
            {
                mobileDFType = (MobileDFType)iniFile.GetIntVal("MOBILEDFTYPE", (int)MobileDFType.DDF6002);
                // A DDF6002 takes a serial port. Any other type takes the IP address and port pair
                // instead, and the pair that is not used is not read.
                if (mobileDFType == MobileDFType.DDF6002)
                {
                    mobileCOMPort = iniFile.GetStrVal("MOBILECOMPORT", "COM1");
                }
                else
                {
                    mobileMPTIPPort = iniFile.GetIntVal("MOBILEMPTIPPORT", 2101);
                    mobileMPTIPAddress = iniFile.GetStrVal("MOBILEMPTIPADDRESS", "10.0.0.100");
                }
            }
            mobileSitePosition = (SitePosition)iniFile.GetIntVal("SITEPOSITION", (int)SitePosition.SITE_ON_MAP);
            autoScrollEnabled = iniFile.GetBoolVal("AUTOSCROLL", false);
            mobileSlaveID = iniFile.GetIntVal("MSLAVEID", 1);

            //audio monitoring
            audioMonitoringPort = iniFile.GetIntVal("AUDIOMONITORINGPORT", 2104);
            audioMonitoringEnabled = iniFile.GetBoolVal("AUDIOMONITORINGENABLED", false);
            // The recording folder has no key. It is created here only when audio monitoring is
            // on, while the other folders are never created in this method.
            audioFileDirectory = userFolder + "\\Recorded Audio";
            if(audioMonitoringEnabled && !Directory.Exists(audioFileDirectory))
            {
                Directory.CreateDirectory(audioFileDirectory);
            }

            gpsTimeEnabled = iniFile.GetBoolVal("GPSTIMEENABLED", false);
            // When GPS time is off, the port is blanked, so GpsCOMPort reads empty instead of a
            // name left from an earlier load.
            if(gpsTimeEnabled)
            {
                gpsCOMPort = iniFile.GetStrVal("GPSCOMPORT", "COM1");
            }
            else
            {
                gpsCOMPort = string.Empty;
            }

            // Must come last, because it reads the port fields and remoteEnabledCOMPorts set
            // above.
            InitializeCOMPortOptions();
        }

        /// <summary>
        /// Rebuilds the free-port list from SerialPort.GetPortNames and takes out each port a
        /// configured feature holds. The radio modem port is removed even when the modem is
        /// disabled, while the slave, mobile and GPS ports are removed only when their feature is
        /// on. Removing "NONE", an empty string or a name the system does not report does nothing.
        /// It iterates remoteEnabledCOMPorts, so LoadOptions, which builds that list, must have run
        /// first.
        /// </summary>
        public static void InitializeCOMPortOptions()
        {
            availableCOMPorts = new System.Collections.Generic.List<string>();
            availableCOMPorts.AddRange(SerialPort.GetPortNames());
            RemoveCOMPort(radioModemCOMPort);
            if(slaveConnectionEnabled)
            {
                RemoveCOMPort(slaveCOMPort);
            }
            foreach (string s in remoteEnabledCOMPorts)
            {
                RemoveCOMPort(s);
            }
            // configuredAsMobile is tested first because LoadOptions refreshes mobileDFType and
            // mobileCOMPort only in a mobile setup.
            if (configuredAsMobile && mobileDFType == MobileDFType.DDF6002)
            {
                RemoveCOMPort(mobileCOMPort);
            }
            if(gpsTimeEnabled)
            {
                RemoveCOMPort(gpsCOMPort);
            }
            
        }

        /// <summary>
        /// Adds a name without duplicates. Unlike AddCOMPort, this accepts any name, not only ones
        /// containing "COM" or "/dev/tty".
        /// </summary>
        public static void AddToComPortList(string comportName)
        {
            // List.Contains compares with ordinal, case-sensitive equality, so "com3" and "COM3"
            // count as different names.
            if(!availableCOMPorts.Contains(comportName))
            {
                availableCOMPorts.Add(comportName);
            }
        }
        

        /// <summary>
        /// Returns a freed port to the list. Null, duplicates and names without "COM" or "/dev/tty", such as
        /// "NONE", are ignored.
        /// </summary>
        public static void AddCOMPort(string cPort)
        {
            // The null test comes first, so Contains and StartsWith are never called on null. Both
            // text tests are case-sensitive, and "COM" may appear anywhere in the name.
            if ((cPort != null) && (availableCOMPorts.IndexOf(cPort) == -1) && (cPort.Contains("COM") || cPort.StartsWith("/dev/tty")))
            {
                availableCOMPorts.Add(cPort);
            }
        }


        public static void RemoveCOMPort(string cPort)
        {
            // List.Remove deletes only the first match and returns false, without error, when the
            // name is absent, so callers need not check membership first.
            availableCOMPorts.Remove(cPort);
        }

        public static int PollingInterval
        {
            get 
            {
                return pollingInterval;
            }
        }



        public static int IPResponseTime
        {
            get 
            {
                return ipResponseTime;
            }
        }



        public static TimeZoneEnum TimeZone
        {
            get 
            {
                return timeZone;
            }
        }



        public static TimeFormatEnum TimeFormat
        {
            get 
            {
                return timeFormat;
            }
        }



        public static int IPConnectTime
        {
            get 
            {
                return ipConnectTime;
            }
        }

        public static int PolledDFResponseTime
        {
            get 
            {
                return polledDFResponseTime;
            }
        }


        public static int PolledRXResponseTime
        {
            get 
            {
                return polledRXResponseTime;
            }
        }

        public static int NumberOfBearingLinesToDisplay
        {
            get
            {
                return numberOfBearingLinesToDisplay;
            }
        }
        
    

        public static int NumberOfEstimatedPositionsToDisplay 
        {
            get
            {
                return numberOfEstimatedPositionsToDisplay;
            }
        }

        public static int MobileBleedTime
        {
            get
            {
                return mobileBleedTime;
            }
        }

        public static bool DisplayMinutes
        {
            get 
            {
                return displayMinutes;
            }
        }

        /// <summary>
        /// Both format properties follow the single DISPMIN flag. True selects decimal minutes and
        /// false selects decimal degrees, for positions and angles alike.
        /// </summary>
        public static GeographicalLocation.LocationFormat GeoFormat
        {
            get
            {
                if (displayMinutes)
                {
                    return GeographicalLocation.LocationFormat.DECIMAL_MINUTES;
                }
                else
                {
                    return GeographicalLocation.LocationFormat.DECIMAL_DEGREES;
                }
            }
        }

        public static Angle.AngleFormat AngleFormat
        {
            get
            {
                if (displayMinutes)
                {
                    return Angle.AngleFormat.DECIMAL_MINUTES;
                }
                else
                {
                    return Angle.AngleFormat.DECIMAL_DEGREES;
                }
            }
        }

        public static int SystemSyncTime
        {
            get
            {
                return systemSyncTime;
            }
        }

        public static Color EstimateColor
        {
            get
            {
                return estimateColor;
            }
        }

        public static Color UpdatedEstimateColor
        {
            get
            {
                return updatedEstimateColor;
            }
        }

        public static Color AverageEstimateColor
        {
            get
            {
                return averageEstimateColor;
            }
        }

        public static int LocalBlankingTimerInterval
        {
            get
            {
                return localBlankingTimerInterval;
            }
        }


        /// <summary>
        /// Holds the stored integer divided by 1e6, as worked out in LoadOptions.
        /// </summary>
        public static double RadioModemFrequency
        {
            get
            {
                return radioModemFrequency;
            }
        }

        public static string RadioModemCOMPort
        {
            get
            {
                return radioModemCOMPort;
            }
        }

        public static bool RadioModemEnabled
        {
            get
            {
                return radioModemEnabled;
            }
        }

        /// <summary>
        /// ToArray returns a new array on each read, so callers cannot change the shared list
        /// through it. They change it with AddCOMPort, AddToComPortList and RemoveCOMPort.
        /// </summary>
        public static string[] AvailableCOMPorts
        {
            get
            {
                return availableCOMPorts.ToArray();
            }
        }

        public static int RadioModemPollingInterval
        {
            get
            {
                return radioModemPollingInterval;
            }
        }


        public static int RadioModemSlotTime
        {
            get
            {
                return radioModemSlotTime;
            }
        }

        /// <summary>
        /// Also a fresh copy on each read. The list behind it changes only when LoadOptions runs.
        /// </summary>
        public static string[] RemoteCOMPorts
        {
            get
            {
                return remoteEnabledCOMPorts.ToArray();
            }
        }

        public static int TCPServerPort
        {
            get
            {
                return tcpServerPort;
            }
        }


        public static bool RemoteIPServerEnabled
        {
            get
            {
                return remoteIPServerEnabled;
            }
        }

        public static bool TCPSeverEnabled
        {
            get
            {
                return tcpServerEnabled;
            }
        }

        public static bool UDPServerEnabled
        {
            get
            {
                return udpServerEnabled;
            }
        }

        public static int UDPServerPort
        {
            get
            {
                return udpServerPort;
            }
        }

        
        /// <summary>
        /// A runtime flag only: neither LoadOptions nor this setter touches the ini file.
        /// </summary>
        public static bool DataCollectionRunning
        {
            get
            {
                return dataCollectionRunning;
            }
            set
            {
                dataCollectionRunning = value;
            }
        }

        public static double NetworkFrequency
        {
            get
            {
                // The getter returns the value held in memory, which LoadOptions never sets, so it
                // stays at the field's initial value until the setter runs.
                return networkFrequency;
            }
            set
            {
                networkFrequency = value;
                // Section is reset before the write because it is shared state on the ini object
                // and other code may have moved it.
                CurrentIniFile.Section = "OPTIONS";
                CurrentIniFile.SetVal("LASTFREQ", networkFrequency);
                missionFileChanged = true;
            }
        }

        /// <summary>
        /// Frequency used during last run of the program
        /// </summary>
        public static double LastFrequency
        {
            get
            {
                // lastFrequency keeps the value read at load time, 100 when the key is absent.
                // NetworkFrequency writes update the file but not this field, so the loaded value
                // comes back until LoadOptions runs again.
                if(lastFrequency == 0)
                {
                    return 0.0;
                }
                else
                {
                    return lastFrequency;
                }
            }
        }

        public static bool LoggingEnabled
        {
            get
            {
                return loggingEnabled;
            }
            set
            {
                // The logging setters only mark the mission as changed. They write nothing to the
                // ini file here.
                missionFileChanged = true;
                loggingEnabled = value;
            }
        }

        public static bool PositionLoggingEnabled
        {
            get
            {
                return positionLoggingEnabled;
            }
            set
            {
                missionFileChanged = true;
                positionLoggingEnabled = value;
            }
        }

        public static bool BearingLoggingEnabled
        {
            get
            {
                return bearingLoggingEnabled;
            }
            set
            {
                missionFileChanged = true;
                bearingLoggingEnabled = value;
            }
        }

        public static bool TextMessageLoggingEnabled
        {
            get
            {
                return textMessageLoggingEnabled;
            }
            set
            {
                missionFileChanged = true;
                textMessageLoggingEnabled = value;
            }
        }

        public static LogFileTypePref LogFileType
        {
            get
            {
                return logFileType;
            }
        }

        public static string LogFileFolder
        {
            get
            {
                return logFileFolder;
            }
        }

        public static string ErrorFileFolder
        {
            get
            {
                return errorFileFolder;
            }
        }

        public static string PlayBackFileFolder
        {
            get
            {
                return playBackFileFolder;
            }
        }

        public static Color[] MobileSiteColors
        {
            get
            {
                // Returns the array itself, not a copy, so a caller that changes an element
                // changes the colors every later reader sees.
                return mobileSiteColors;
            }
        }

        public static Color MobileBeaconColor
        {
            get
            {
                // The color is looked up on every read, so an index outside 0..14 from the ini
                // file throws here rather than in LoadOptions.
                return mobileAvailableColors[mobileBeaconColorIndex];
            }
        }

        public static Color MobileFixedSiteColor
        {
            get
            {
                return mobileAvailableColors[mobileFixedSiteColorIndex];
            }
        }

        public static int MobileSiteSize
        {
            get
            {
                return mobileSiteSize;
            }
        }

        public static int MobileICOMReceiverID
        {
            get
            {
                return mobileICOMReceiverID;
            }
        }

        public static bool CompassDisabled
        {
            get
            {
                return compassDisabled;
            }
        }

        public static int MobileSlaveID
        {
            get
            {
                return mobileSlaveID;
            }
        }

        public static SitePosition MobileSitePosition
        {
            get
            {
                return mobileSitePosition;
            }
        }

        public static bool AutoScrollEnabled
        {
            get
            {
                // Reads false whenever the setup is not mobile, whatever the stored flag says.
                return configuredAsMobile && autoScrollEnabled;
            }
            set
            {
                // The change flag is raised only on an actual change, and the value is not written
                // to the ini file here.
                if (autoScrollEnabled != value)
                {
                    autoScrollEnabled = value;
                    missionFileChanged = true;
                }
            }
        }

        public static bool CenterBearingDisplayOnSite
        {
            get
            {
                return centerBearingDisplayOnSite;
            }
            set
            {
                // The setters in this group store the value, set Section to OPTIONS, write the key
                // and flag the mission as changed. CenterBearingDisplayOnSite and
                // BearingDisplayBrightness do this even when the value is unchanged.
                centerBearingDisplayOnSite = value;
                currentIniFile.Section = "OPTIONS";
                currentIniFile.SetVal("CENTERBDISP", centerBearingDisplayOnSite);
                missionFileChanged = true;
            }
        }

        public static int BearingDisplayBrightness
        {
            get { return bearingDisplayBrightness; }
            set
            {
                bearingDisplayBrightness = value;
                currentIniFile.Section = "OPTIONS";
                currentIniFile.SetVal("BEARDISPBRIGHT", bearingDisplayBrightness);
                missionFileChanged = true;
            }
        }

        public static Point BearingDisplayLocation
        {
            get
            {
                return bearingDisplayLocation;
            }
            set
            {
                bearingDisplayLocation = value;
                // While the display is centered on the site, a new location is kept only in
                // memory, so the saved X and Y stay at the last location set while it was not
                // centered.
                if (!centerBearingDisplayOnSite)
                {
                    currentIniFile.Section = "OPTIONS";
                    currentIniFile.SetVal("BEARDISPX", bearingDisplayLocation.X);
                    currentIniFile.SetVal("BEARDISPY", bearingDisplayLocation.Y);
                    missionFileChanged = true;
                }
            }
        }


        public static bool BearingDisplayTransparent
        {
            get
            {
                return bearingDisplayTransparent;
            }
            set
            {
                // Equal values are skipped, so a repeated assignment neither rewrites the file nor
                // raises the change flag. The width and height setters below do the same.
                if (value != bearingDisplayTransparent)
                {
                    bearingDisplayTransparent = value;
                    currentIniFile.Section = "OPTIONS";
                    currentIniFile.SetVal("BEARDISPTRANSPARENT", bearingDisplayTransparent);
                    missionFileChanged = true;
                }
            }
        }


        public static int BearingDisplayWidth
        {
            get
            {
                return bearingDisplayWidth;
            }
            set
            {
                if (bearingDisplayWidth != value)
                {
                    bearingDisplayWidth = value;
                    currentIniFile.Section = "OPTIONS";
                    currentIniFile.SetVal("BEARDISPW", bearingDisplayWidth);
                    missionFileChanged = true;
                }
            }
        }

        public static int BearingDisplayHeight
        {
            get
            {
                return bearingDisplayHeight;
            }
            set
            {
                if (bearingDisplayHeight != value)
                {
                    bearingDisplayHeight = value;
                    currentIniFile.Section = "OPTIONS";
                    currentIniFile.SetVal("BEARDISPH", bearingDisplayHeight);
                    missionFileChanged = true;
                }
            }
        }

        public static int MobileReceiver
        {
            get
            {
                return mobileReceiver;
            }
        }

        public static int MaxMobileSites
        {
            get
            {
                return maxMobileSites;
            }
        }

        public static string MobileCOMPort
        {
            get
            {
                return mobileCOMPort;
            }
        }

        public static MobileDFType MobileDFKind
        {
            get
            {
                return mobileDFType;
            }
        }

        public static string MobileMPTIPAddress
        {
            get
            {
                return mobileMPTIPAddress;
            }
        }

        public static int MobileMPTIPPort
        {
            get
            {
                return mobileMPTIPPort;
            }
        }

        public static string GpsCOMPort
        {
            get
            {
                return gpsCOMPort;
            }
        }

        public static bool GpsTimeEnabled
        {
            get
            {
                return gpsTimeEnabled;
            }
        }

        public static bool EsriLicenseInstalled
        {
            get
            {
                return esriLicenseInstalled;
            }
            set
            {
                esriLicenseInstalled = value;
            }
        }

        public static bool MissionFileChanged
        {
            get
            {
                return missionFileChanged;
            }
            set
            {
                // Many setters in this file set it to true, and nothing in this file sets it back
                // to false.
                missionFileChanged = value;
            }
        }

        public static string ScreenCaptureFileFolder
        {
            get
            {
                return screenCaptureFileFolder;
            }
            set
            {
                // Writes the new path under SCRNCAPTURE. The folder itself is not created.
                screenCaptureFileFolder = value;
                CurrentIniFile.Section = "OPTIONS";
                CurrentIniFile.SetVal("SCRNCAPTURE", value);
                missionFileChanged = true;
            }
        }

        public static string MissionFolder
        {
            get
            {
                return missionFileFolder;
            }
            set
            {
                // Also called by the MissionFileName setter after it opens a new file, so this
                // write goes into that newly opened file.
                missionFileFolder = value;
                CurrentIniFile.Section = "OPTIONS";
                CurrentIniFile.SetVal("MISSION", value);
                missionFileChanged = true;
            }
        }

        public static string MissionFileName
        {
            get
            {
                return missionFileName;
            }
            set
            {
                // Assigning the current name again does nothing, so the ini file is not reopened.
                if (missionFileName != value)
                {
                    missionFileName = value;
                    // A non-empty name is opened as the current ini file. On success the early
                    // return skips the product-named fallback below. If opening throws,
                    // missionFileName still holds the new name while the ini file falls back to
                    // the product file.
                    if (missionFileName.Length > 0)
                    {
                        try
                        {
                            // currentIniFile is replaced before MissionFolder is assigned, so the
                            // MISSION key is written to the new file rather than the old one.
                            currentIniFile = new IniFile(missionFileName, false);
                            MissionFolder = Path.GetDirectoryName(value);
                            return;
                        }
                        catch (Exception ) { }
                    }
                    //either name empty or an exception was thrown
                    currentIniFile = new IniFile(System.Windows.Forms.Application.ProductName, true);
                }
            }
        }

        /// <summary>
        /// Deletes the open file only when its path contains "~" anywhere, then clears the name,
        /// which switches CurrentIniFile to the product-named fallback. When the name is already
        /// empty, the setter sees no change and the current ini object stays as it is.
        /// </summary>
        static public void DeleteTemporaryMissionFile()
        {
            if (missionFileName.Contains("~"))
            {
                File.Delete(missionFileName);
            }

            MissionFileName = "";
        }

        public static string MissionName
        {
            get
            {
                if (missionFileName.Length > 0)
                {
                    // Strips the first '.' and the three characters after it from the file name,
                    // then drops the first character when the name holds "~" anywhere. For example
                    // "~Run1.abc" gives "~Run1" and then "Run1". The name needs a '.' followed by
                    // at least three characters, or Remove throws ArgumentOutOfRangeException.
                    int pivot = Path.GetFileName(MissionFileName).IndexOf('.');
                    string name = Path.GetFileName(MissionFileName).Remove(pivot, 4);
                    if (name.Contains("~"))
                    {
                        return name.Remove(0, 1);
                    }
                    else
                    {
                        return name;
                    }
                }
                else
                {
                    return "";
                }
            }
        }

        public static IniFile CurrentIniFile
        {
            get
            {
                // Creates the ini object on first use: from the mission file when a name is set,
                // otherwise from the product name. An exception from opening the mission file is
                // not caught here, unlike in the MissionFileName setter.
                if(currentIniFile == null)  //this shouldn't happen. just checking to prevent crash
                {
                    if (missionFileName.Length > 0)
                    {
                        currentIniFile = new IniFile(missionFileName, false);
                    }
                    else
                    {
                        currentIniFile = new IniFile(System.Windows.Forms.Application.ProductName, true);
                    }
                }
                return currentIniFile;
            }
        }

        public static LogFileTypePref PlayBackFileType
        {
            get
            {
                return playBackFileType;
            }
        }

        public static bool PlayBackEnabled
        {
            get
            {
                return playBackEnabled;
            }
            set
            {
                playBackEnabled = value;
            }
        }


        public static int RemoteTimeOut
        {
            get
            {
                return remoteTimeOut;
            }
        }

        public static SlaveConnectionType SlaveConnection
        {
            get
            {
                return slaveConnectionType;
            }
        }

        public static bool SlaveConnectionEnabled
        {
            get
            {
                return slaveConnectionEnabled;
            }
        }

        public static string SlaveCOMPort
        {
            get 
            { 
                return slaveCOMPort; 
            }
        }

        public static string SlaveIPAddress
        {
            get
            {
                return slaveIPAddress;
            }
        }

        public static int SlaveIPPort
        {
            get
            {
                return slaveIPPort;
            }
        }

        public static bool SlaveURLEnabled
        {
            get
            {
                return slaveURLEnabled;
            }
        }

        public static string SlaveURL
        {
            get
            {
                return slaveURL;
            }
        }

        public static string SlavePhoneNumber
        {
            get
            {
                return slavePhoneNumber;
            }
        }

        public static string SlaveModeSetupString
        {
            get
            {
                return slaveSetupString;
            }
        }

        public static string SlaveName
        {
            get
            {
                return slaveName;
            }
        }

        public static Color VirtualSiteColor
        {
            get
            {
                return virtualSiteColor;
            }
        }

        public static bool HoldBearing
        {
            get
            {
                return holdBearing;
            }
        }

        public static bool HoldAverageEstimate
        {
            get
            {
                return holdAverageEstimate;
            }
        }

        public static bool ShowMGRS
        {
            get
            {
                return showMGRS;
            }
        }

        public static int MGRSPrecision
        {
            get
            {
                return mgrsPrecision;
            }
        }

        public static bool AllowRemoteFrequencySetting
        {
            get
            {
                return allowRemoteFrequencySetting;
            }
        }

        public static bool ScanEnabled
        {
            get
            {
                return scanEnabled;
            }
        }

        public static bool ScanDwellEnabled
        {
            get
            {
                return scanDwellEnabled;
            }
        }

        public static int ScanMonitorTime
        {
            get
            {
                return scanMonitorTime;
            }
        }

        public static int ScanDwellTime
        {
            get
            {
                return scanDwellTime;
            }
        }

        public static int ScanLingerTime
        {
            get
            {
                return scanLingerTime;
            }
        }

        public static TimeSpan BearingHoldTime
        {
            get
            {
                return bearingHoldTime;
            }
        }

        public static TimeSpan AverageEstimateHoldTime
        {
            get
            {
                return averageEstimateHoldTime;
            }
        }

        public static int PlaySoundTimeout
        {
            get
            {
                return playSoundTimeout;
            }
        }

        public static int PlaySoundInterval
        {
            get
            {
                return playSoundInterval;
            }
        }

        public static string PlaySoundFileName
        {
            get
            {
                return playSoundFilename;
            }
        }

        public static bool PlaySoundEnabled
        {
            get
            {
                return playSoundEnabled;
            }
        }

        public static int PriorityChannelTime
        {
            get
            {
                return priorityChannelTime;
            }
        }

        public static bool NetworkMonitoringEnabled
        {
            get
            {
                return networkMonitoringEnabled;
            }
        }

        public static int NetworkIPPort
        {
            get
            {
                return networkIPPort;
            }
        }

        public static bool AdminOptionEnabled
        {
            get
            {
                return adminOptionEnabled;
            }
        }

        public static bool AudioMonitoringEnabled
        {
            get
            {
                return audioMonitoringEnabled;
            }
        }

        public static int AudioMonitoringPort
        {
            get
            {
                return audioMonitoringPort;
            }
        }

        public static string AudioFileDirectory
        {
            get
            {
                return audioFileDirectory;
            }
        }

        public static bool ConfiguredAsMobile
        {
            get
            {
                return configuredAsMobile;
            }
            set
            {
                configuredAsMobile = value;
                // Changing this does not reread the mobile-only keys. LoadOptions reads
                // MOBILEDFTYPE and its port settings only when it runs with the flag already true.
                missionFileChanged = true;
            }
        }

        public static bool AdminSiteEditEnabled
        {
            get
            {
                // The password dialog appears only when this area's bit is set in AEOW, an admin
                // password is stored and no password has been entered yet. In every other case
                // editing is allowed. Each read that meets those conditions opens a modal dialog,
                // so reading the property twice can prompt twice.
                if ((adminOptions & AdministratorOptions.SiteEditing) != 0 &&
                    adminOptionEnabled && !PasswordEntryForm.PasswordEntered)
                {
                    PasswordEntryForm passwordEntry = new PasswordEntryForm(GetAdminPassword());
                    // Only an OK result grants access. Cancelling or closing the dialog returns
                    // false.
                    return (passwordEntry.ShowDialog() == DialogResult.OK);
                }
                return true;
            }
        }

        public static bool AdminChannelEditEnabled
        {
            get
            {
                // The same gate as AdminSiteEditEnabled, applied to the ChannelEditing bit.
                if ((adminOptions & AdministratorOptions.ChannelEditing) > 0 && adminOptionEnabled && !PasswordEntryForm.PasswordEntered)
                {
                    PasswordEntryForm passwordEntry = new PasswordEntryForm(GetAdminPassword());
                    return (passwordEntry.ShowDialog() == DialogResult.OK);
                }
                return true;
            }
        }

        public static bool AdminDFEditEnabled
        {
            get
            {
                // The same gate, applied to the DFSettings bit.
                if ((adminOptions & AdministratorOptions.DFSettings) > 0 && adminOptionEnabled && !PasswordEntryForm.PasswordEntered)
                {
                    PasswordEntryForm passwordEntry = new PasswordEntryForm(GetAdminPassword());
                    return (passwordEntry.ShowDialog() == DialogResult.OK);
                }
                return true;
            }
        }

        public static bool AdminMapMenuEditEnabled
        {
            get
            {
                // The same gate, applied to the MapMenu bit.
                if ((adminOptions & AdministratorOptions.MapMenu) > 0 && adminOptionEnabled && !PasswordEntryForm.PasswordEntered)
                {
                    PasswordEntryForm passwordEntry = new PasswordEntryForm(GetAdminPassword());
                    return (passwordEntry.ShowDialog() == DialogResult.OK);
                }
                return true;
            }
        }
    }
}
