/*
 * Writes up to four append-mode log files (bearings, positions, text messages and errors), each
 * held in a static StreamWriter with the file name it was opened under. CheckAndOpenLogFiles
 * builds dated names from OptionsDialog settings through CreateLogFileName and opens the bearing
 * and position writers. The text-message writer is resolved again on every write, and the error
 * writer is opened on the first error. Each Create method keeps an open writer whose name matches;
 * otherwise it closes the old writer and opens the new path through MakeStreamWriter. The Close
 * methods release a writer, delete its file if empty, then try to delete its folder if no files
 * remain.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Galtebex.Utilities
{
	public static class DataLogger
	{
        /// <summary>
        /// Each writer is paired with the name field below it; closing nulls the writer but leaves
        /// the name, so the name still reports the last file opened.
        /// </summary>
        private static StreamWriter logFile = null;
        private static StreamWriter positionLogFile = null;
        private static StreamWriter textMessageLogFile = null;
        private static StreamWriter errorMessageLogFile = null;
        private static string logFileName = null;
        private static string positionFileName = null;
        private static string textMessageFileName = null;
        private static string errorMessageFileName = null;

        /// <summary>
        /// Removes only the first '\r' and the first '\n', so "a\r\nb" becomes "ab" while "a\nb\nc"
        /// becomes "ab\nc".
        /// </summary>
        private static string RemoveCRLF(string inString)
        {
            int locCR = inString.IndexOf('\r');
            if (locCR>=0)  inString=inString.Remove(locCR, 1);
            locCR = inString.IndexOf('\n');
            if(locCR >= 0) inString=inString.Remove(locCR, 1);
            return inString;
        }

        /// <summary>
        /// Uses only the Hours, Minutes, Seconds and Milliseconds components, so whole days are
        /// dropped; 1h 2m 3s 456ms gives seconds 3.456, formatted as "01:02:03.5".
        /// </summary>
        public static string MakeTimeStringForLog(TimeSpan t)
        {
            int seconds = t.Seconds;
            int milliseconds = t.Milliseconds;
            double sec = seconds + milliseconds/1000.0;
            string st = t.Hours.ToString("00") + ":"
                + t.Minutes.ToString("00") + ":"
                + sec.ToString("00.0");
            return st;
        }

        public static void WriteLogFile(string s)
        {
            // already checked for null
            if ( logFile != null )
            {
                // Writers open in append mode, so an empty base stream means the file is new or
                // was empty, and only then is the header written.
                if(logFile.BaseStream.Length == 0)
                {
                    // only do this once
                    if ( OptionsDialog.ConfiguredAsMobile )
                    {
                        logFile.WriteLine( "Date\tTime\tSite\tLatitude\tLongitude\tBearing\tS\tFrequency\tHeading" );
                    }
                    else
                    {
                        logFile.WriteLine( "Date\tTime\tSite\tLatitude\tLongitude\tBearing\tS\tFrequency" );
                    }
                    // The header sits in the StreamWriter's buffer until flushed; flushing puts it
                    // into the base stream so the length check on the next call is nonzero and the
                    // header isn't repeated.
                    logFile.Flush();
                }

                // Records are not flushed here; FlushLogFile pushes them to disk.
                logFile.WriteLine( RemoveCRLF(s) );
            }
        }

        public static void WritePositionLogFile(string s)
        {
            // already checked for null
            if ( positionLogFile != null )
            {
                // Same once-only header rule as the bearing log, relying on the flush that
                // follows.
                if(positionLogFile.BaseStream.Length == 0)
                {
                    // only do this once
                    positionLogFile.WriteLine( "Date\tTime\tLatitude\tLongitude\tFrequency" );
                    positionLogFile.Flush();
                }

                // Like the bearing log, records wait in the buffer until FlushPositionLogFile is
                // called.
                positionLogFile.WriteLine( RemoveCRLF(s) );
            }
        }

        public static void WriteTextMessageLogFile(string s)
        {
            // Rebuilds the file name on each call, so when the computed name differs from the open
            // one, for example on a new day in DAILY mode, the old file is closed and a new one
            // opened.
            if ( CheckForOrCreateTextLogFile() )
            {
                // No flush follows the header, but the flush after the record writes both, so the
                // next length check sees a nonempty file.
                if(textMessageLogFile.BaseStream.Length == 0)
                {
                    // only do this once
                    textMessageLogFile.WriteLine( "Date\tTime\tType\tTo/From\tMessage" );
                }

                textMessageLogFile.WriteLine( RemoveCRLF(s) );
                textMessageLogFile.Flush();
            }
        }

        public static void WriteErrorMesage(string type, string module, string s)
        {
            // The error log is opened on first use. If opening fails, the writer stays null and
            // the message is not written.
            if (errorMessageLogFile == null)        //Need to create
            {
                // Unlike the other logs, the header is written every time this writer is opened,
                // not only when the file is empty, so an existing file gets another header line on
                // each open.
                if (CreateErrorFile(OptionsDialog.ErrorFileFolder + "\\" + "Error Messages.csv"))
                {
                    errorMessageLogFile.WriteLine("Date,Time,Type,Module,Message");
                }
            }
            if (errorMessageLogFile == null) return;
            // Fields are joined with commas as given; the date comes from DateTime.Today in the
            // short-date pattern, while the time of day comes from the GPS synchronizer.
            string errorString = DateTime.Today.ToString("d") + ',' + 
                MakeTimeStringForLog(Galtebex.GPSTime.GPSTimeSynchronizer.Now.TimeOfDay) + 
                ',' + type + ',' + module + ',' + s;
            errorMessageLogFile.WriteLine(errorString);
            errorMessageLogFile.Flush();
        }

        /// <summary>
        /// Returns true without reopening when the same name is already open; otherwise closes the
        /// current writer first, which may delete it if empty.
        /// </summary>
        private static bool CreateLogFile( string fileName )
        {
            // log file exists and is same name, no need
            if ( fileName == logFileName && logFile != null )
                return true;

            // try to close it (may be null)
            CloseLogFile();

            // attempt to create new log file
            logFile = MakeStreamWriter( fileName );

            // if succeded, remember log file's name
            if ( logFile != null )
            {
                // The name is recorded only after a successful open, so a failed attempt leaves
                // the old name in place.
                logFileName = fileName;
                return true;
            }

            return false;
        }

        private static bool CreatePositionLogFile( string fileName )
        {
            // log file exists and is same name, no need
            if ( fileName == positionFileName && positionLogFile != null )
                return true;

            ClosePositionLogFile();

            positionLogFile = MakeStreamWriter( fileName );

            if ( positionLogFile != null )
            {
                positionFileName = fileName;
                return true;
            }

            return false;
        }

        private static bool CreateErrorFile(string fileName)
        {
            // Same reuse rule as CreateLogFile, applied to the error writer.
            if (fileName == errorMessageFileName && errorMessageLogFile != null) return true;
            CloseErrorLog();
            errorMessageLogFile = MakeStreamWriter(fileName);
            if (errorMessageLogFile != null)
            {
                errorMessageFileName = fileName;
                return true;
            }
            return false;

        }

        /// <summary>
        /// Returns the enabled flag itself; after a failed open the flag is cleared, so later
        /// writes skip text logging without retrying.
        /// </summary>
        private static bool CheckForOrCreateTextLogFile()
        {
            if ( OptionsDialog.TextMessageLoggingEnabled )
            {
                if ( !CreateTextLogFile(CreateLogFileName("Text Messages")) )
                {
                    MessageBox.Show("Unable to open or create position log file " +
                        logFileName + ".\nText Message logging will be disabled.", "File Error");
                    OptionsDialog.TextMessageLoggingEnabled = false;
                }
            }

            return OptionsDialog.TextMessageLoggingEnabled;
        }

        private static bool CreateTextLogFile( string fileName )
        {
            // log file exists and is same name, no need
            if ( fileName == textMessageFileName && textMessageLogFile != null )
                return true;

            CloseTextMessageLogFile();

            textMessageLogFile = MakeStreamWriter( fileName );

            if ( textMessageLogFile != null )
            {
                textMessageFileName = fileName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the target folder first, because the StreamWriter constructor does not create
        /// missing directories.
        /// </summary>
        private static StreamWriter MakeStreamWriter(string fileName)
        {
            StreamWriter newFile = null;
            //Be sure that the directory exists.....
            string fileDir=Path.GetDirectoryName(fileName);
            if(!Directory.Exists(fileDir)) Directory.CreateDirectory(fileDir);
            
            // try to create log file for writing

            if ( fileName.Length > 0 )
            {
                try
                {
                    // The true argument appends to an existing file or creates a new one; any
                    // exception is turned into a null return, which callers treat as failure.
                    newFile = new StreamWriter( fileName, true );
                }
                catch (Exception)
                {
                    newFile = null;
                }
            }
            return newFile;
        }

        public static void CloseLogFile()
        {
            if ( logFile != null )
            {
                CloseFile( logFile, logFileName );
                logFile = null;
            }
        }

        public static void CloseErrorLog()
        {
            if (errorMessageLogFile != null)
            {
                CloseFile(errorMessageLogFile, errorMessageFileName);
                errorMessageLogFile = null;
            }
        }

        public static void ClosePositionLogFile()
        {
            if ( positionLogFile != null )
            {
                CloseFile( positionLogFile, positionFileName );
                positionLogFile = null;
            }
        }

        public static void CloseTextMessageLogFile()
        {
            if ( textMessageLogFile != null )
            {
                CloseFile( textMessageLogFile, textMessageFileName );
                textMessageLogFile = null;
            }
        }

        /// <summary>
        /// Deletes a file that is still zero length after closing. That happens when a writer was
        /// opened but nothing was written, since headers are only written on the first write.
        /// </summary>
        private static void CloseFile( StreamWriter file, string fileName )
        {
            if ( file != null )
            {
                file.Close();

                FileInfo fileInfo = new FileInfo(fileName);

                if ( fileInfo.Exists && fileInfo.Length == 0 )
                    fileInfo.Delete();

                //If there are no files in this directory, delete it.

                if (fileInfo.Directory.GetFiles().Length == 0)
                {
                    try
                    {
                        // Delete(false) is not recursive and throws if the folder still has
                        // subfolders, such as per-frequency folders; that exception is ignored and
                        // the folder is kept.
                        fileInfo.Directory.Delete(false);
                    }
                    catch (Exception)
                    {

                    }
                }

            }

        }

        public static string LogFileName
        {
            get {return logFileName;}
        }
        public static string PositionLogFileName
        {
            get{return positionFileName;}
        }

        /// <summary>
        /// The bearing and position writes do not flush per record, so these methods are the only
        /// way to force their buffered lines to disk.
        /// </summary>
        public static void FlushPositionLogFile()
        {
            if (positionLogFile != null) positionLogFile.Flush();
        }

        public static void FlushLogFile()
        {
            if(logFile != null) logFile.Flush();
        }

        private static string CreateLogFileName(string fileDirectory)
        {
            // Each log type gets its own subfolder under the configured log folder, e.g.
            // "Bearings", "Positions" or "Text Messages".
            string rootPath = OptionsDialog.LogFileFolder + @"\" + fileDirectory;
            if (!Directory.Exists(rootPath)) Directory.CreateDirectory(rootPath);
            string fn, dir;
            int i = Galtebex.GPSTime.GPSTimeSynchronizer.Now.Month;
            // The base name is month, day and year as digits, e.g. month 3 and day 9 give "0309"
            // followed by the four-digit year.
            fn = i.ToString("00") + Galtebex.GPSTime.GPSTimeSynchronizer.Now.Day.ToString("00")
                + Galtebex.GPSTime.GPSTimeSynchronizer.Now.Year.ToString();
            switch (OptionsDialog.LogFileType)
            {
                case OptionsDialog.LogFileTypePref.DAILY:
                    fn = rootPath + @"\" + fn;
                    break;
                // RUN adds hour, minute and second, so each call made in a different second yields
                // a distinct name.
                case OptionsDialog.LogFileTypePref.RUN:
                    fn += Galtebex.GPSTime.GPSTimeSynchronizer.Now.Hour.ToString("00") + 
                        Galtebex.GPSTime.GPSTimeSynchronizer.Now.Minute.ToString("00") + 
                        Galtebex.GPSTime.GPSTimeSynchronizer.Now.Second.ToString("00");
                    fn = rootPath + @"\" + fn;
                    break;
                // FREQUENCY nests the daily name in a folder named after the current network
                // frequency, creating it if needed.
                case OptionsDialog.LogFileTypePref.FREQUENCY:
                    dir = rootPath + @"\" + OptionsDialog.NetworkFrequency.ToString();
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    fn = dir + @"\" + fn;
                    break;
            }
            // Every mode ends with the ".alg" extension.
            fn += ".alg";
            return fn;
        }

        static public void CheckAndOpenLogFiles()
        {
            // Nothing is opened unless logging as a whole is enabled.
            if (OptionsDialog.LoggingEnabled)
            {
                if (!Directory.Exists(OptionsDialog.LogFileFolder))
                {
                    // if log file directory doesn't exists, create it.
                    Directory.CreateDirectory(OptionsDialog.LogFileFolder);
                }
                if (OptionsDialog.BearingLoggingEnabled)
                {
                    if (!CreateLogFile(CreateLogFileName("Bearings")))
                    {
                        MessageBox.Show("Unable to open or create log file " +
                            logFileName + ".\nBearing logging will be disabled", "File Error");
                        // Clearing the option flag disables bearing logging, so later calls skip
                        // it instead of failing again.
                        OptionsDialog.BearingLoggingEnabled = false;
                    }
                }

                if (OptionsDialog.PositionLoggingEnabled)
                {
                    if (!CreatePositionLogFile(CreateLogFileName("Positions")))
                    {
                        MessageBox.Show("Unable to open or create position log file " +
                            logFileName + ".\nPosition logging will be disabled.", "File Error");
                        // Position logging is disabled the same way when its file cannot be
                        // opened.
                        OptionsDialog.PositionLoggingEnabled = false;
                    }
                }
            }
        }
    }
}
