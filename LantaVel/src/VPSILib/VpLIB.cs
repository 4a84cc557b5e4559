/*
 * The constructor initializes QPSdk, counts the adapters and makes this instance the static
 * myClass that the bus-reset callback, NodeCount and SSIBInterface use. TestForSQT and TestForSSIB
 * search the adapters for devices of each profile. TestForSQT also records the SQT labels and
 * registers the bus-reset callback once. Each operation stores its QPSdk result in _VpStatus,
 * which Status reports as a bool.
 */
using System.Security;
using System.Resources;
using QPVpLib;

namespace VPSILib
{
    public partial class VpLIB
    {
        //----------------------------------------------------------
        // Defines
        //----------------------------------------------------------
        #region Defines

        // PHY_CONNECT_FLAGS_REG
        private const short PHY_RXOK = 0x0200;      // Mask: RXOK
        private const short PHY_CONNECTED = 0x0400; // Mask: CONNECTED

        //
        // QPREG blocks
        //

        // BLOCK 0
        private const int BLK0_START = 0;
        private const int BLK0_END = 18;
        // BLOCK 1
        private const int OPTS_BLK_START = 20;
        private const int OPTS_BLK_END = 24;
        // BLOCK 2
        private const int PHY_BLK_START = 128;
        private const int PHY_BLK_END = 166;

        private const int MAX_SRT_CARDS = 6;

        // Max tone registers(16 devices * 2 set)
        private const int MAX_TONE_REGS = 32;

        // Base register increments
        private const byte PHY_REG_INC = 0x00;
        /// <summary>
        /// Block increments that BlkRegOffset adds to card * CARD_BLK_INC; several share a value,
        /// such as RST_CNT_INC and ERR_CNT_INC at 2 and PORT_BLK_INC and CNT_REG_INC at 3.
        /// </summary>
        private const byte RDAC_POT_INC = 0x06;
        private const byte RDAC_REG_INC = 0x05;
        private const byte PORT_BLK_INC = 0x03;
        private const byte EEMEM_BLK_INC = 0x04;
        private const byte OPT_BLK_INC = 0x02;
        private const byte RST_CNT_INC = 0x02;
        private const byte ERR_CNT_INC = 0x02;
        private const byte CNT_REG_INC = 0x03;
        /// <summary>
        /// Each card spans eight blocks, so card n starts at block 8n.
        /// </summary>
        private const byte CARD_BLK_INC = 0x08;

        /// <summary>
        /// Absolute block numbers, not relative to a card: tone codes start at block 0x40, and the
        /// start-tone register is in block 2.
        /// </summary>
        private const byte TONE_BLK_OFFSET = 0x40;
        private const byte START_TONE_BLK = 0x02;

        // REGISTER WRITE DELAY in MSEC
        private const int REG_WRT_TO_RD_DLY = 100;
        #endregion

        //
        // Attributes/member variables
        //
        #region attributes and member variables
        private ResourceManager _rcMgr;
        private QPSdk.VP_STATUS _VpStatus = QPSdk.VP_STATUS.STATUS_NO_INIT;
        private ushort[] _SQTLblLst;
        private ushort _VpLabel = 0;
        /// <summary>
        /// Zero means no SQT connection; SQT_Connect sets it and a successful SQT_Disconnect clears
        /// it.
        /// </summary>
        private uint _hDeviceConn = 0;
        private int _ConnIndex;
        private static string SIB_LIB_VER_STRING = "1.0.0";
        private int _AdapterCount = 0;
        private int _AdapterIndex = 0;
        private int _VpNodeCnt = 0;
        private uint _SQTDevCnt = 0;
        private bool _bResetIsRegistered = false;
        /// <summary>
        /// Static buffers shared by all instances and by SSIBInterface: write responses, the
        /// 64-byte read-back and the 64-byte write pattern.
        /// </summary>
        private static uint[] _wrtRspBuffer = new uint[8];
        private static byte[] _rdRESPBuff = new byte[64];
        private static byte[] _patternBuff = new byte[64];
        public SSIBInterface SSIBCtrl = null;
        /// <summary>
        /// Kept in a field so the delegate handed to VPRegisterBusResetNotification stays reachable
        /// for as long as this instance is.
        /// </summary>
        private QPSdk.fBusResetCallBack myBusResetCallBack = new QPSdk.fBusResetCallBack(BusResetCallBack);
        #endregion

