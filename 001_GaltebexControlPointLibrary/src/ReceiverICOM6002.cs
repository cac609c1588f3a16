/*
 * Mobile-site variant whose command getters wrap the same ICOM payloads in 6002-specific command
 * types; squelch uses Serial6002RXICOMCommand, while the others use the plain variant.
 */
using Galtebex.NumTextLibrary;


namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for ReceiverICOM6002.
	/// </summary>
	public class ReceiverICOM6002 : ReceiverICOM
	{
		public ReceiverICOM6002(LocalMobileSite owner) : base(owner)
		{}

		/// <summary>
		/// These members hide rather than override, so callers reach them only through a
		/// ReceiverICOM6002 reference.
		/// </summary>
		public new Serial6002RXCommand FreqSetCommand
		{
			get{return new Serial6002RXICOMPlainCommand(Address, freqCommand);}
		}

		public new Serial6002RXCommand VolSetCommand
		{
			get{return new Serial6002RXICOMPlainCommand(Address, volumeCommand);}
		}

		public new Serial6002RXCommand SquelchSetCommand
		{
			get{return new Serial6002RXICOMCommand(Address, squelchCommand);}
		}

		public new Serial6002RXCommand FreqGetCommand
		{
			get{return new Serial6002RXICOMGetFrequencyCommand(Address);}
		}
	}
}
