/*
 * Launches an external Google Earth process on a KML link file kept in a per-user folder, and
 * tracks whether that process is running. The enabled flag and the folder are stored in the
 * GOOGLE_EARTH section of the shared options ini file. InitializeGoogleEarth loads both values.
 * The setters stop any running viewer and write both values back through UpdateIniFile.
 * StartGoogleEarth runs the viewer only when the feature is enabled and the executable is found or
 * picked by the user. The process reference itself is the running state: the Exited handler or
 * StopGoogleEarth clears it.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Diagnostics;
using Galtebex.GeoConversion;
using System.IO.Ports;
using System.IO;
using System.Drawing.Printing;
using Galtebex.Utilities;
using System.Timers;
using Galtebex.NumTextLibrary;
using Galtebex.NetworkMessaging;

namespace Galtebex.Utilities {
	public static class GoogleEarth {

		/// <summary>
		/// Default executable location; GoogleEarthInstalled replaces it with the GOOGLEPATH ini
		/// value on every check.
		/// </summary>
		private static string googleExecutablePath = @"C:\Program Files\Google\Google Earth\googleearth.exe";
		/// <summary>
		/// Non-null only from StartGoogleEarth until the process exits or StopGoogleEarth runs;
		/// GoogleEarthRunning reports exactly this.
		/// </summary>
		private static Process googleEarthProcess;

		private static bool googleEarthEnabled = false;
		private static string googleEarthLinkFilename;
		/// <summary>
		/// Default is My Documents\Company\Product\GoogleEarth, built from the application's own
		/// names; InitializeGoogleEarth may replace it with the stored GOOGLEFOLDER value.
		/// </summary>
		private static string googleEarthFileFolder = Microsoft.VisualBasic.FileIO.SpecialDirectories.MyDocuments + @"\" +
			Application.CompanyName + @"\" + Application.ProductName + @"\GoogleEarth";

		public static string GoogleEarthFileFolder {
			get {
				// Creating the folder on demand means the link and data filename properties always
				// point into an existing directory.
				if (!Directory.Exists(googleEarthFileFolder)) {
					Directory.CreateDirectory(googleEarthFileFolder);
				}
				return googleEarthFileFolder;
			}
			set {
				// Assigning the same folder again does nothing. A real change stops the viewer,
				// which was started with a link file in the old folder.
				if (value != googleEarthFileFolder) {
					StopGoogleEarth();
					googleEarthFileFolder = value;
					UpdateIniFile();
				}
			}
		}


		public static void InitializeGoogleEarth() {
			// Until this runs, the feature stays disabled and the folder keeps its default, so
			// call it before StartGoogleEarth.
			IniFile googleIni = OptionsDialog.CurrentIniFile;
			// activate Google Earth ini file
			googleIni.Section = "GOOGLE_EARTH";
			// retrieve and set enabled value
			googleEarthEnabled = googleIni.GetBoolVal("GOOGLEENABLED", false);
			googleEarthFileFolder = googleIni.GetStrVal("GOOGLEFOLDER", googleEarthFileFolder);
		}

		public static bool GoogleEarthEnabled {
			get { return googleEarthEnabled; }
			set {
				// Disabling stops a running viewer, but enabling does not start one;
				// StartGoogleEarth must still be called.
				if (!value) {
					StopGoogleEarth();
				}
				googleEarthEnabled = value;
				UpdateIniFile();
			}
		}


		private static void UpdateIniFile() {
			IniFile googleIni = OptionsDialog.CurrentIniFile;
			// The ini object is shared with the rest of the options code, so its current section
			// is saved here and restored after the two writes.
			string oldSection = googleIni.Section;
			googleIni.Section = "GOOGLE_EARTH";
			googleIni.SetVal("GOOGLEENABLED", googleEarthEnabled);
			googleIni.SetVal("GOOGLEFOLDER", googleEarthFileFolder);
			googleIni.Section = oldSection;
		}


		/// <summary>
		/// The getter also caches the full path in googleEarthLinkFilename, which StartGoogleEarth
		/// passes to the viewer as its argument. The link path is therefore only set after this property has
		/// been read at least once.
		/// </summary>
		public static string GoogleEarthLinkFilename {
			get {
				googleEarthLinkFilename = GoogleEarthFileFolder + "\\STLink.kml";
				return googleEarthLinkFilename; }
		}

		public static string GoogleEarthDataFilename {
			get {
				return GoogleEarthFileFolder + "\\STData.kml";
			}
		}

		private static bool GoogleEarthInstalled {
			get {
				IniFile googleIni = OptionsDialog.CurrentIniFile;
				googleIni.Section = "GOOGLE_EARTH";
				// Reading the path on each check means a location the user picked earlier, saved
				// below under GOOGLEPATH, is found again without a prompt.
				googleExecutablePath = googleIni.GetStrVal("GOOGLEPATH", @"C:\Program Files\Google\Google Earth\googleearth.exe");
				
				if (File.Exists(googleExecutablePath)) {
					return true;
				}

				// might be in a different location, ask for assistance.
				MessageBox.Show("Google Earth application not found in the default directory\n" + "Please locate the Google Earth application",
					"File Not Found");
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Filter = "Google Earth|googleearth.exe";
				ofd.InitialDirectory = @"C:\Program Files";
				if (ofd.ShowDialog() == DialogResult.OK) {
					googleExecutablePath = ofd.FileName;
					googleIni.SetVal("GOOGLEPATH", googleExecutablePath);
					return true;
				}
				else {
					// Cancelling the file dialog turns the feature off in memory only; nothing is
					// written to the ini file here.
					googleEarthEnabled = false;
					return false;
				}
				
			}
		}

		public static bool GoogleEarthRunning {
			get {
				if (googleEarthProcess == null) {
					return false;
				}
				else {
					return true;
				}
			}
		}

		public static void StartGoogleEarth(Control syncObject) {
			// Because of short-circuit evaluation the installation check, with its possible
			// prompt, runs only when the feature is enabled.
			if (googleEarthEnabled && GoogleEarthInstalled) {
				googleEarthProcess = new Process();
				googleEarthProcess.StartInfo = new ProcessStartInfo(googleExecutablePath, "\"" + googleEarthLinkFilename + "\"");
				// With a synchronizing control set, the Exited handler runs on that control's UI
				// thread rather than on a thread-pool thread.
				googleEarthProcess.SynchronizingObject = syncObject;
				// Exited is raised only when this is true, and that handler is what clears the
				// running state.
				googleEarthProcess.EnableRaisingEvents = true;
				googleEarthProcess.Exited += new EventHandler(googleEarthProcess_Exited);
				googleEarthProcess.Start();
			}
		}

		static void googleEarthProcess_Exited(object sender, EventArgs e) {
			// Nulling the field makes GoogleEarthRunning report false and lets the next
			// StartGoogleEarth create a fresh process.
			googleEarthProcess.Close();
			googleEarthProcess = null;
		}

		public static void StopGoogleEarth() {
			if (googleEarthProcess != null) {
				// Asks the viewer to close through its main window, then releases the handle
				// without waiting for the process to end.
				googleEarthProcess.CloseMainWindow();
				googleEarthProcess.Close();
				googleEarthProcess = null;
			}
		}


	}
}
