/*
 * Links local direction-finding sites to a remote control point, with the transport left to
 * subclasses. Site data, text and frequency-change messages are built as byte arrays and passed to
 * SendDataToControlPoint, which each transport subclass overrides. Incoming bytes go to
 * ProcessSerialData, a state machine that finds a two-byte start, picks a message object from the
 * ID byte, sizes its buffer from the next byte and then fills it until complete. Handlers attached
 * in MakeRemoteMessage send each decoded message to a public event, the sync fields, the bearing
 * frequency or the text window. Bearing changes on the listed sites send data automatically until
 * Disconnect detaches the handlers.
 */
namespace Galtebex.ControlPoint
{
   using System;
   using System.Windows.Forms;
   using Galtebex.ControlPointLibrary;
   using Galtebex.SerialLibrary;
   using Galtebex.Utilities;
   using Galtebex.GPSTime;
   using SocketTools;

   public class SlaveDirectConnect : SlaveConnect
   {
      /// <summary>
      /// Kept between calls, so a message split across several received buffers picks up where the
      /// last buffer stopped. It returns to 0 after every complete or failed message.
      /// </summary>
      private int state = 0;
      /// <summary>
      /// Set from the local GPS clock when a sync message is decoded, together with the two
      /// intervals the message carries.
      /// </summary>
      public DateTime SyncTime;
      public int SyncInterval;
      public int MasterSyncInterval;
      /// <summary>
      /// The message being assembled. Each ID byte seen in state 2 replaces it with a fresh object.
      /// </summary>
      private Galtebex.ControlPointLibrary.RemoteMessage msgReceived;

      /// <summary>
      /// Holds only sites that were enabled at construction. These are the sites sent by
      /// SendAllSiteData and sent disconnect messages by the transports.
      /// </summary>
      protected SiteList<LocalSite> slaveSiteList;

      public delegate void NCSMobileDataEventHandler (Object sender, MobileSiteDataReceivedEventArgs e);

      public event EventHandler NCSFixedSiteDataReceived;
      public event EventHandler  NCSMobileDone;
      public event NCSMobileDataEventHandler NCSMobileSiteDataReceived;

      public SlaveDirectConnect(SiteList<LocalSite> siteList)
      {
         InitializeSlaveDirectConnect(siteList);
      }

      // this constructor is used by the mobile sites
      public SlaveDirectConnect(LocalSite s)
      {
         state = 0;
         slaveSiteList = new SiteList<LocalSite>();
         // A disabled site is neither listed nor hooked, so the list stays empty and
         // SendAllSiteData sends only the empty text message.
         if(s.Enabled)
         {
            slaveSiteList.Add(s);
            s.BearingChanged += new Site.BearingChangedEventHandler(site_BearingChanged);
         }

         // Text typed in the message window is sent to the control point through
         // textMessageForm_SendText.
         textMessageForm.SendText += new EventHandler(textMessageForm_SendText);
      }

      void InitializeSlaveDirectConnect(SiteList<LocalSite> siteList)
      {
         state = 0;
         slaveSiteList = new SiteList<LocalSite>();
      
         // Only the first enabled site in the list is taken, even if more are enabled.
         foreach(LocalSite s in siteList)
         {
            if(s.Enabled)
            {
               slaveSiteList.Add(s);
               s.BearingChanged += new Site.BearingChangedEventHandler(site_BearingChanged);
               break;         // only send one site for DF to NCS
            }
         }

         textMessageForm.SendText += new EventHandler(textMessageForm_SendText);
      }

      private void textMessageForm_SendText(object sender, EventArgs e)
      {
         RemoteFixedTextMessage r = new RemoteFixedTextMessage();
         // The typed text is sent tagged with the configured slave name.
         SendDataToControlPoint(r.BuildTransmitMessage(OptionsDialog.SlaveName, textMessageForm.TextToSend));
      }

      void site_BearingChanged(object sender, BearingEvtArgs e)
      {
         // Events from senders that are not LocalSite are ignored.
         if(sender is LocalSite)
         {
            SendSiteDataToNCS(sender as LocalSite);
         }
      }

      protected void SendSiteDataToNCS(LocalSite s)
      {
         if (s.Enabled)
         {
            // When GPS time is available, the message variant that carries bearing time is used.
            // Both variants include the current localFrequency.
            if (GPSTimeSynchronizer.GpsConnected)
            {
               RemoteSlaveDataWithBearingTimeMessage r = new RemoteSlaveDataWithBearingTimeMessage();
               SendDataToControlPoint(r.BuildTransmitMessage(s, localFrequency));
            }
            else
            {
               RemoteSlaveDataMessage r = new RemoteSlaveDataMessage();
               SendDataToControlPoint(r.BuildTransmitMessage(s, localFrequency));
            }
         }
      }

