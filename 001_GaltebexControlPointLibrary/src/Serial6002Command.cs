/*
 * Parses NMEA-style replies of the form "$NAME,field,...*cc\r" into msgFields. Serial6002Command
 * adds the controller port byte fPort that each command carries.
 */
using System;
using System.Text;
using System.Diagnostics;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Summary description for NMEAMessage.
	/// Messages come as comma separated fields.
	/// </summary>
	public class SerialNMEAMessage : SerialCommand
	{
		public const byte CR = 0x0d;
		public const byte LF = 0x0a;
		protected string[] msgFields;

		public SerialNMEAMessage()
		{}

		private bool CalcCheckSum(byte [] buffer)
		{
			return true;
		}

		/// <summary>
		/// Needs msgFields already sized by the subclass; too few slots throws, which the catch
		/// turns into false.
		/// </summary>
		public override bool Decode(byte[] buffer)
		{
			try
			{
				if(buffer[0] != '$')
					return false;
				
				int strLen = buffer.Length;

				if(buffer[strLen - 1] != CR)
					return false;

				// The '*' must be fourth from the end, leaving two characters and the CR after it.
				if(buffer[strLen - 4] != '*')
					return false;

				if(!CalcCheckSum(buffer))
					return false;

				int i = 0;

				StringBuilder stb = new StringBuilder();
				// "$DFHW,12*AB\r" yields fields "DFHW" and "12"; reading stops at '*'.
				foreach(byte b in buffer)
				{
					if(b == '$')
						continue;
					if(b == ',' || b == '*')
					{
						msgFields[i] = stb.ToString();
						if(stb.Length > 0)
							stb.Remove(0, stb.Length);
						i++;
						if(b == '*')
							break;
						continue;
					}
					stb.Append((char)b);
				}
				// The first field must equal this command's Name, which keeps one reply type from
				// being taken for another.
				if(msgFields[0] != this.Name)
					return false;
			}
			catch(Exception e)
			{
				Debug.WriteLine(this.GetType().Name + ".Decode" + e.Message);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Summary description for Serial6002Receive.
	/// </summary>
	public class Serial6002Command : SerialNMEAMessage
	{
		protected byte fPort;

		public byte FPort
		{
			get
			{
				return fPort;
			}
			set
			{
				fPort = value;
			}
		}

		public Serial6002Command()
		{}
	}
}
