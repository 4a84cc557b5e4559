/*
 * Bus-reset notification path for VpLIB: the static callback reaches the instance through myClass,
 * recounts the PHY nodes and raises VPframeDeviceChange only when the count has changed.
 */
using System;
using System.Security;
using System.Resources;
using QPVpLib;
namespace VPSILib
{
    public partial class VpLIB
    {
        public delegate void VpSIBEventHandler(object sender, SIBEventArgs e);

        public event VpSIBEventHandler VPframeDeviceChange;
        public class SIBEventArgs : EventArgs
        {
            public readonly int VPnodeCnt;
            public SIBEventArgs(int nodeCnt)
            {
                VPnodeCnt = nodeCnt;
            }
        }
        public static VpLIB myClass;
        /// <summary>
        /// Resets on other adapters are ignored. On a match the new count is stored before the
        /// event fires with a null sender, so handlers reading NodeCount already see it.
        /// </summary>
        public static void BusResetCallBack(uint AdapterIndex)
        {
            if (AdapterIndex == myClass._AdapterIndex)
            {
                int currNodeCnt = myClass._VpNodeCnt;
                int newNodeCnt;

                if (currNodeCnt != (newNodeCnt=myClass.VpNodeCount()))
                {
                    myClass._VpNodeCnt = newNodeCnt;

                    if (myClass.VPframeDeviceChange != null)
                    {
                        myClass.VPframeDeviceChange(null,new SIBEventArgs(newNodeCnt));

                    }
                }
            }
        }

        //
        // SBM CONTROL LAYER SETUP/CLEANUP METHODS
        //

        public bool InitSSIBInterface()
        {
            // The SSIBInterface is created once and then reused; its constructor stops the service
            // through SetSBMControl.
            if (SSIBCtrl == null)
            {
                SSIBCtrl = new SSIBInterface(_AdapterCount);
            }
            return (SSIBCtrl!=null);
        }
    }

}
