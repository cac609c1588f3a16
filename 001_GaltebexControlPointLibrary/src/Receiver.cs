/*
 * Abstract model of a serially controlled receiver. It holds the bus address, tuned frequency,
 * squelch and volume levels, and the raw char-array payloads that subclasses build from them.
 * Subclasses override the Frequency, SquelchSetting and VolumeSetting setters to fill the
 * protected command fields. Their command getters then wrap those fields, together with Address,
 * into serial command objects, so each setting must be assigned before its matching command is
 * read.
 */
using Galtebex.Utilities;
namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for Receiver.
	/// </summary>
	public abstract class Receiver
	{
		protected double frequency;
		protected double remainder;
		protected string freqString;
		protected char[] freqCommand;
		private uint address;

		private int squelchSetting;
		private int volumeSetting;
		protected char[] squelchCommand;
		protected char[] volumeCommand;
		
		public enum RXTYPE {ICOM = 672, AOR5000 = 673, AOR8600 = 674, PCR1500 = 675, OTHER = 676, SR2200 = 677}
		protected RXTYPE rxType;
		public bool confirmed;

		protected LocalSite ownerSite;


		public abstract SerialPollCommand VolSetCommand { get; }
		public abstract SerialPollCommand SquelchSetCommand { get; }

		public abstract SerialRXSetFrequencyCommand FreqSetCommand { get; }
		public abstract SerialPollCommand FreqGetCommand{ get; }
		
		public uint Address
		{
			get {return address;}
			set {address = value;}
		}

		public abstract int ChannelsPerBank{ get;}
		public abstract int Banks {get;}
		public abstract int DownloadTime { get;}
		public abstract int UploadTime {get;}

		public abstract SerialRXGetMemoryCommand GetMemoryCommand(uint bank, uint channel);
		public abstract SerialRXSetMemoryCommand SetMemoryCommand(uint bank, uint channel, string chanName, double frequency);
		public abstract SerialRXSetMemoryBankCommand GetSetMemoryBankCommand(uint bank);
		public abstract SerialRXStartMemoryScanCommand GetStartMemoryScanCommand(uint bank);
		public abstract SerialRXStopMemoryScanCommand GetStopMemoryScanCommand();

		/// <summary>
		/// Assigning Frequency here calls the most-derived override, so a subclass's frequency
		/// payload already exists once construction ends.
		/// </summary>
		public Receiver(LocalSite owner)
		{
			Frequency = 100.0;
			confirmed = true;
			ownerSite = owner;
		}

		
		/// <summary>
		/// The base setter stores the value as given; subclass overrides call it first and then
		/// rebuild freqCommand from the result.
		/// </summary>
		public virtual double Frequency
		{
			get { return frequency;}
			set 
			{
				frequency = value;
				// Fixed six decimal places, e.g. 100.0 becomes "100.000000"; AOR commands embed
				// this text directly, so it is written with a dot in every locale.
				freqString = value.ToString("###0.000000", System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public virtual void Dispose()
		{
		}

	
		public string FrequencyString {get{return freqString;}}
		public char[] FrequencyCommand {get{return freqCommand;}}
		public RXTYPE RxType
		{
			get {return rxType;}
			set {rxType = value;}
		}

		/// <summary>
		/// The squelch and volume setters here only store the number; squelchCommand and
		/// volumeCommand stay null unless a subclass override fills them.
		/// </summary>
		public virtual int SquelchSetting
		{
			get {return squelchSetting;}
			set {squelchSetting = value;}
		}

		public virtual int VolumeSetting
		{
			get {return volumeSetting;}
			set {volumeSetting = value;}
		}

		public char[] SquelchCommand
		{
			get {return squelchCommand;}
		}

		public char[] VolumeCommand
		{
			get {return volumeCommand;}
		}

	}
}
