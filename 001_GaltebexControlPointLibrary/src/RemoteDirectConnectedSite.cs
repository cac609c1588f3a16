/*
 * Turns decoded remote-site messages into site state and sends frequency and text messages back. A
 * subclass that owns the link, such as RemoteCOMSite, parses the incoming bytes and asks
 * MakeRemoteMessage for a message object by its ID byte. It stores the completed message in
 * rcvdMessage and calls RemoteMessageReceived on the parent form's thread. Handlers wired to each
 * message's Decoded event update heading, location, name, frequency and bearing. Outgoing data
 * goes through the virtual SendDataToRemote, which does nothing here and is overridden to write to
 * the link.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;
using Galtebex.Utilities;
using Galtebex.SerialLibrary;

namespace Galtebex.ControlPointLibrary
{
	public class RemoteDirectConnectedSite : RemoteSite
	{
		/// <summary>
		/// Form that subclasses use to marshal completed messages onto the UI thread. It stays null
		/// when the parameterless constructor is used.
		/// </summary>
		protected Form parent;
		/// <summary>
		/// Last complete message, set by the subclass just before RemoteMessageReceived. It must
		/// not be null at that call.
		/// </summary>
		protected RemoteMessage rcvdMessage;


		#region Events and Event Handlers

		public event EventHandler ConnectionLost;

		public delegate void RemoteFreqChangeRequestHandler(object sender, RemoteFreqChangeRequestArgs d);

		public event RemoteFreqChangeRequestHandler RemoteRequestsFreqChange;

		#endregion


		public RemoteDirectConnectedSite()
		{
			visible = false;

			fSize.Width = 22;
			fSize.Height = 22;

			textMessageForm.SendText += new EventHandler(textMessageForm_SendText);
		}


		/// <summary>
		/// Unlike the parameterless constructor, this one leaves fSize at the base class's value.
		/// </summary>
		public RemoteDirectConnectedSite(Form parent)
		{
			this.parent = parent;
			visible     = false;

			textMessageForm.SendText += new EventHandler(textMessageForm_SendText);
		}

		private void textMessageForm_SendText(object sender, EventArgs e)
		{
			NCSToSlaveTextMessage txtMsg = new NCSToSlaveTextMessage();
			byte[] buf = txtMsg.BuildTransmitMessage("NCS", textMessageForm.TextToSend);

			SendDataToRemote(buf);
		}

		/// <summary>
		/// Returns null for any ID byte not listed, which lets a parser drop the frame. The plain
		/// and encrypted text IDs both map to RemoteFixedTextMessage with the same handler. Each
		/// call creates a new message with its own handler subscription.
		/// </summary>
		protected RemoteMessage MakeRemoteMessage(byte b)
		{
			RemoteMessage rm;
			switch((RemoteMessage.RemoteMessageID)b)
			{
				case RemoteMessage.RemoteMessageID.RemoteFixedData:
					rm = new RemoteSlaveDataMessage();
					rm.Decoded += new EventHandler(RemoteSlaveDataMessageReceived);
					break;

				case RemoteMessage.RemoteMessageID.RemoteFixedDataWithBearingTime:
					rm = new RemoteSlaveDataWithBearingTimeMessage();
					rm.Decoded += new EventHandler(RemoteSlaveDataWithBearingTimeReceived);
					break;

				case RemoteMessage.RemoteMessageID.RemRequestFreqChange:
					rm = new RemoteSlaveFrequencyChangeRequestMessage();
					rm.Decoded += new EventHandler(RemoteFrequencyChangeRequest_Decoded);
					break;

				case RemoteMessage.RemoteMessageID.RemoteDisconnect:
					rm = new RemoteDisconnectMessage();
					rm.Decoded += new EventHandler(RemoteDisconnect_Decoded);
					break;

				case RemoteMessage.RemoteMessageID.RemFixedTextMessage:
					rm = new RemoteFixedTextMessage();
					rm.Decoded += new EventHandler(RemoteTextMessage_Decoded);
					break;

				case RemoteMessage.RemoteMessageID.RemFixedTextMessageEncrypted:
					rm = new RemoteFixedTextMessage();
					rm.Decoded += new EventHandler(RemoteTextMessage_Decoded);
					break;

				default:
					rm = null;
					break;
			}
			return rm;
		}

		private void RemoteSlaveDataWithBearingTimeReceived(object sender, EventArgs e)
		{
			RemoteSlaveDataWithBearingTimeMessage rsdm = sender as RemoteSlaveDataWithBearingTimeMessage;
			Heading = rsdm.heading;
			location = rsdm.location;
			textMessageForm.Text = rsdm.siteName;
			visible = true;
			this.Name = rsdm.siteName;
			// A negative reported frequency marks a change request, and its magnitude is stored:
			// -146.52 stores 146.52 and raises RemoteRequestsFreqChange with 146.52. With no
			// subscriber the else branch runs instead, so a frequency that differs from the
			// network one is answered with a set message.
			frequency = Math.Abs(rsdm.Frequency);
			if(rsdm.Frequency < 0f && RemoteRequestsFreqChange != null)
			{
				// we got a frequency change request from a remote site
				RemoteRequestsFreqChange(this, new RemoteFreqChangeRequestArgs(frequency));
			}
			else
			{
				// The field keeps the reported value here. Only a set message for the network
				// frequency goes to the remote.
				if(frequency != OptionsDialog.NetworkFrequency)
				{
					SetRemoteSiteToFrequency(OptionsDialog.NetworkFrequency);
				}
			}
			// A bearing outside 0 up to but not including 360, such as a negative one, leaves the
			// previous bearingValue in place.
			if((rsdm.bearing >= 0) && (rsdm.bearing < 360))
			{
				bearingValue = new BearingUpdate(rsdm.bearing, rsdm.sMeter, rsdm.bearingTime);
			}
		}

		protected void RemoteSlaveDataMessageReceived(object sender, EventArgs e)
		{
			RemoteSlaveDataMessage rsdm = sender as RemoteSlaveDataMessage;
			Heading = rsdm.heading;
			location = rsdm.location;
			textMessageForm.Text = rsdm.siteName;
			visible = true;
			this.Name = rsdm.siteName;
			// Follows the same rules as the bearing-time handler above, but its BearingUpdate
			// carries no bearing time.
			frequency = Math.Abs(rsdm.Frequency);
			if(rsdm.Frequency < 0f && RemoteRequestsFreqChange != null)
			{
				// we got a frequency change request from a remote site
				RemoteRequestsFreqChange(this, new RemoteFreqChangeRequestArgs(frequency));
			}
			else
			{
				if(frequency != OptionsDialog.NetworkFrequency)
				{
					SetRemoteSiteToFrequency(OptionsDialog.NetworkFrequency);
				}
			}
			if((rsdm.bearing >= 0) && (rsdm.bearing < 360))
			{
				bearingValue = new BearingUpdate(rsdm.bearing, rsdm.sMeter);
			}
		}

		private void RemoteTextMessage_Decoded(object sender, EventArgs e)
		{
			RemoteFixedTextMessage rftm = sender as RemoteFixedTextMessage;
			textMessageForm.Text = Name;
			if(rftm.message.Length > 0)
			{
				textMessageForm.AddTextToReceivedText(rftm.message);
			}
			// Any text message, even an empty one, marks the site connected.
			if(Status != Site.SiteStatus.CONNECTED)
			{
				Status = Site.SiteStatus.CONNECTED;
			}
		}

		private void RemoteDisconnect_Decoded(object sender, EventArgs e)
		{
			RemoteDisconnectMessage rdm = sender as RemoteDisconnectMessage;
			// The modal box blocks until it is dismissed. Only after that is the site hidden and
			// marked disconnected, and then ConnectionLost is raised so subscribers see the final
			// state.
			MessageBox.Show(rdm.siteName + " has disconnected");
            visible = false;
            Status = Site.SiteStatus.DISCONNECTED;
			ConnectionIsLost();
		}

		private void RemoteFrequencyChangeRequest_Decoded(object sender, EventArgs e)
		{
			RemoteSlaveFrequencyChangeRequestMessage rfcrm = sender as RemoteSlaveFrequencyChangeRequestMessage;
			this.Name = rfcrm.siteName;
			if(RemoteRequestsFreqChange != null)
			{
				RemoteRequestsFreqChange(this, new RemoteFreqChangeRequestArgs(rfcrm.Frequency));
			}
		}

		protected void RemoteMessageReceived(object sender, EventArgs e)
		{
			rcvdMessage.DecodeMessage();
		}

		public override double Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				// Sends a set message only when the value changes. Assigning the current frequency
				// sends nothing.
				if(value != frequency)
				{
					frequency = value;
					SetRemoteSiteToFrequency(frequency);
				}
			}
		}
	
		/// <summary>
		/// Does nothing here. Text replies and frequency set messages reach the remote only through
		/// an override.
		/// </summary>
		public virtual void SendDataToRemote(byte[] buf)
		{
		}

		private void SetRemoteSiteToFrequency(double f)
		{
			RemoteFrequencySetMessage rfsm = new RemoteFrequencySetMessage();
			byte[] buf = rfsm.BuildTransmitMessage(f);
			SendDataToRemote(buf);
		}

		protected void ConnectionIsLost()
		{
			if(ConnectionLost != null)
			{
				ConnectionLost(this, new EventArgs());
			}
		}

	}
}
