namespace LantaVel
{
	using System;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Resources;
	using VPSILib;

	#region Class EventArgs
	public class SQTEventArgs : EventArgs
	{
		public readonly int VPnodeCnt;

		public SQTEventArgs(int _nodeCnt) 
		{ 				
			VPnodeCnt = _nodeCnt;
		}
	}
	#endregion Class EventArgs

    /// <summary>
    /// Summary description for QPSQT.
    /// </summary>
    public class QPSQT: Form
	{
		private int m_NumConns = 0;
		private int m_lastCardNum = 0;
		private bool m_Activated = false;
		private bool vpActive_state = false;
		private System.Windows.Forms.Label parent;
		private ResourceManager rcMgr;
		private bool				sibOnly = false;
		public VpLIB				qpSQT;
		public VisaChannel			viChannel;
		public SQTmodule			sit;
		public REPchannel repRx;
		public REPchannel repTx;
		public Level				lvFrm;
		public string				vtgAmp = "diff";						// Voltage tolerance
		public int					ampScaleTest = 2 ;						// Initial Amp range

		#region Events
		public event DeviceChangeEventHandler NotifyDeviceChange;
		#endregion Events

		// Debug message handlers
		public void MessageBoxShow(string s1)
		{
			System.Diagnostics.Debug.WriteLine(s1);
		}	// MessageBoxShow
		public void MessageBoxShow(string s1, string s2)
		{
			System.Diagnostics.Debug.WriteLine(s1, s2);
		}	// MessageBoxShow

        public QPSQT(System.Windows.Forms.Label obj)
		{
			parent = obj;
			rcMgr = new ResourceManager("LantaVel.lantaVelResources", Assembly.GetExecutingAssembly());
			parent.Text = rcMgr.GetString("MsgInitializeFrame");
			qpSQT = new VpLIB(rcMgr);
			// When the library reports an inactive state, no channels are built and no
			// device-change events are wired.
			vpActive_state = qpSQT.Status;
			if (vpActive_state)
			{
				try
				{
					viChannel = new VisaChannel();
				}
				catch
				{
					MessageBox.Show(rcMgr.GetString("MsgGpibChInitFail"));
				}
				try
				{
					repRx = new REPchannel();		// RX operator spreadsheet
				}
				catch
				{
					MessageBox.Show(rcMgr.GetString("MsgRepChInitFail"));
				}
				try
				{
					repTx = new REPchannel();		// TX operator spreadsheet
				}
				catch
				{
					MessageBox.Show(rcMgr.GetString("MsgRepChInitFail"));
				}
				// sit is created only when both the VISA channel and the TX report channel exist.
				// SSibConnect and SSibActive report false while sit is absent.
				if (viChannel != null && repTx != null)
				{
					sit = new SQTmodule(this);
				}
				// Device-change notices are forwarded only when the plug-in is active at
				// construction.
				SetEvents();
			}
		}	// ctor

		/// <summary>
		/// Returns VP interface DLL version
		/// </summary>
		 /// <returns>string</returns>
		public string SQTVersion()
		{
			return qpSQT.VpInterfaceLib_Version;
		}	// SQTVersion