      /// <summary>
      /// Called when a link comes up (COM Connect, TCP OnConnect). It sends every listed site and
      /// then an empty text message that carries only the slave name.
      /// </summary>
      protected void SendAllSiteData()
      {
         foreach(LocalSite s in slaveSiteList)
         {
            SendSiteDataToNCS(s);
         }

         {
            RemoteFixedTextMessage r = new RemoteFixedTextMessage();
            SendDataToControlPoint(r.BuildTransmitMessage(OptionsDialog.SlaveName, ""));
         }
      }

      public override void Disconnect()
      {
         // remove event handlers attached to the associated sites
         foreach (LocalSite s in slaveSiteList)
         {
            // A new delegate for the same method and target compares equal, so this removes the
            // handler that the constructor added.
            s.BearingChanged -= new Site.BearingChangedEventHandler(site_BearingChanged);
         }

         base.Disconnect();
      }

      /// <summary>
      /// Transport hook. Here it discards the data; subclasses override it to write to their port
      /// or socket.
      /// </summary>
      public virtual void SendDataToControlPoint(byte[] buf)
      {
      }
      
      public override double LocalFrequency
      {
         set
         {
            // A negative value is a change request: setting -146.52 stores 146.52 and sends a
            // frequency-change request to the control point. Setting 146.52 only stores the value.
            if (value < 0.0)
            {
               base.LocalFrequency = -value;
					LocalSite s;
					RemoteSlaveFrequencyChangeRequestMessage r = new RemoteSlaveFrequencyChangeRequestMessage();

					try
					{
						// If indexing throws IndexOutOfRangeException, a placeholder site named
						// "Remote Slave Site" is sent instead.
						s = slaveSiteList[0];
					}
					catch(System.IndexOutOfRangeException)
					{
						s = new LocalSite();
                  s.Name = "Remote Slave Site";
					}
               
					SendDataToControlPoint(r.BuildTransmitMessage(s, localFrequency));
            }
            else
            {
               base.LocalFrequency = value;
            }
         }
      }

      /// <summary>
      /// Advances one byte at a time through states 0 to 4. A complete message is decoded inside
      /// this call before the remaining bytes of buf are parsed.
      /// </summary>
      protected void ProcessSerialData(byte[] buf)
      {
        for (int i = 0; i < buf.Length; i++)
        { 
          switch (state)
          {
            case 0:     // waiting for message start character
               if (buf[i] == RemoteMessage.STX)				// we have a start
                  state = 1;
               break;
            case 1:     // waiting for second start character
               // Any other value restarts the search. That byte is not checked again as a new STX,
               // so an STX here is lost.
               if (buf[i] == 5 || buf[i] == 6)
                  state = 2;
               else
                  state = 0;
               break;
            case 2:     // check to see if it is a valid message type
               // An ID that MakeRemoteMessage does not know yields null, and the parser discards
               // it and looks for the next start.
               msgReceived = MakeRemoteMessage((RemoteMessage.RemoteMessageID)buf[i]);
               if(msgReceived == null)
                  state = 0;
               else
                  state = 3;
               break;
            case 3:     // make a buffer of the right length
               // The byte after the ID is handed to the message as its receive length.
               msgReceived.MakeReceiveBuffer(buf[i]);
               state = 4;
               break;
            case 4:     // Take on the characters.  When a complete message has arrived,
               // set a flag, and report we are done collecting message.
               RemoteMessage.RcvStatus receiveStatus = msgReceived.AddByteToRcvBuffer(buf[i]);
               if (receiveStatus == RemoteMessage.RcvStatus.COMPLETE)
               {
                  msgReceived.DecodeMessage();
                  state = 0;
               }
               else if (receiveStatus == RemoteMessage.RcvStatus.ERROR)
                  state = 0;
               break;
            default:
               break;
          }
       }
     }

