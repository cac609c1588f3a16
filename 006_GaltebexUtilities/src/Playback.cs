/*
 * Writes site readings to a binary playback file and reads them back for replay. To record, call
 * CreatePlaybackFile, then WritePlaybackFileHeader, then LogPlaybackRecord for each reading.
 * LogPlaybackRecord keeps records in a time-sorted buffer and writes the oldest in batches.
 * ClosePlaybackFile writes the rest and deletes the file if it holds no distinct times.
 * OpenPlaybackFilePlayback reads the header, collects each site's mp3 start times and stores the
 * byte offset of every record, so ReadRecord and its variants can seek straight to any record.
 * Both modes share one stream field, so only one file can be open at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Windows.Forms;
using Galtebex.GeoConversion;
using System.IO;

namespace Galtebex.Utilities {
    /// <summary>
    /// Start times of one site's audio clips that fall inside a playback file's time span.
    /// </summary>
    public struct SiteAudioPlaybackData {
        public String siteName;
        public List<DateTime> startTimes;
        
        /// <summary>
        /// The constructor always creates the list; a default-initialized struct would have a null
        /// startTimes.
        /// </summary>
        public SiteAudioPlaybackData(String siteName) {
            this.siteName = siteName;
            this.startTimes = new List<DateTime>();
        }
    }

    public static class Playback {
        /// <summary>
        /// Once the sorted buffer exceeds 100 records, the oldest recordsToWrite (40) are written,
        /// leaving 61. This keeps a window in which a late record with an earlier time still lands
        /// in order.
        /// </summary>
        private const int maxListRecords = 100;
        private const int recordsToWrite = 40;
        /// <summary>
        /// Built only by OpenPlaybackFilePlayback; null until a file has been opened for playback.
        /// </summary>
        private static List<SiteAudioPlaybackData> siteAudioPlaybackDataList;
        /// <summary>
        /// Write buffer created by CreatePlaybackFile, which must succeed before LogPlaybackRecord
        /// is called.
        /// </summary>
        private static List<PlaybackRecord> recordList;
        /// <summary>
        /// Byte offset of each record in file order; index n is the nth record after the header.
        /// </summary>
        private static List<UInt32> recordPositionList;
        private static FileStream playbackFile;
        private static string playbackFileName;
        private static BinaryWriter playBackWriter;
        private static BinaryReader playBackReader;
        private static bool inPlaybackMode = false;
        /// <summary>
        /// Held for callers only; nothing in this class reads it.
        /// </summary>
        private static object tag = null;

        public static List<SiteAudioPlaybackData> SiteAudioPlaybackDataList {
            get { return siteAudioPlaybackDataList; }
        }


        public static object Tag {
            get {
                return tag;
            }
            set {
                tag = value;
            }
        }

        public static bool InPlaybackMode {
            get { return inPlaybackMode; }
        }
        
        /// <summary>
        /// Must be called before any playback records are written
        /// </summary>
        public static void WritePlaybackFileHeader(FixedSitePlaybackRecord[] fixedRecs) {
            // Layout: an Int32 site count, then for each site a length-prefixed name, two doubles,
            // then four Int32 values. ReadNextFixedSiteRecord reads in the same order.
            playbackFile.Seek(0, SeekOrigin.Begin);
            playBackWriter.Write(fixedRecs.Length);
            foreach (FixedSitePlaybackRecord f in fixedRecs) {
                playBackWriter.Write(f.siteName);
                playBackWriter.Write(f.latitude);
                playBackWriter.Write(f.longitude);
                playBackWriter.Write(f.color);
                playBackWriter.Write(f.width);
                playBackWriter.Write(f.height);
                playBackWriter.Write(f.bearingLineWidth);
            }
        }

        private static void WritePlaybackFile(PlaybackRecord p) {
            try {
            // With no open file nothing is written, yet LogPlaybackRecord still drops the record
            // from its buffer.
            if (playbackFile != null) {
                // Field order and types must match ReadNextRecord exactly. ToBinary packs the time
                // and its Kind into one 64-bit value that FromBinary restores.
                playBackWriter.Write(p.recordTime.ToBinary());
                playBackWriter.Write(p.networkFrequency);
                playBackWriter.Write(p.siteType);
                playBackWriter.Write(p.siteName);
                playBackWriter.Write(p.bearing);
                playBackWriter.Write(p.sMeter);
                playBackWriter.Write(p.frequency);
                playBackWriter.Write(p.latitude);
                playBackWriter.Write(p.longitude);
                playBackWriter.Write(p.heading);
            }
            }
            catch (Exception) {
                // The error is logged and swallowed; the caller gets no sign that the record was
                // not written.
                Utilities.DataLogger.WriteErrorMesage("Exception", "Playback", "WritePlaybackFile");
            }
        }

        public static void LogPlaybackRecord(PlaybackRecord p) {
 
            recordList.Add(p);
            // The whole buffer is re-sorted on each add. List.Sort is not stable, so records with
            // equal times may change order.
            recordList.Sort(CompareRecordTimes);
            // Trace: the 101st buffered record triggers a flush of the 40 earliest, leaving 61;
            // the next flush happens when the count reaches 101 again.
            if (recordList.Count > maxListRecords) {
                for (int i = 0; i < recordsToWrite; i++) {
                    WritePlaybackFile(recordList[0]);
                    recordList.RemoveAt(0);
                }
            }

        }

        private static int CompareRecordTimes(PlaybackRecord p1, PlaybackRecord p2) {
            return p1.recordTime.CompareTo(p2.recordTime);
        }

        public static long Position {
            get {
                return playbackFile.Position;
            }
            set {
                playbackFile.Position = value;
            }
        }


        public static bool CreatePlaybackFile(string fileName, FileMode mode, FileAccess access) {

            // Asking for the file that is already open is a no-op that keeps its buffer and
            // position.
            if ((fileName == playbackFileName) && (playbackFile != null)) {
                return true;
            }

            else  {
                // Close any existing playback files
                ClosePlaybackFile();

                // If the PlaybackFileFolder does not exist, create it.
                if (!Directory.Exists(OptionsDialog.PlayBackFileFolder)) {
                    // The folder is created only when playback is enabled; otherwise opening a
                    // file inside a missing folder fails and the catch returns false.
                    if (OptionsDialog.PlayBackEnabled) {
                        Directory.CreateDirectory(OptionsDialog.PlayBackFileFolder);
                    }
                }

                // Open the new playback file
                if (fileName.Length > 0) {
                    try {
                    playbackFileName = fileName;
                    // Mode and access come from the caller. A fresh buffer is created below, so
                    // records meant for an earlier file can't land in this one.
                    playbackFile = new FileStream(fileName, mode, access);

                    playBackWriter = new BinaryWriter(playbackFile);
                    recordList = new List<PlaybackRecord>();
                    return true;

                }
                catch (Exception) {
                    Utilities.DataLogger.WriteErrorMesage("Exception", "Playback", "CreatePlaybackFile");
                        // Nulling the stream makes later WritePlaybackFile calls skip writing.
                        playbackFile = null;
                    return false;
                }
            }
                else {
                    // An empty name returns false, and any file open before is already closed by
                    // this point.
                    return false;
                }
        }

        }

        public static void ClosePlaybackFile() {
            bool shouldDelete = false;
            if (playbackFile != null) {

                // Write any records we have not already written.
                if (recordList != null) {
                    // What remains in the buffer is already in time order, because the list is
                    // sorted on every add.
                    foreach (PlaybackRecord p in recordList) {
                        WritePlaybackFile(p);
                    }
                    recordList.Clear();
                }
                if (playBackWriter != null) {
                    playBackWriter.Close();
                }
                playbackFile.Close();
                playbackFile = null;

                // The file is reopened read-only just to test its contents. That call sets
                // inPlaybackMode, which is reset at the end of this method.
                if (OpenPlaybackFilePlayback(playbackFileName)) {
                    // A header-only file still gets one index entry; reading it fails, so both
                    // ends return default records with equal times and the file is deleted. A file
                    // with a single record is deleted too.
                    shouldDelete = PlaybackFileIsEmpty();
                    playbackFile.Close();
                    playbackFile = null;
                }

                // delete the file if we need to
                FileInfo fileInfo = new FileInfo(playbackFileName);
                if (shouldDelete) {
                    fileInfo.Delete();
                }
                // The enclosing folder is removed only when it is not the configured playback
                // folder and nothing is left in it.
                if (fileInfo.DirectoryName != OptionsDialog.PlayBackFileFolder && fileInfo.Directory.GetFileSystemInfos().Length == 0) {
                    fileInfo.Directory.Delete();    // Delete this empty folder
                }
            }
            // Cleared on every call, even when no file was open.
            inPlaybackMode = false;
        }

        /// <summary>
        /// Returns a filename. If playback is in progress, it still returns the filename that we began with.
        /// </summary>
        public static string PlaybackFileName {
            get { 
                return playbackFileName;
            }
        }

        public static bool OpenPlaybackFilePlayback(string fileName) {
            // A missing file returns false without touching any stream that is already open.
            if (File.Exists(fileName)) {
                try {
                    // The file's creation and last-write times give the window used to pick
                    // matching audio clips below.
                    FileInfo playbackFileInfo = new FileInfo(fileName);

                    playbackFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    playBackReader = new BinaryReader(playbackFile);
                    
                    playbackFileName = fileName;
                    // A fresh index and audio list replace whatever an earlier file left behind.
                    recordPositionList = new List<UInt32>();
                    siteAudioPlaybackDataList = new List<SiteAudioPlaybackData>();

                    int numFixedSiteRecs = playBackReader.ReadInt32();
                    for (int i = 0; i < numFixedSiteRecs; i++) {
                        FixedSitePlaybackRecord fixedSiteRec = ReadNextFixedSiteRecord();

                        // An audio directory setting equal to String.Empty skips the clip scan for
                        // every site.
                        string audioDirectory = OptionsDialog.AudioFileDirectory;
                        if (audioDirectory != String.Empty) {
                            // Audio data is present in this playback, so note the start times for each site audio data.
                            audioDirectory = audioDirectory + @"\" + fixedSiteRec.siteName;
                            if (Directory.Exists(audioDirectory)) {
                                SiteAudioPlaybackData siteAudioPlaybackData = new SiteAudioPlaybackData(fixedSiteRec.siteName);
                                // Clips are looked for only as mp3 files in a subfolder named
                                // after the site.
                                string[] fileNames = Directory.GetFiles(audioDirectory, "*.mp3");
                                foreach (String file in fileNames) {
                                    FileInfo fileInfo = new FileInfo(file);
                                    if ((fileInfo.CreationTime >= playbackFileInfo.CreationTime - TimeSpan.FromMinutes(1)) &&   // some slop is added (+/- 1 minute)
                                        (fileInfo.CreationTime < playbackFileInfo.LastWriteTime + TimeSpan.FromMinutes(1))) {   // to the time calculations - for some reason the
                                        String timeString = Path.GetFileNameWithoutExtension(file);                             // creation of the mp3 files occurs just after the
                                        // The file name is read as fixed-width digits: month (2),
                                        // day (2), year (4), hour (2), minute (2), second (2), 14
                                        // in all. A shorter or non-numeric name throws, and the
                                        // catch makes the whole open return false.
                                        int month = Convert.ToInt32(timeString.Substring(0, 2));                                // logging of the playback file (most for some reason,
                                        int day = Convert.ToInt32(timeString.Substring(2, 2));                                  // but not all).
                                        int year = Convert.ToInt32(timeString.Substring(4, 4));
                                        int hour = Convert.ToInt32(timeString.Substring(8, 2));
                                        int minute = Convert.ToInt32(timeString.Substring(10, 2));
                                        int second = Convert.ToInt32(timeString.Substring(12, 2));
                                        siteAudioPlaybackData.startTimes.Add(new DateTime(year, month, day, hour, minute, second));
                                    }
                                }

                                // Sort the list of start times in case it did't load in chronological order                               
                                siteAudioPlaybackData.startTimes.Sort();

                                // Finally add all the start times for this site to the total start time list
                                siteAudioPlaybackDataList.Add(siteAudioPlaybackData);
                            }
                        }
                    }

                    // The do-while stores at least one offset even when nothing follows the
                    // header. Because ReadNextRecord swallows read errors, a truncated last record
                    // still gets an index entry.
                    do {
                        recordPositionList.Add((uint)playbackFile.Position);
                        ReadNextRecord();
                    } while (playbackFile.Position < playbackFile.Length);

                    // Set only after the header, the audio scan and the index have all completed.
                    inPlaybackMode = true;
                    return true;
                   
                }

                catch(Exception) {
                    // Any failure is logged and reported to the caller only as false.
                    Utilities.DataLogger.WriteErrorMesage("Exception", "Playback", "OpenPlaybackFilePlayback");
                    return false;
                }

            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Must read fields in the same order and with the same types that WritePlaybackFileHeader
        /// writes.
        /// </summary>
        private static FixedSitePlaybackRecord ReadNextFixedSiteRecord() {
            FixedSitePlaybackRecord f = new FixedSitePlaybackRecord();
            f.siteName = playBackReader.ReadString();
            f.latitude = playBackReader.ReadDouble();
            f.longitude = playBackReader.ReadDouble();
            f.color = playBackReader.ReadInt32();
            f.width = playBackReader.ReadInt32();
            f.height = playBackReader.ReadInt32();
            f.bearingLineWidth = playBackReader.ReadInt32();
            return f;
        }

        public static FixedSitePlaybackRecord[] GetFixedSiteRecords() {
            // Rereads the header from offset 0, which leaves the stream at the first record so
            // ReadNextRecord can continue from there.
            playbackFile.Seek(0, SeekOrigin.Begin);
            int count = playBackReader.ReadInt32();
            FixedSitePlaybackRecord[] fixedSitePlaybackRecords = new FixedSitePlaybackRecord[count];
            for (int i = 0; i < fixedSitePlaybackRecords.Length; i++) {
                fixedSitePlaybackRecords[i] = ReadNextFixedSiteRecord();
            }
            return fixedSitePlaybackRecords;
        }

        public static void MakeSiteAudioPlaybackRecords(FixedSitePlaybackRecord[] fixedSitePlaybackRecords) {
            
        }
        
        /// <summary>
        /// n is zero-based into the offset index; a value outside 0..Count()-1 makes the List
        /// indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static PlaybackRecord ReadRecord(int n) {
            playbackFile.Seek(recordPositionList[n], SeekOrigin.Begin);
            return ReadNextRecord();
        }

        public static PlaybackRecord ReadNextRecord() {
            PlaybackRecord p = new PlaybackRecord();
            try {
                // If a read fails, the record comes back with the fields read so far and the rest
                // left at their defaults.
                p.recordTime = DateTime.FromBinary(playBackReader.ReadInt64());
                p.networkFrequency = playBackReader.ReadDouble();
                p.siteType = playBackReader.ReadString();
                p.siteName = playBackReader.ReadString();
                p.bearing = playBackReader.ReadInt32();
                p.sMeter = playBackReader.ReadInt32();
                p.frequency = playBackReader.ReadDouble();
                p.latitude = playBackReader.ReadDouble();
                p.longitude = playBackReader.ReadDouble();
                p.heading = playBackReader.ReadInt32();
                return p;
            }
            catch (System.Exception) {
                return p;
            }
        }

        public static void StopPlayback() {
            if (playbackFile != null) {
                // The file name and the offset index are kept, so PlaybackFileName still reports
                // the file after stopping.
                playBackReader.Close();
                playbackFile.Close();
                playbackFile = null;
            }
            inPlaybackMode = false;

        }

        public static PlaybackRecord ReadLastRecord() {
            playbackFile.Seek(recordPositionList[recordPositionList.Count - 1], SeekOrigin.Begin);    // list is zero indexed, so 1 fewer item
            return ReadNextRecord();
        }

        public static PlaybackRecord ReadFirstRecord() {
            return ReadRecord(0);
        }

        /// <summary>
        /// Counts index entries, so a header-only file reports 1.
        /// </summary>
        public static long Count() {
            return recordPositionList.Count;
        }

        public static PlaybackRecord PeekNextRecord() {
            // The saved position is restored, so the following ReadNextRecord returns this same
            // record again.
            long position = playbackFile.Position;
            PlaybackRecord p = ReadNextRecord();
            playbackFile.Seek(position, SeekOrigin.Begin);
            return p;
        }

        public static bool PlaybackFileIsEmpty() {
            PlaybackRecord first = ReadFirstRecord();
            PlaybackRecord last = ReadLastRecord();

            // Only timestamps are compared: a header-only file, a single record, or many records
            // sharing one time all count as empty.
            return (first.recordTime == last.recordTime);

        }


    }
}
