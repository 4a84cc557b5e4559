/*
 * Drives an SQT device through a VPSILib.VpLIB instance and reports each step by writing resource
 * strings into the parent Label's Text. The constructor builds the library and, only when its
 * Status is true, creates the VISA and report channels, the SQTmodule and the device-change
 * subscription. PlugSQTConnect and PlugSSIBConnect route to private connect and disconnect
 * methods. SQT connection counts option cards through NumberOfCards, stores the capped count in
 * m_NumConns, and DisablePorts and EnablePorts later loop over that count. Device changes from the
 * library are raised again as NotifyDeviceChange with SQTEventArgs.
 */
using System;

using System.Windows.Forms;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Resources;

namespace LantaVel
{
    public class QPSQT:System.Windows.Forms.Form
    {
// declare the event
public event DeviceChangeEventHandler NotifyDeviceChange;

        /// <summary>
        /// Receives progress text; the constructor writes to it at once, so it must not be null.
        /// </summary>
        Label parent;
        ResourceManager rcMgr;

        public VPSILib.VpLIB qpSQT;
        public VisaChannel viChannel;
        public SQTmodule sit;
        public REPchannel repRx;
        public REPchannel repTx;
        public Level lvFrm;

        /// <summary>
        /// Set by QPSqtConnect from the card count, capped at 3, and used as the highest card
        /// number by DisablePorts and EnablePorts.
        /// </summary>
        private int m_NumConns = 0;

        /// <summary>
        /// Holds the last value NumberOfCards returned.
        /// </summary>
        private int m_lastCardNum = 0;

        private Boolean m_Activated = false;
        private Boolean vpActive_state = false;
        /// <summary>
        /// Set to true by NumberOfCards once an activated device reports fewer than 2 cards; no
        /// shown code sets it back to false.
        /// </summary>
        private Boolean sibOnly = false;
        
        public String vtgAmp = "diff";
        public int ampScaleTest = 2;

        /// <summary>
        /// Writes to debug output instead of showing a box; in the two-argument overload s2 is the
        /// debug category.
        /// </summary>
        public void MessageBoxShow(string s1)
        {
            Debug.WriteLine(s1);
        }

        public void MessageBoxShow(string s1, string s2)
        {
            Debug.WriteLine(s1, s2);
        }

        public QPSQT(Label obj)
        {
            this.parent = obj;
            rcMgr = new ResourceManager("LantaVel.lantaVelResources", System.Reflection.Assembly.GetExecutingAssembly());
            parent.Text = (rcMgr.GetString("MsgInitializeFrame"));
            qpSQT = new VPSILib.VpLIB(rcMgr);
            // Every channel and the event subscription below depend on this flag; when it is false
            // those fields stay null.
            vpActive_state = qpSQT.Status;

            if (Boolean.Equals(vpActive_state, true))
            {
                // Each channel has its own try, so one failure shows its message, leaves that
                // field null and does not stop the others.
                try
                {
                    viChannel = new VisaChannel();
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(rcMgr.GetString("MsgGpibChInitFail"));
                }

                try
                {
                    repRx = new REPchannel();
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(rcMgr.GetString("MsgRepChInitFail"));
                }
                try
                {
                    repTx = new REPchannel();
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show(rcMgr.GetString("MsgRepChInitFail"));
                }
                // repRx is not checked here, so sit can exist while repRx is null; sit stays null
                // if either checked channel failed.
                if (viChannel != null && repTx != null)
                {
                    sit = new SQTmodule(this);
                }
                SetEvents();
            }
        }

        public string SQTVersion()
        {
            return qpSQT.VpInterfaceLib_Version;
        }