        //
        // Class Constructor/Destructor
        //
        #region VpLIBClass
        public VpLIB(ResourceManager rcMgr)
        {
            _rcMgr = rcMgr;
            // Each new instance replaces myClass, so the static callback, NodeCount and Find_SSIB
            // all act on the most recently constructed VpLIB.
            myClass = this;
            _VpStatus = QPSdk.VP_STATUS.STATUS_INVALID_PARAMETER;
            if ((_VpStatus = QPSdk.VpInitialize()) == QPSdk.VP_STATUS.STATUS_SUCCESS)
                _VpStatus = QPSdk.VPGetAdapterCount(out _AdapterCount);
            // No adapters or any failure leaves STATUS_NOT_FOUND, which Status reports as false.
            if (_AdapterCount == 0 || _VpStatus != QPSdk.VP_STATUS.STATUS_SUCCESS)
            _VpStatus = QPSdk.VP_STATUS.STATUS_NOT_FOUND;
        }
        #endregion
        //
        // Methods
        //
        #region Methods
        // Find VpNodes
        private int VpNodeCount()
        {
            int nodeCnt = 0;
            ulong phyMask = 0;

            // Counts the set bits of the PHY node mask on _AdapterIndex; a failed call gives 0.
            if (QPSdk.VPGetPhyNodeIds(_AdapterIndex, out phyMask) == QPSdk.VP_STATUS.STATUS_SUCCESS)
            {
                while (phyMask != 0)
                {
                    if ((phyMask & 0x01) != 0)
                        nodeCnt++;

                    phyMask >>= 1;
                }
            }
            return nodeCnt;
        }

        // Look for an SSIB device on any adapter
        public bool TestForSSIB()
        {
            uint devCnt = 0;

            _VpStatus = QPSdk.VP_STATUS.STATUS_INVALID_PARAMETER;
            if (_AdapterCount > 0)
            {
                QPSdk.VpInitializeDeviceProfile(SSIBInterface.SSIB_PROFILE_ID,
                                                3,
                                                SSIBInterface.VPSSIB_CONFIG_ID,
                                                SSIBInterface.VPSSIB_CONFIG_VER);
                // Uses a local index, so unlike TestForSQT this search leaves _AdapterIndex
                // unchanged.
                for (int adapter = 0; adapter < _AdapterCount; adapter++)
                {
                    _VpStatus = QPSdk.VPDeviceCount(adapter, out devCnt);
                    if (devCnt > 0 && _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        break;
                }
            }
            return (devCnt > 0 && _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // Look for SQT devices and register for bus reset notification
        public bool TestForSQT()
        {
            uint devCnt = 0;

            _VpStatus = QPSdk.VP_STATUS.STATUS_INVALID_PARAMETER;
            if (_AdapterCount > 0)
            {
                QPSdk.VpInitializeDeviceProfile(VPSQT_PROFILE_ID, 3, VPSQT_CONFIG_ID, VPSQT_CONFIG_VER);

                for (_AdapterIndex = 0; _AdapterIndex < _AdapterCount; _AdapterIndex++)
                {
                    _VpStatus = QPSdk.VPDeviceCount(_AdapterIndex, out devCnt);
                    if (devCnt > 0 && _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        break;
                }
                // The decrement runs only when no adapter matched, keeping the index in range.
                if (_AdapterIndex >= _AdapterCount)
                    _AdapterIndex--;

                if (devCnt > 0 && _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                {
                    byte[] lblFlags = new byte[devCnt];
                    _SQTLblLst = new ushort[devCnt];
                    int lblBytes = (int)devCnt * 2;

                    _VpStatus = QPSdk.VPGetDeviceLabelList(_AdapterIndex, out lblBytes, _SQTLblLst, lblFlags);
                    if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        _SQTDevCnt = devCnt;

                    // Refreshes the node count that the bus-reset callback compares against.
                    myClass._VpNodeCnt = VpNodeCount();
                }

                // Registration is tried once per instance, and its status replaces _VpStatus, so
                // on the first call a failed registration makes the result false even when devices
                // were found.
                if (!_bResetIsRegistered)
                {
                    if ((_VpStatus = QPSdk.VPRegisterBusResetNotification((uint)_AdapterIndex, myBusResetCallBack)) == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        _bResetIsRegistered = true;
                }
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS && devCnt > 0);
        }
        #endregion
        //
        // Properties
        //
        #region Properties

        public int NodeCount
        {
            // Reads from myClass, not from this instance.
            get { return myClass._VpNodeCnt; }
        }

        /// <summary>
        /// Read Only, Get driver status
        /// </summary>
        public bool Status
        {
            get { return _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS; }
        }
        /// <summary>
        /// Read Only, Get driver status.ToE return value
        /// </summary>
        public string StatusMsg
        {
            get { return QPSdk.VpGetStatus1394MessageString(); }
        }
        /// <summary>
        /// Read Only, Get library version
        /// </summary>
        public string VpInterfaceLib_Version
        {
            get { return SIB_LIB_VER_STRING; }
        }
        #endregion
    }
}
