using System;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;

using Galtebex.SerialLibrary;
using Galtebex.Utilities;

namespace Galtebex.ControlPointLibrary
{
	/// <summary>
	/// Remote site on a serial port, taking the first free port at 38400 8N1 without handshaking.
	/// </summary>
	public class RemoteCOMSite : RemoteDirectConnectedSite
	{
		private DopComSerial COMPort;

		/// <summary>
		/// Frame parser state: 0 waits for 0x02, 1 for 0x06, 2 reads the type, 3 the length, 4 the
		/// body.
		/// </summary>
		private int rcvState;

		/// <summary>
		/// Message being assembled on the serial thread; handed to the UI thread only once complete.
		/// </summary>
		private RemoteMessage parsingMessage;

		public RemoteCOMSite(Form parent):base(parent)
		{
			MakeSerialPort();
		}

		private void MakeSerialPort()
		{
            COMPort = new DopComSerial(OptionsDialog.AvailableCOMPorts[0], 38400, Parity.None, 8, StopBits.One);
            // The port is withdrawn from the shared free list so no other site claims it.
            OptionsDialog.RemoveCOMPort(COMPort.PortName);

            COMPort.ComPort.Handshake = Handshake.None;

			COMPort.DataReceived += new SerialDataReceivedEventHandler(COMPort_DataReceived);
		}

		/// <summary>
		/// Runs on a serial-port worker thread; state persists between calls because a frame may
		/// arrive split across reads.
		/// </summary>
		private void COMPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			if(e.EventType == SerialData.Chars)
			{
				int numBytesRead;
				byte[] buf;
				try
				{
					numBytesRead = COMPort.ComPort.BytesToRead;
					buf = new byte[numBytesRead];
					// read in the bytes from the serial port, see how many were read
					if( numBytesRead > 0)
						numBytesRead = COMPort.Read(buf, 0, numBytesRead);
				}
				catch (InvalidOperationException)
				{
					// The port was closed or disposed while data was arriving.
					return;
				}
				catch (System.IO.IOException)
				{
					return;
				}

				if( numBytesRead > 0)
				{
					// Only the bytes Read returned are walked.
					Array.Resize(ref buf, numBytesRead);
					foreach(byte b in buf)
					{
						switch(rcvState)
						{
							case 0:
								// each remote message starts with a 0x02, see if this is one
								if(b == 0x02)
								{
									rcvState = 1;
								}
								break;

							case 1:
								// each remote messages has 0x06 as it's second byte
								if(b == 0x06)
								{
									rcvState = 2;
								}
								else
								{
									rcvState = 0;
								}
								break;

							case 2:
								// look inside message to see what type of message this is
								parsingMessage = MakeRemoteMessage(b);
								// An unknown type drops the frame and resumes hunting for 0x02.
								if(parsingMessage != null)
								{
									rcvState = 3;
								}
								else
								{
									rcvState = 0;
								}
								break;

							case 3:
								// next byte is length of remote message, create a receive buffer of the suitable size
								parsingMessage.MakeReceiveBuffer(b);
								rcvState = 4;
								break;

							case 4:
								// add bytes to the remote message buffer
								RemoteMessage.RcvStatus rcvStatus = parsingMessage.AddByteToRcvBuffer(b);
								if(rcvStatus == RemoteMessage.RcvStatus.COMPLETE)
								{
									// we got a good remote message
									RemoteMessage completed = parsingMessage;
									parsingMessage = null;
									parent.BeginInvoke(new MethodInvoker(delegate
									{
										rcvdMessage = completed;
										RemoteMessageReceived(parent, EventArgs.Empty);
									}));
									rcvState = 0;
								}
								else if(rcvStatus == RemoteMessage.RcvStatus.ERROR)
								{
									// the remote message failed it's CRC. Clean up and wait for the next one
									rcvState = 0;
								}
								break;
						}
					}
				}
			}
		}

		public string Port
		{
			get
			{
				return COMPort.PortName;
			}
			set
			{
				if(COMPort.PortName != value)
				{
					// close the current port and put it back in the available ports list
					if(COMPort.ComPort.IsOpen)
					{
						COMPort.ComPort.Close();
					}
					// Gives the driver a moment to release the port before it is offered to
					// others.
					System.Threading.Thread.Sleep(50);
					OptionsDialog.AddCOMPort(COMPort.PortName);
					COMPort.PortName = value;
					OptionsDialog.RemoveCOMPort(value);

					// open the new port and catch any exception
					try
					{
						COMPort.ComPort.Open();
					}
					catch(Exception)
					{
                        // On failure the new name stays assigned and reserved, but the port is
                        // closed.
                        MessageBox.Show("Unable to open " + COMPort.PortName + "\r\nCheck to see if another application is using it",
							"Serial Port Error");
					}
				}
			}
		}

		public override void Dispose()
		{
            if (COMPort.ComPort.IsOpen)
            {
                COMPort.ComPort.Close();
            }
			COMPort.Dispose();
			base.Dispose();
		}

		public override void SendDataToRemote(byte[] buf)
		{
			// The base call does nothing; data is written only while the port is open.
			base.SendDataToRemote(buf);
			if(COMPort.ComPort.IsOpen)
			{
				COMPort.Write(buf, 0, buf.Length);
			}
		}
	}
}