        private Boolean SSibConnect()
        {
            // The SSIB connect runs only when sit exists, SSIBmodeA is still false and Find_SSIB
            // succeeds; its result is stored in SSIBmodeA.
            if (qpSQT.InitSSIBInterface()) // if not already initialized
            {
                parent.Text = rcMgr.GetString("MsgSSIBConnect");
                if (sit != null && (sit.SSIBmodeA == false) && qpSQT.SSIBCtrl.Find_SSIB())
                    sit.SSIBmodeA = qpSQT.SSIBCtrl.SSIB_Connect();
            }
            else MessageBox.Show(rcMgr.GetString("MsgSSIBActivationFail"), "SSIB Interface", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            // Returns false whenever sit is null, even if the interface initialized.
            return sit != null && sit.SSIBmodeA;
        }

        public Boolean TestForSQT()
        {
            Boolean sqtPresent;
            sqtPresent = qpSQT.TestForSQT();
            return sqtPresent;
        }

        private Boolean QPSqtConnect(Boolean annex)
        {
            int portVal;
            int cardNum = 0;

            // Cleared first, so a missing SQT or a failed connect leaves PlugActivated-style
            // checks reading false.
            m_Activated = false;
            if (TestForSQT())
            {
                parent.Text = (rcMgr.GetString("MsgSQTConnect"));

                m_Activated = qpSQT.SQT_Connect();

                if (!m_Activated)
                {
                    /* Launch a warning message */
                    System.Windows.Forms.MessageBox.Show(rcMgr.GetString("MsgActivationFail"));
                    return false;
                }

                parent.Text = (rcMgr.GetString("MsgSQTOptions"));

                // Get the number of installed SQT option cards
                // that can be used by the SQT
                cardNum = NumberOfCards();
                // Worked example: with the first connect, a report of 0 or 1 cards becomes 1 and
                // sets sibOnly, so the loop is skipped; a report of 4 disables cards 4 to 1 and
                // m_NumConns ends at 3.
                m_NumConns = cardNum;
                if (m_NumConns == 0)
                    System.Windows.Forms.MessageBox.Show(rcMgr.GetString("MsgNoOptionCards"));
                else
                    while (cardNum > 0 && !sibOnly)
                    {
                        {
                            parent.Text = (rcMgr.GetString("MsgSQTDisablePorts"));
                            // Visits ports 0 and 2 only; port 1 is left alone.
                            for (portVal = 0; portVal <= 2; portVal += 2)
                            {
                                qpSQT.SQT_DisablePort(cardNum, portVal);
                            }
                            parent.Text = (rcMgr.GetString("MsgSQTEnableCounters"));
                            qpSQT.SQT_EnableErrCounter(cardNum, false);
                            qpSQT.SQT_EnableTxCounter(cardNum, false);
                            cardNum--;
                        }
                    }
                // The cap applies after the loop, so every card was reset but later enable and
                // disable calls reach only cards 1 to 3.
                if (m_NumConns > 3)
                    m_NumConns = 3;
            }
            return m_Activated;
        }

        public void DisablePorts()
        {
            // Card numbers run from m_NumConns down to 1, and ports 0 and 2 on each, matching the
            // loop in QPSqtConnect.
            int ndx = m_NumConns;
            while (ndx > 0)
            {
                // don't touch the comm. ports
                int portVal = 0;
                do {
                    qpSQT.SQT_DisablePort(ndx, portVal);
                    portVal += 2;
                } while (portVal <= 2);
                ndx--;
            }
        }

        public void EnablePorts()
        {
            int ndx = m_NumConns;
            while (ndx > 0)
            {
                 // don't touch the comm. ports
                int portVal = 0;
                do {
                    qpSQT.SQT_EnablePort(ndx, portVal);
                    portVal += 2;
                } while (portVal <= 2);
                ndx--;
            }
        }    

        public int NumberOfCards()
        {
            int cardQty = 0;
            if (qpSQT != null)
                cardQty = qpSQT.SQT_OptionCards();
            // While activated and not yet in SIB-only mode, fewer than 2 cards counts as one and
            // switches sibOnly on; after that the raw count is returned.
            if ((m_Activated && !sibOnly ) && (cardQty < 2))
            {
                cardQty = 1;
                sibOnly = true;
            }
            m_lastCardNum = cardQty;
            return cardQty;
        }

        private Boolean QPSqtDisconnect()
        {
            return qpSQT.SQT_Disconnect();
        }

        private Boolean SSibDisconnect()
        {
            return qpSQT.SSIBCtrl.SSIB_Disconnect();
        }

        public Boolean SQTPresent()
        {
                // A non-negative read of register 0 on card 0 counts as present.
                return (qpSQT.SQT_RdRegister(0, 0) >= 0);
        }

        public Boolean SSIBPresent()
        {
            return (qpSQT.SSIBCtrl.IsPresent());
        }

        public Boolean TestForSSIB()
        {
            return (qpSQT.TestForSSIB());
        }

        public Boolean PlugSQTConnect(Boolean activate)
        {
            if (activate)
                return (QPSqtConnect(true));
            else return (QPSqtDisconnect());
        }

        public Boolean PlugSSIBConnect(Boolean activate)
        {
            if (activate)
                return (SSibConnect());
            else return  (SSibDisconnect());
        }

        public int NumberPorts
        {
            get
            {
                return m_NumConns;
            }
        }

        public Boolean PlugActivated
        {
            get
            {
                return vpActive_state;
            }
        }

        public int NumCards
        {
            get
            {
                return m_NumConns;
            }
        }

        public Boolean SIBOnly
        {
            get
            {
                return sibOnly;
            }
        }

        public Boolean SSibActive
        {
            get
            {
                return sit != null && sit.SSIBmodeA;
            }
        }

        /// <summary>
        /// Counts whole seconds from 1970-01-01 to the current local time from DateTime.Now; the
        /// cast drops the fraction.
        /// </summary>
        private long UnixTime()
        {
            DateTime utc = DateTime.Now;
            DateTime zeroTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            TimeSpan ts = utc - zeroTime;
            long tickCount = (long)ts.TotalSeconds;
            return (tickCount);
        }

        public String getVersion()
        {
            return qpSQT.VpInterfaceLib_Version;
        }

// eventing features
/////////////////////////////////
	void SetEvents()
	{
            if (qpSQT != null)
            {
                // Subscribes to device changes; only the constructor calls this, and only when the
                // library is active.
                qpSQT.VPframeDeviceChange += new VPSILib.VpLIB.VpSIBEventHandler(OnVPframeDeviceChange);
            }
	}

        void OnVPframeDeviceChange(object sender, VPSILib.VpLIB.SIBEventArgs e)
        {
            // notify the main program with our own event.
            OnSqtDeviceChange(e.VPnodeCnt);
        }

    /// <summary>
    /// Raises only when there are subscribers, with this form as sender and the library's node
    /// count in the arguments.
    /// </summary>
    protected virtual void OnSqtDeviceChange(int nodeCnt)
    {
        // copy to a temporary variable to be thread-safe.
        DeviceChangeEventHandler temp = NotifyDeviceChange;
        
        if (temp != null)
            temp(this, new SQTEventArgs(nodeCnt) );
    }

    }
    /// <summary>
    /// Carries the node count from the library's device-change event to NotifyDeviceChange
    /// subscribers.
    /// </summary>
    public class SQTEventArgs : EventArgs
    {
        public readonly int VPnodeCnt;

        public SQTEventArgs(int _nodeCnt)
        {
            VPnodeCnt = (int)_nodeCnt;
        }
    }
}