		/// <summary>
		/// Activate the SIB interface
		/// </summary>
		/// <returns>bool</returns>
        private bool SSibConnect()
		{
			// SSIB_Connect is tried only while sit.SSIBmodeA is false and Find_SSIB succeeds. The
			// result is the stored mode, so a second call returns the earlier success.
			if (qpSQT.InitSSIBInterface())
			{	// SSIB initiailzed
				parent.Text = rcMgr.GetString("MsgSSIBConnect");
				// Find SSIB module
				if (sit != null && !sit.SSIBmodeA && qpSQT.SSIBCtrl.Find_SSIB())
					sit.SSIBmodeA = qpSQT.SSIBCtrl.SSIB_Connect();
			}
			else
				MessageBox.Show(rcMgr.GetString("MsgSSIBActivationFail"), "SSIB Interface",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			return sit != null && sit.SSIBmodeA;
		}	// SSibConnect

		/// <summary>
		/// Determine if the SQT installation has been activated
		/// </summary>
		/// <returns>bool</returns>
		public bool TestForSQT()
		{
			return qpSQT.TestForSQT();
		}	// TestForSQT

		/// <summary>
		/// Activate the SQT interface based on lease card count
		/// </summary>
		/// <returns>bool</returns>
		private bool QPSqtConnect(bool annex)
		{
			int		nCards = 0;
			int		msgValue = annex ? 1 : 0;

			// Cleared first so that a failed or skipped activation returns false.
			m_Activated = false;
			if (TestForSQT())
			{
				parent.Text = rcMgr.GetString("MsgSQTConnect");
				// Activate card
				m_Activated = qpSQT.SQT_Connect();
				// The activation flag is set just above, so a NumberOfCards call made after it can
				// switch to SIB-only mode when fewer than two cards report.
				if (!m_Activated)
				{					
					MessageBox.Show(rcMgr.GetString("MsgActivationFail"));
					return false;
				}
				parent.Text = rcMgr.GetString("MsgSQTOptions");
				// See how many options are present and scan all cards
				nCards = NumberOfCards();
				// The raw card count is stored here before the cap below.
				if ((m_NumConns = nCards) == 0)
					MessageBox.Show(rcMgr.GetString("MsgNoOptionCards"));
				else
				{
					// In SIB-only mode this loop is skipped, so no port is disabled and no counter
					// is touched. Cards are handled from the highest number down to 1.
					while (nCards > 0 && !sibOnly)
					{
						// Diable the transmit side and counters
						parent.Text = rcMgr.GetString("MsgSQTDisablePorts");
						// Only channels 0 and 2 are addressed on each card.
						for (int chn = 0; chn <= 2; chn += 2)
							qpSQT.SQT_DisablePort(nCards, chn);
						// Enable transmit error counter
						parent.Text = rcMgr.GetString("MsgSQTEnableCounters");
						qpSQT.SQT_EnableErrCounter(nCards, false);
						qpSQT.SQT_EnableTxCounter(nCards, false);
						nCards--;
					}
					
                    //max port number = 3
                    if (m_NumConns > 3)
                    {
                        // The cap is applied after the loop, so every reported card has its ports
                        // disabled here. DisablePorts and EnablePorts use the capped count, so
                        // with 5 cards they touch only cards 3, 2 and 1.
                        m_NumConns = 3; 
                    }
                    
				}	// there are some SQT option cards
			}
			return m_Activated;
		}	// QPSqtConnect

		/// <summary>
		/// API to disable all QyVP ports
		/// </summary>
		public void DisablePorts()
		{
			// m_NumConns is 0 before a successful connect, and then no port is touched.
			int			nCards = m_NumConns;

			while (nCards > 0)
			{
				for (int chn = 0; chn <= 2; chn += 2)
					qpSQT.SQT_DisablePort(nCards, chn);
				nCards--;
			}
		}	// DisablePorts

		/// <summary>
		/// API to enable all QyVP ports
		/// </summary>
		public void EnablePorts()
		{
			int			nCards = m_NumConns;

			while (nCards > 0)
			{
				for (int chn = 0; chn <= 2; chn += 2)
					qpSQT.SQT_EnablePort(nCards, chn);
				nCards--;
			}
		}	// EnablePorts

		/// <summary>
		/// Find out how many option cards are present
		/// </summary>
		/// <returns>int</returns>
		public int NumberOfCards()
		{
			// With no qpSQT the count stays 0. It still passes through the SIB-only rule below.
			int nCards = 0;

			if (qpSQT != null)
				nCards = qpSQT.SQT_OptionCards();

			// Once the frame is activated and fewer than two option cards report, the count is
			// forced to 1 and sibOnly is set. Nothing shown ever clears sibOnly, so later calls
			// skip this branch and return the raw count.
			if (m_Activated && !sibOnly && nCards < 2)
			{
				nCards = 1;
				sibOnly = true;
			}
			// Make it available for others to use
			m_lastCardNum = nCards;
			return nCards;
		}	// NumberOfCards

		/// <summary>
		/// Release the SQT
		/// </summary>
		/// <returns></returns>
		private bool QPSqtDisconnect()
		{
			return qpSQT.SQT_Disconnect();
		}	// QPSqtDisconnect

		/// <summary>
		/// Release the SIB interface
		/// </summary>
		/// <returns></returns>
		private bool SSibDisconnect()
		{
			return qpSQT.SSIBCtrl.SSIB_Disconnect();
		}	// ssibDisconnect

		/// <summary>
		/// See if the SQT is responding. May time-out
		/// </summary>
		/// <returns>true if replies</returns>
		public bool SQTPresent()
		{
			// A negative read of register 0 on card 0 means no reply. The call may block until the
			// library times out.
			return (qpSQT.SQT_RdRegister(0, 0) >= 0);
		}	// SQTPresent


		public bool SSIBPresent() 
		{
			return qpSQT.SSIBCtrl.IsPresent();
		}

		public bool TestForSSIB()
		{
			return qpSQT.TestForSSIB();
		}	// TestForSSIB

		/// <summary>
		/// Activate the SQT installation
		/// </summary>
		/// <param name="activate"></param>
		/// <returns></returns>
		public bool PlugSQTConnect(bool activate)
		{
			if (activate)
				return QPSqtConnect(true);
			else
				return QPSqtDisconnect();
		}	// PlugSQTConnect

		/// <summary>
		/// Activate the SIB interface
		/// </summary>
		/// <param name="activate"></param>
		/// <returns></returns>
		public bool PlugSSIBConnect(bool activate)
		{
			if (activate)
				return SSibConnect();
			else
				return SSibDisconnect();
		}	// PlugSSIBConnect

		// Properties
		/// <summary>
		/// Number of port cards in the installation
		/// </summary>
		public int NumberPorts
		{
			get { return m_NumConns; }
		}	// NumberPorts

		/// <summary>
		/// indicate if the SQT plug-in is active
		/// </summary>
		public bool PlugActivated
		{	// readonly
			// This holds the library status read once in the constructor and is not refreshed.
			get { return vpActive_state; }
		}	// PlugActivated

		/// <summary>
		/// PUBLIC: Number of SQT option cards in the installation
		/// </summary>
		public int NumCards
		{
			// This returns the same capped value as NumberPorts, at most 3.
			get { return m_NumConns; }
		}	// NumCards

		/// <summary>
		/// For a no-Lease application
		/// </summary>
		public bool SIBOnly
		{
			get { return sibOnly; }
		}	// SIBonly

		/// <summary>
		/// Tell whether a proper SIB activation is available
		/// </summary>
		public bool SSibActive
		{
			get { return sit != null && sit.SSIBmodeA; }
		}	// SSibActive

		/// <summary>
		/// computes Unix translation of clock data
		/// </summary>
		/// <returns>long</returns>
		private long UnixTime()
		{
			DateTime dt = DateTime.Now;
			// DateTime.Now is local time, so the seconds count includes the local UTC offset.
			DateTime unixRef = new DateTime(1970, 1, 1,0,0,0,0);
			TimeSpan span = dt - unixRef;
			// The cast drops any fractional seconds.
			Int64 tout = (long)(span.TotalSeconds);
			return tout;
		}	// UnixTime

		/// <summary>
		/// Provide version info
		/// </summary>
		/// <returns></returns>
		public string getVersion()
		{
			return qpSQT.VpInterfaceLib_Version;
		}	// getVersion

		#region Member Functions
		// set the callback events
		private void SetEvents()
		{

			if (qpSQT != null) 
			{
				// register events to inform DeviceN main of device changes
				qpSQT.VPframeDeviceChange += new VpLIB.VpSIBEventHandler(OnVPframeDeviceChange);
			}
		}

		// detect device changes
		private void OnVPframeDeviceChange(object sender, VpLIB.SIBEventArgs e)
		{			
			// The frame's node count is passed on unchanged in SQTEventArgs.
			OnSqtDeviceChange(e.VPnodeCnt);
		}
                	
		protected virtual void OnSqtDeviceChange(int nodeCnt)
		{           
			// With no subscribers the notice is dropped.
			if (NotifyDeviceChange != null)
			{
				NotifyDeviceChange(this, new SQTEventArgs(nodeCnt));
			}
		}
        #endregion
	}	// QPSQT
}	// LantaVel
