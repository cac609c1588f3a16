/*
 * Base for a connection object: it stores a bearing frequency and a local frequency, owns a
 * topmost text-message form, and raises FrequencyReceived and Connected. Connect, Disconnect,
 * Dispose and LocalFrequency are virtual, and ConnectionMade is the only place where IsConnected
 * becomes true.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Galtebex.TextMessaging;
using System.Windows.Forms;

namespace Galtebex.ControlPoint
{
	public class SlaveConnect
	{
		private int bearingFrequency;
		protected double localFrequency;
		protected Galtebex.TextMessaging.TextMessageForm textMessageForm;
		private System.EventHandler frequencyReceived;
		private System.EventHandler  connected;
		private bool isConnected;

		public event System.EventHandler FrequencyReceived
		{
			// Synchronized locks on this instance, so concurrent handler adds and removes cannot
			// overwrite each other.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				frequencyReceived += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				frequencyReceived -= value;
			}
		}

		public event System.EventHandler Connected
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				connected += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				connected -= value;
			}
		}

		public bool IsConnected { get { return isConnected; } }

		public SlaveConnect()
		{
			textMessageForm = new Galtebex.TextMessaging.TextMessageForm();
			textMessageForm.TopMost = true;

			// Reading Handle forces the form's window to be created here, in the constructor,
			// without showing it.
			IntPtr handle = textMessageForm.Handle;
		}

		public virtual void Dispose()
		{			
		}

		public virtual bool Connect()
		{
			// Returns true without calling ConnectionMade, so IsConnected stays false.
			return true;
		}

		public virtual void Disconnect()
		{
			isConnected = false;
		}

		public double BearingFrequency
		{
			get
			{
				// The stored integer is scaled down by a million, so 145500000 reads back as
				// 145.5.
				return ((double)bearingFrequency / 1000000);
			}
			set
			{
				// The cast drops any fraction and the value is stored unscaled, so setting
				// 145500000 reads back 145.5. FrequencyReceived fires on every set, even when the
				// value is unchanged.
				bearingFrequency = (int)value;

				if (frequencyReceived != null)
					frequencyReceived(this, new EventArgs());
			}
		}

		public virtual double LocalFrequency
		{
			set
			{
				localFrequency = value;
			}
		}

		public Galtebex.TextMessaging.TextMessageForm TextMessageForm {get{return textMessageForm;}}

		protected void ConnectionMade()
		{
			isConnected = true;

			if (connected != null)
				connected(this, new EventArgs());
		}
	}
}
