using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;

namespace Galtebex.Utilities
{
    /// <summary>
    /// Thin wrapper over the Win32 private-profile calls; every read and write goes straight to the
    /// file named by iniFileName, scoped to the current section.
    /// </summary>
    public class IniFile
    {									
        private string iniFileName;

        [DllImport("Kernel32.dll")]
        private static extern bool WritePrivateProfileString(string section,
            string key, string val, string filename);

        [DllImport("Kernel32.dll")]
        private static extern int GetPrivateProfileInt(string section,
            string key, int dflt, string filename);

        [DllImport("Kernel32.dll")]
        private static extern int GetPrivateProfileString(string section,
            string key, string dflt, StringBuilder buf,
            int nBufLen, string filename);

        /// <summary>
        /// Section applies to every later Get/Set call until changed; it starts as "Settings".
        /// </summary>
        public string Section
        {
            get { return currentSection; }
            set { currentSection = value; }
        }
        public string FileName { get { return iniFileName; } }

        /// <summary>
        /// This table is never read or written in the shown code; values are not cached, so each
        /// Get hits the file.
        /// </summary>
        private System.Collections.Hashtable settings = new System.Collections.Hashtable();
        private string currentSection = "Settings";

        /// <summary>
        /// With useAppDataPath the name is placed under the per-user app data folder, and if no
        /// file is there yet one is copied over from an older version folder. Otherwise fn is used
        /// as given.
        /// </summary>
        public IniFile(string fn, bool useAppDataPath)
        {
            if (useAppDataPath)
            {
                iniFileName = Application.UserAppDataPath + "\\" + fn;
                //Earlier versions appended the version string to the folder name.
                //Check if the file exists in those earlier versions. If so, copy
                //it into the current directory.....
                if (!File.Exists(iniFileName))
                {
                    //We want to strip off the last directory off the path.
                    int locDir = Application.UserAppDataPath.LastIndexOf(Path.DirectorySeparatorChar);
                    int lenDir = Application.UserAppDataPath.Length;
                    // iniPath: Remove last directory
                    string iniPath = Application.UserAppDataPath;
                    // Drops the last folder, so "...\A\B\C" becomes "...\A\B".
                    iniPath = iniPath.Remove(locDir, lenDir - locDir);
                    //Strip off directories until we hit "Galtebex Systems"
                    locDir = iniPath.LastIndexOf(Path.DirectorySeparatorChar);
                    // Drops one more folder and appends "ControlPoint\", so "...\A\B" becomes
                    // "...\A\ControlPoint\".
                    iniPath = iniPath.Remove(locDir + 1, iniPath.Length - locDir - 1) + "ControlPoint" + @"\";
                    string strSourceFileName = null;
                    //iterate through subdirectories
                    foreach (string verStr in OldNames)
                    {
                        // This candidate ends in "ControlPoint" rather than in fn, so it does not
                        // depend on the requested file name.
                        if (File.Exists(iniPath + verStr + "ControlPoint"))
                        {
                            // No break: later entries in OldNames overwrite earlier matches, so
                            // the newest version found wins.
                            strSourceFileName = iniPath + verStr + "ControlPoint";
                        }
                    }
                    //Do the same thing again for 3.2 and later where the directory is 
                    //"Galtebex Systems" instead of the product name....
                    locDir = Application.UserAppDataPath.LastIndexOf(Path.DirectorySeparatorChar);
                    lenDir = Application.UserAppDataPath.Length;
                    
                    // Second pass looks in sibling folders of the current version folder. It runs
                    // after the first pass, so any hit here replaces a hit from the first pass.
                    foreach (string verStr in OldNames)
                    {
                        // Remove the last directory ....
                        string newPath = Application.UserAppDataPath.
                        Remove(locDir + 1, lenDir - locDir - 1) + verStr + fn;
                        if (File.Exists(newPath))  strSourceFileName = newPath;
                    }
                    if (strSourceFileName != null)
                    {
                        byte[] bytes = File.ReadAllBytes(strSourceFileName);
                        // Overwrites nothing, since this only runs when iniFileName did not exist;
                        // read or write failures are not caught and escape the constructor.
                        File.WriteAllBytes(iniFileName, bytes);
                    }
                }
            }
            else
            {
                iniFileName = fn;
            }
        }
        /// <summary>
        /// Determines whether an initialization file exists in the proper
        /// directory....
        /// </summary>
        /// <param name="fn">filename to look for</param>
        /// <returns>true if file exists</returns>
        public static bool CheckForIniFiles(string fn)
        {
            //See if current version exists......
            string FilePath = Application.UserAppDataPath + "\\" + fn;
            if (File.Exists(FilePath)) return true;
            //Try older versions.......
            //We want to strip off the last directory off the path.
            int locDir = Application.UserAppDataPath.LastIndexOf(Path.DirectorySeparatorChar);
            int lenDir = Application.UserAppDataPath.Length;
            // iniPath: Remove last directory
            string iniPath = Application.UserAppDataPath;
            iniPath = iniPath.Remove(locDir, lenDir - locDir);
            //Strip off directories until we hit "Galtebex Systems"
            locDir = iniPath.LastIndexOf(Path.DirectorySeparatorChar);
            iniPath = iniPath.Remove(locDir + 1, iniPath.Length - locDir - 1) + "ControlPoint" + @"\";
            //iterate through subdirectories
            foreach (string verStr in OldNames)
            {
                if (File.Exists(iniPath + verStr + "ControlPoint"))
                {
                    return true;
                }
            }
            //Do the same thing again for 3.2 and later where the directory is 
            //"Galtebex Systems" instead of the product name....
            locDir = Application.UserAppDataPath.LastIndexOf(Path.DirectorySeparatorChar);
            lenDir = Application.UserAppDataPath.Length;
            string newPath;
            foreach (string verStr in OldNames)
            {
                // Remove last directory ....
                newPath = Application.UserAppDataPath.
                    Remove(locDir + 1, lenDir - locDir - 1) + verStr + fn;
                if (File.Exists(newPath))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Version folder names in ascending order, each with a trailing backslash so a file name
        /// can be appended directly. The array is rebuilt on every access, and its order decides
        /// which copy the constructor picks.
        /// </summary>
        static private string[] OldNames
        {
            get
            {
                string[] verStrs = new string[50];
                {
                    verStrs[0] = @"1.0.0.0\";
                    verStrs[1] = @"1.0.1.0\";
                    verStrs[2] = @"1.0.2.0\";
                    verStrs[3] = @"1.1.0.1\";
                    verStrs[4] = @"1.1.1.0\";
                    verStrs[5] = @"1.1.2.0\";
                    verStrs[6] = @"1.1.2.1\";
                    verStrs[7] = @"1.1.2.2\";
                    verStrs[8] = @"1.1.3.0\";
                    verStrs[9] = @"1.1.4.0\";
                    verStrs[10] = @"1.2.0.0\";
                    verStrs[11] = @"1.2.1.0\";
                    verStrs[12] = @"1.2.2.0\";
                    verStrs[13] = @"1.3.1.0\";
                    verStrs[14] = @"1.3.2.0\";
                    verStrs[15] = @"1.3.3.0\";
                    verStrs[16] = @"1.3.4.0\";
                    verStrs[17] = @"1.3.5.0\";
                    verStrs[18] = @"1.3.6.0\";
                    verStrs[19] = @"1.3.7.0\";
                    verStrs[20] = @"1.3.8.0\";
                    verStrs[21] = @"1.3.9.0\";
                    verStrs[22] = @"1.3.10.0\";
                    verStrs[23] = @"1.3.11.0\";
                    verStrs[24] = @"1.3.12.0\";
                    verStrs[25] = @"1.3.13.0\";
                    verStrs[26] = @"1.3.14.0\";
                    verStrs[27] = @"1.3.15.0\";
                    verStrs[28] = @"1.3.16.0\";
                    verStrs[29] = @"1.3.17.0\";
                    verStrs[30] = @"1.3.18.0\";
                    verStrs[31] = @"1.3.19.0\";
                    verStrs[32] = @"1.3.20.0\";
                    verStrs[33] = @"1.3.21.0\";
                    verStrs[34] = @"1.3.22.0\";
                    verStrs[35] = @"1.3.23.0\";
                    verStrs[36] = @"1.3.24.0\";
                    verStrs[37] = @"1.3.25.0\";
                    verStrs[38] = @"1.3.26.0\";
                    verStrs[39] = @"2.0.0.0\";
                    verStrs[40] = @"2.0.1.0\";
                    verStrs[41] = @"2.0.2.0\";
                    verStrs[42] = @"2.1.0.0\";
                    verStrs[43] = @"2.1.1.0\";
                    verStrs[44] = @"2.1.2.0\";
                    verStrs[45] = @"2.1.3.0\";
                    verStrs[46] = @"2.1.4.0\";
                    verStrs[47] = @"2.1.5.0\";
                    verStrs[48] = @"2.1.6.0\";
                    verStrs[49] = @"2.1.7.0\";
                }; 
                return verStrs;
            }
        }
        public int GetIntVal(string key, int dflt)
        {
            // The Win32 call returns dflt when the key is missing; for a non-numeric value it
            // returns the leading digits, or 0.
            return GetPrivateProfileInt(currentSection, key, dflt, iniFileName);
        }

        public string GetStrVal(string key, string dflt)
        {
            // Values longer than 255 characters are truncated to fit this buffer.
            StringBuilder sb = new StringBuilder(256);

            GetPrivateProfileString(currentSection, key, dflt,
                sb, sb.Capacity, iniFileName);

            return sb.ToString();
        }

        public void SetVal(string key, string val)
        {
            WritePrivateProfileString(currentSection, key, val, iniFileName);
        }
        public void SetVal(string key, int val)
        {
            WritePrivateProfileString(currentSection, key, val.ToString(), iniFileName);
        }
        public void SetVal(string key, bool val)
        {
            WritePrivateProfileString(currentSection, key, val.ToString(), iniFileName);
        }
        public void SetVal(string key, double val)
        {
            // Written with the current culture, so a comma decimal separator may be stored;
            // GetDoubleVal reads it back with the same culture.
            WritePrivateProfileString(currentSection, key, val.ToString(), iniFileName);
        }

        public double GetDoubleVal(string key, double dflt)
        {
            StringBuilder sb = new StringBuilder(256);

            // The default goes through the same ToString/Convert round trip, so a missing key
            // yields dflt unchanged.
            GetPrivateProfileString(currentSection, key, dflt.ToString(),
                sb, sb.Capacity, iniFileName);

            // A stored value that is empty or not a number throws FormatException here; it is not
            // caught.
            double result = Convert.ToDouble(sb.ToString());
            return result;
        }
        public bool GetBoolVal(string key, bool dflt)
        {
            StringBuilder sb = new StringBuilder(256);

            GetPrivateProfileString(currentSection, key, dflt.ToString(),
                sb, sb.Capacity, iniFileName);

            // Only "True"/"False" (any case) parse; anything else, including an empty value,
            // throws FormatException.
            bool result = Convert.ToBoolean(sb.ToString());
            return result;
        }
        /// <summary>
        /// Make a copy of file in the application data directory.  
        /// This routine can be used if ControlPoint can't find the user's file.
        /// </summary>
        /// <param name="appName">File name (no path)</param>
        /// <returns>true if copy created...</returns>
        public bool CopyToDefaultIniFile(string appName)
        {
            //Get the appropriate path......
            string filename = Application.UserAppDataPath + @"\" + appName;
            return MakeACopyOfFile(filename);
        }
        /// <summary>
        /// General routine for making a copy of the current initialization file.
        /// </summary>
        /// <param name="newFileName">file to create.</param>
        /// <returns>true if created.</returns>
        public bool MakeACopyOfFile(string newFileName)
        {
            // A missing source file or an unwritable target lands in the catch block; the
            // exception detail is not logged.
            try
            {
                //Copy the file in FilePath to new locaction.
                byte[] bytes = File.ReadAllBytes(iniFileName);
                File.WriteAllBytes(newFileName, bytes);
                return true;
            }
            catch (Exception)
            {
                Utilities.DataLogger.WriteErrorMesage("Exception", "IniFile", "MakeACopyOfFile");
                return false;
            }
        }
    }
}