      /// <summary>
      /// A new message object with its own Decoded handler is made for every incoming message.
      /// Plain and encrypted IDs share a class, and both text IDs map to NCSToSlaveTextMessage.
      /// </summary>
      private RemoteMessage MakeRemoteMessage(RemoteMessage.RemoteMessageID remoteID)
      {
         RemoteMessage r = null;

         switch(remoteID)
         {
            case RemoteMessage.RemoteMessageID.RemSetFreq:
               r = new RemoteFrequencySetMessage();
               r.Decoded += new EventHandler(remoteFreqSetMsg_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToSlaveFixedSiteDataMessage:
            case RemoteMessage.RemoteMessageID.NCSToSlaveFixedSiteDataMessageEncrypted:
               r = new NCSToSlaveFixedSiteDataMsg();
               r.Decoded += new EventHandler(ncsFixedSiteMsg_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToSlaveFixedSiteDataMessageWithBearingTime:
            case RemoteMessage.RemoteMessageID.NCSToSlaveFixedSiteDataMessageWithBearingTimeEncrypted:
               r = new NCSToSlaveFixedSiteDataWithBearingTimeMsg();
               r.Decoded += new EventHandler(ncsFixedSiteMsg_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToSlaveMobileSiteDataMessage:
            case RemoteMessage.RemoteMessageID.NCSToSlaveMobileSiteDataMessageEncrypted:
               r = new NCSToSlaveMobileDataMsg();
               r.Decoded += new EventHandler(ncsMobileSiteMsg_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToSlaveMobileSiteSync:
            case RemoteMessage.RemoteMessageID.NCSToSlaveMobileSiteSyncEncryted:
               r = new NCSToSlaveSyncMsg();
               r.Decoded += new EventHandler(ncsMobleSyncMsg_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToSlaveMobileSiteDone:
               r = new NCSToSlaveDoneMsg();
               r.Decoded += new EventHandler(ncsMobileDone_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToSlaveTextMessage:
            case RemoteMessage.RemoteMessageID.NCSToSlaveTextMessageEncrypted:
               r = new NCSToSlaveTextMessage();
               r.Decoded += new EventHandler(ncsText_Decoded);
               break;
            case RemoteMessage.RemoteMessageID.NCSToMobileTextMessage:
            case RemoteMessage.RemoteMessageID.NCSToMobileTextMessageEncrypted:
               r = new NCSToSlaveTextMessage();
               r.Decoded += new EventHandler(ncsText_Decoded);
               break;
            default:
               r = null;
               break;
         }

         return r; 
      }

      private void ncsText_Decoded(object sender, EventArgs e)
      {
         // The serial links decode on their reader's thread; the window belongs to the UI thread.
         if (textMessageForm.InvokeRequired)
         {
            // Re-posts this same call onto the UI thread. The return stops the current thread from
            // also touching the window.
            textMessageForm.BeginInvoke(new EventHandler(ncsText_Decoded), sender, e);
            return;
         }
         NCSToSlaveTextMessage ncs = sender as NCSToSlaveTextMessage;
         // A hidden window is shown and titled with the sender's name. A window already open is
         // only raised, so its title stays as it was.
         if(!textMessageForm.Visible)
         {
            textMessageForm.Visible = true;
            textMessageForm.Text = ncs.name;
         }
         else
            textMessageForm.BringToFront();
         textMessageForm.AddTextToReceivedText(ncs.message);
      }

      private void ncsMobileDone_Decoded(object sender, EventArgs e)
      {
         // The decoded NCSToSlaveDoneMsg is forwarded as the sender.
         if(NCSMobileDone != null)
            NCSMobileDone(sender, new EventArgs());
      }

      private void ncsMobleSyncMsg_Decoded(object sender, EventArgs e)
      {
         NCSToSlaveSyncMsg s = sender as NCSToSlaveSyncMsg;

         // The receipt time comes from the local GPS clock, not from the message.
         SyncTime = GPSTimeSynchronizer.Now;
         SyncInterval = s.SyncInterval;
         MasterSyncInterval = s.MasterSyncInterval;
      }

      private void ncsMobileSiteMsg_Decoded(object sender, EventArgs e)
      {
         if(NCSMobileSiteDataReceived != null)
            NCSMobileSiteDataReceived(this, new MobileSiteDataReceivedEventArgs(sender as NCSToSlaveMobileDataMsg));
      }

      private void ncsFixedSiteMsg_Decoded(object sender, EventArgs e)
      {
         if (NCSFixedSiteDataReceived != null)
            NCSFixedSiteDataReceived(sender, new EventArgs());
      }

      private void remoteFreqSetMsg_Decoded(object sender, EventArgs e)
      {
         RemoteFrequencySetMessage r = sender as RemoteFrequencySetMessage;

         // For example, a Frequency of 146.52 becomes 146,520,000.
         BearingFrequency = r.Frequency * 1e6;        // change to Hz
      }
   }

}
