/*
 * Drives SQT and SSIB test cards through the QPVpLib.QPSdk virtual-physical library, and for the
 * SSIB also drives a 1394 adapter directly through UB1394.dll. The VpLIB constructor initializes
 * the library and counts adapters. TestForSQT then finds the adapter with SQT devices, reads their
 * labels and registers a bus-reset callback, and SQT_Connect opens one connection that every SQT_
 * method needs before it reads or writes card registers. InitSSIBInterface builds the nested
 * SSIBInterface; its Find_SSIB, SSIB_Connect and OpenDeviceHandle must run in that order, the last
 * picking through SetTopo the responder node that the pattern transfers address. The static
 * myClass reference lets the static callback and the nested class reach the last constructed
 * VpLIB, and static buffers hold write responses and the 64-byte pattern shared by both parts.
 */
using System;
using System.Diagnostics; // for SSIB
using System.Resources;
using System.Runtime.InteropServices;	// for SSIB
using System.Threading;

namespace VPSILib
{
    /// <summary>
    /// Holds one library session for SQT cards: the adapter index chosen by TestForSQT, the device
    /// label list, one connection handle and the last status. The register methods share one
    /// pattern: they preset _VpStatus to a failure value, act only when _hDeviceConn is non-zero,
    /// then return true, or the value read, only when the final status is success. The nested
    /// SSIBInterface keeps its own adapter index, labels and handles, but uses this class's static
    /// buffers and writes the node count on myClass.
    /// </summary>
    public class VpLIB
    {
        #region Physical interface register field bits

        // PHYSICAL STATUS BITS
        private const short PHY_RXOK = 0x0200;
        /// <summary>
        /// Bit 10 of the same 16-bit word, tested by SQT_Connected; in the SQT_RdPHYPortRegister
        /// layout it is bit 2 of register 8.
        /// </summary>
        private const short PHY_CONNECTED = 0x0400;		// for SSIB

        #endregion

        #region misc constants

        private const int BLK0_START = 0;
        private const int BLK0_END = 18;

        private const int OPTS_BLK_START = 0B00010100;
        private const int OPTS_BLK_END = 0B00011000;

        private const int PHY_BLK_START = 0B10000000;
        private const int PHY_BLK_END = 0B10100110;

        private const int MAX_SRT_CARDS = 6;
        /// <summary>
        /// Number of tone registers that SQT_ClrToneCodes clears, and the largest total that
        /// SQT_SetToneCodes accepts. At eight registers per block (offsets 0 to 14 in steps of 2),
        /// the 32 entries fill tone blocks 64 to 67.
        /// </summary>
        private const int MAX_TONE_REGS = 32;

        /// <summary>
        /// Profile name, configuration ID and version passed to VpInitializeDeviceProfile by
        /// TestForSQT before it counts devices. TestForSSIB and Find_SSIB each initialize the SSIB
        /// profile from SSIBInterface's fields before their own counts.
        /// </summary>
        private const string VPSQT_PROFILE_ID = "SQT";
        private const uint VPSQT_CONFIG_ID = 41005;
        private const uint VPSQT_CONFIG_VER = 65536;
        private const int VPSQT_GUID_0 = 46765;
        private const int VPSQT_GUID_1 = 44716;
        private const int VPSQT_GUID_2 = 31870;
        private const int VPSQT_GUID_3 = 54078;
        
        #region Register and data access constants
        //////////////////////////////////////////////////////////////////////////////////
        // Serial I/O register blk and register access constants
        //
        private const byte PHY_REG_INC = 0;
        /// <summary>
        /// Block increments that BlkRegOffset adds to cardNum * CARD_BLK_INC. For card 1 the RDAC
        /// write block is 8 + 6 = 14, the RDAC read block 8 + 5 = 13, the port/control block 8 + 3
        /// = 11, the EEMEM block 8 + 4 = 12 and the option block 8 + 2 = 10.
        /// </summary>
        private const byte RDAC_POT_INC = 6;
        private const byte RDAC_REG_INC = 5;
        private const byte PORT_BLK_INC = 3;
        private const byte EEMEM_BLK_INC = 4;
        private const byte OPT_BLK_INC = 2;

        /// <summary>
        /// Reset and port-error counters share block increment 2. CNT_REG_INC equals PORT_BLK_INC,
        /// so the counter registers sit in the same block as the port control word and are told
        /// apart only by register offset: 0 for control, then 2, 4, 6, 8 and 10 for the counters.
        /// </summary>
        private const byte RST_CNT_INC = 2;
        private const byte ERR_CNT_INC = 2;
        private const byte CNT_REG_INC = 3;

        /// <summary>
        /// Applied once after each RDAC or EEMEM write and again before each retry read. A write
        /// that never verifies therefore sleeps the calling thread for about 100 + 2 × 100 = 300
        /// ms.
        /// </summary>
        private const int REG_WRT_TO_RD_DLY = 100;		// delay in ms after a write to allow eemem to settle
        /// <summary>
        /// Each card owns eight consecutive register blocks. Card 0 uses blocks 0–7 and card 2 uses
        /// 16–23, and BlkRegOffset adds the block increment inside that range.
        /// </summary>
        private const byte CARD_BLK_INC = 8;
        /// <summary>
        /// Tone registers are addressed by absolute block number, not per card. Entries go to
        /// blocks 64, 65, 66 and 67, just past the 64 blocks that cards 0 to 7 occupy.
        /// </summary>
        private const byte TONE_BLK_OFFSET = 64;			// byte offset to 1st tone block of 2 4-byte regs
        /// <summary>
        /// SQT_StartToning writes its start/stop word to this absolute block at register 0,
        /// whatever the card number.
        /// </summary>
        private const byte START_TONE_BLK = 2;			// 1st tone blk of 2 4-byte regs

        #endregion
        #endregion

        /// <summary>
        /// Raised by BusResetCallBack with a null sender and the new node count, and only when the
        /// count differs from the stored one. The event that fires is the one on the VpLIB held in
        /// myClass.
        /// </summary>
        public event VpSIBEventHandler VPframeDeviceChange;

        #region private Virtual Physical Interface (VP) utility routines

        /// <summary>
        /// Static handler handed to the library through myBusResetCallBack. It relies on myClass,
        /// which the constructor sets, and ignores resets reported for any adapter other than the
        /// one TestForSQT selected. A reset that leaves the count unchanged raises nothing. A
        /// stored count of 3 and a recount of 4 stores 4 and raises VPframeDeviceChange with
        /// VPnodeCnt = 4.
        /// </summary>
        public static void BusResetCallBack(uint AdapterIndex)
        {
            int VpNodeCnt;
            int NewNodeCnt;

            if (AdapterIndex == myClass._AdapterIndex)
            {
                VpNodeCnt = myClass._VpNodeCnt;										// save the current count
                NewNodeCnt = myClass.VpNodeCount();		// get the new count
                if (VpNodeCnt != NewNodeCnt)
                {
                    myClass._VpNodeCnt = NewNodeCnt;			// save the latest count
                    // With no handler attached the event is skipped, but the new count is still
                    // stored.
                    if (myClass.VPframeDeviceChange != null)
                        // report new node count
                        myClass.VPframeDeviceChange(null, new SIBEventArgs(NewNodeCnt));
                }
            }
        }
        #endregion

        #region public Virtual Physical Interface (VP) utility routines

        /// <summary>
        /// Fixed version string returned by VpInterfaceLib_Version; it is not read from the device
        /// or the library.
        /// </summary>
        private static string SIB_LIB_VER_STRING = "1.0.0";
        /// <summary>
        /// Creates the SSIB helper once and passes it the adapter count found by the constructor.
        /// Construction fills the shared pattern buffer and issues a service stop command through
        /// cmd, so calls after the first do neither. The check runs on the reference that new just
        /// assigned, so the method returns true whenever construction completes.
        /// </summary>
        public bool InitSSIBInterface()
        {
            // if it does not already exist create the SSIB class
            if (SSIBCtrl == null) SSIBCtrl = new SSIBInterface(_AdapterCount);

            // return true if the call was successful
            return (SSIBCtrl != null);
        }
        #endregion

        private ResourceManager _rcMgr;

        /// <summary>
        /// Outcome of the latest library call made by this object. Nearly every method overwrites
        /// it before acting, so Status describes only the most recent operation, not the connection
        /// as a whole.
        /// </summary>
        private QPVpLib.QPSdk.VP_STATUS _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_STATUS;
        private ushort _VpLabel = 0;
        /// <summary>
        /// Device labels filled by TestForSQT. SQT_Connect uses only the first entry, so TestForSQT
        /// must succeed before SQT_Connect runs.
        /// </summary>
        private ushort[] _SQTLblLst;
        /// <summary>
        /// Connection handle from SQT_Connect. Zero means not connected, and every SQT_ register
        /// method checks it before reaching the card.
        /// </summary>
        private uint _hDeviceConn = 0;
        /// <summary>
        /// Stored only when the label list was read successfully.
        /// </summary>
        private uint _SQTDevCnt = 0;

        /// <summary>
        /// Adapter count from the constructor; zero makes TestForSQT and TestForSSIB skip their
        /// search and return false.
        /// </summary>
        private int _AdapterCount = 0;
        /// <summary>
        /// Adapter that TestForSQT settled on. It is also that method's loop variable, and
        /// BusResetCallBack and VpNodeCount compare and query against it.
        /// </summary>
        private int _AdapterIndex = 0;
        /// <summary>
        /// Last known node count. TestForSQT, Find_SSIB and BusResetCallBack set it through
        /// myClass, and NodeCount reads it.
        /// </summary>
        private int _VpNodeCnt = 0;
        private int _ConnIndex;

        /// <summary>
        /// Keeps TestForSQT from registering the bus-reset callback more than once per object; it
        /// is set only when the registration call returns 0.
        /// </summary>
        private bool _bResetIsRegistered = false;
        /// <summary>
        /// The most recently constructed VpLIB, set in the constructor. The static callback,
        /// NodeCount and SSIBInterface all reach through it, so constructing a second VpLIB
        /// redirects all of them to the new object.
        /// </summary>
        public static VpLIB myClass = null;
        /// <summary>
        /// Storing the delegate in an instance field keeps it reachable by the garbage collector
        /// for as long as this object lives, which the registration made in TestForSQT needs in
        /// order to invoke it later.
        /// </summary>
        private QPVpLib.QPSdk.fBusResetCallBack myBusResetCallBack = new QPVpLib.QPSdk.fBusResetCallBack(BusResetCallBack);
        
        // for SSIB control interface
        public SSIBInterface SSIBCtrl = null;
        // this is data that is comman between SSIB and SQT
        private static uint[] _wrtRspBuffer = new uint[8];
        /// <summary>
        /// Receives the 64 bytes read back by RBRpattern. Like _wrtRspBuffer, which every register
        /// write passes as its response buffer, it is static and shared by all instances.
        /// </summary>
        private static byte[] _rdRESPBuff = new byte[64];
        /// <summary>
        /// Pattern sent by WBRpattern. The SSIBInterface constructor fills it, and every VpLIB and
        /// SSIBInterface instance uses this one array.
        /// </summary>
        private static byte[] _patternBuff = new byte[64];

        /// <summary>
        /// 
        /// </summary>
        /// <param name="rcMgr"></param>
        public VpLIB(ResourceManager rcMgr)
        {
            _rcMgr = rcMgr;

            // Set before the library is initialized, so the static callback and SSIBInterface can
            // reach this object.
            myClass = this;

            // Initialize the VP library
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_BAD_STATUS;

            // The adapter count is requested only after VpInitialize reports success; otherwise
            // _VpStatus keeps the initialization result.
            if ((_VpStatus = QPVpLib.QPSdk.VpInitialize()) == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
            {
                _VpStatus = QPVpLib.QPSdk.VPGetAdapterCount(out _AdapterCount);
            }
            // Both zero adapters and a failed call become NO_ADAPTER, so Status is false after
            // construction in either case. Zero adapters also makes the test methods return false
            // without searching.
            if (_AdapterCount == 0 || _VpStatus != QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
            {
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_NO_ADAPTER_STATUS;
            }
        }

        /// <summary>
        /// Counts nodes as the set bits in the physical node ID mask of _AdapterIndex. For a mask
        /// of 0b1011 the loop adds 1, 1, 0, 1 and returns 3. A failed query or an empty mask gives
        /// 0.
        /// </summary>
        private int VpNodeCount()
        {
            int Cnt = 0;
            ulong PhyNodeIdBitMsk = 0UL;

            if (QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS == QPVpLib.QPSdk.VPGetPhyNodeIds((int)_AdapterIndex, out PhyNodeIdBitMsk))
                while (PhyNodeIdBitMsk != 0)
                {
                    if ((PhyNodeIdBitMsk & 1) != 0) Cnt++;
                    PhyNodeIdBitMsk >>= 1;
                }
            return Cnt;
        }

        /// <summary>
        /// Reports the count stored on myClass, which is this object only if it was the last VpLIB
        /// constructed.
        /// </summary>
        public int NodeCount
        {
            get
            {
                return myClass._VpNodeCnt;
            }
        }

        /// <summary>
        /// True only when the latest call recorded in _VpStatus succeeded.
        /// </summary>
        public bool Status
        {
            get
            {
                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }
        }

        /// <summary>
        /// The message comes from the library's own status, not from _VpStatus.
        /// </summary>
        public string StatusMsg
        {
            get
            {
                return (QPVpLib.QPSdk.VpGetStatus1394MessageString());
            }
        }

       public string VpInterfaceLib_Version
        {
            get
            {
                return (SIB_LIB_VER_STRING);
            }
        }
        #region public method for SSIB

        /// <summary>
        /// Method to test if SSIB is present.
        /// </summary>
        /// <returns></returns>
        public bool TestForSSIB()
        {
            // Initializes the SSIB profile and scans adapters for SSIB devices, stopping at the
            // first adapter that reports any. The scan uses a local index, so unlike TestForSQT
            // and Find_SSIB it leaves _AdapterIndex, the labels and the connection untouched. It
            // only answers whether a device exists and leaves the status in _VpStatus. With zero
            // adapters the status stays BAD and the answer is false.
            uint SSIBDevCnt = 0;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_BAD_STATUS;
            if (_AdapterCount > 0)
            {
                // initialize the profile
                QPVpLib.QPSdk.VpInitializeDeviceProfile(SSIBInterface.SSIB_PROFILE_ID,
                                                            (byte)3,
														SSIBInterface.VPSSIB_CONFIG_ID, SSIBInterface.VPSSIB_CONFIG_VER);

                // get a count of all siblinks for the card profile 
                for (int i = 0; i < _AdapterCount; i++)
                {
                    _VpStatus = QPVpLib.QPSdk.VPDeviceCount(i, out SSIBDevCnt);
                    // A device count counts only together with a success status; an adapter that
                    // fails moves the scan on to the next one.
                    if (SSIBDevCnt > 0 && _VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) break;
                }
            }

            // Both conditions are needed, because when no adapter had devices the last adapter's
            // count and status are what remain.
            return ((SSIBDevCnt > 0) && (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS));
        }
        #endregion

        #region public method for SQT

        /// <summary>
        /// Method to determine if an SQT card is present.
        /// </summary>
        /// <returns></returns>
        public bool TestForSQT()
        {
            // Finds the first adapter with devices matching the SQT profile, records their labels
            // and the node count, and registers the bus-reset callback once. This must succeed
            // before SQT_Connect, which reads the first label.
            uint SQTDevCnt = 0;

            // assume nothing found
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_BAD_STATUS;

            // number of adapters to search
            if (_AdapterCount > 0)
            {
                // initialize the profile
                QPVpLib.QPSdk.VpInitializeDeviceProfile(	VPSQT_PROFILE_ID,
                                                            (byte)3,
                                            VPSQT_CONFIG_ID, VPSQT_CONFIG_VER);

                // get a count of all sqtlinks for the card profile 
                for (_AdapterIndex = 0; _AdapterIndex < _AdapterCount; _AdapterIndex++)
                {
                    // _AdapterIndex is the loop variable, so after a break it names the adapter
                    // that reported devices.
                    _VpStatus = QPVpLib.QPSdk.VPDeviceCount(_AdapterIndex, out SQTDevCnt);
                    if (SQTDevCnt > 0 && _VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) break;
                }

                // With no match the loop ends at _AdapterCount, one past the last adapter, and
                // stepping back keeps the index in range for the registration below. With 3
                // adapters and no devices the index ends at 3 and is set to 2.
                if (_AdapterIndex >= _AdapterCount) _AdapterIndex--;

                // True only when the loop broke on a match, since otherwise the last adapter's
                // zero count or failed status remains.
                if (SQTDevCnt > 0 && _VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {

                    int arrSize;
                    byte[] tmpArr;

                    arrSize = 0;
                    // Both arrays are sized from the device count, one 16-bit label per device.
                    tmpArr = new byte[SQTDevCnt];
                    _SQTLblLst = new ushort[SQTDevCnt];

                    // Byte size of the label array: for 2 devices, 2 × 2 = 4.
                    arrSize = (int)SQTDevCnt * sizeof(ushort);
                    _VpStatus = QPVpLib.QPSdk.VPGetDeviceLabelList(_AdapterIndex, out arrSize, _SQTLblLst, tmpArr);

                    // The count is kept only if the labels were read, so _SQTDevCnt never counts
                    // devices whose labels are missing.
                    if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) _SQTDevCnt = SQTDevCnt;

                    // Seeds the count that BusResetCallBack later compares against.
                    myClass._VpNodeCnt = VpNodeCount();

                }

                // Registration targets _AdapterIndex even when no device was found, and then that
                // index is the last adapter. The registration status replaces _VpStatus, so on the
                // first call that registers, the return value reflects the registration as well as
                // the device count.
                if (!_bResetIsRegistered)
                {
                    if (0 == (int)(_VpStatus = QPVpLib.QPSdk.VPRegisterBusResetNotification((uint)_AdapterIndex, myBusResetCallBack)))
                        _bResetIsRegistered = true;
                }

            }
            // True needs a device count above zero and a success status from whichever call ran
            // last.
            return ((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) 
                        && (SQTDevCnt > 0)) ? true : false;
        }

        /// <summary>
        /// Reads the number of sqt option cards
        /// </summary>
        /// <returns>
        /// int number of cards
        /// </returns>
        public int SQT_OptionCards()
        {
            // Reads block 1, register 4 of the connection and keeps the bits above the low byte as
            // the card count, so a register value of 0x0300 yields 3. Without a connection it
            // returns 0 and leaves _VpStatus unchanged.
            int iRet = 0;
            uint tmpVal;
            byte blkInc;
            byte regInc;

            // connection needed to continue
            if (_hDeviceConn != 0)
            {
                tmpVal = 0;
                // Block 1 is used as an absolute number here, not through BlkRegOffset.
                blkInc = 1;
                regInc = 4;


                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(_hDeviceConn, blkInc,
                                                                        regInc, out tmpVal);

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    tmpVal >>= 8;
                }

                // save the count
                iRet = (int)tmpVal;

            }
            return (iRet);
        }

        /// <summary>
        /// Method to open a connection to the SQT card.
        /// </summary>
        /// <returns></returns>
        public bool SQT_Connect()
        {

            // Opens the single SQT connection on the first label from TestForSQT. A call while
            // already connected does nothing and returns false, because _VpStatus stays
            // NO_ADAPTER, so false here does not mean the connection is closed.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_NO_ADAPTER_STATUS;

            if (_hDeviceConn == 0)
            {
                _ConnIndex = 0;
                // Needs _SQTLblLst from a successful TestForSQT. Only the first device's label is
                // used, so with several SQT devices only the first is reached.
                _VpLabel = _SQTLblLst[_ConnIndex];
                _ConnIndex = _VpLabel;

                // establish connection to first controller
                _VpStatus = QPVpLib.QPSdk.VPOpenConnectionCallback((int)_AdapterIndex,       // vpHandle;
                                                            out _ConnIndex,     // connection index
                                                            (QPVpLib.QPSdk.fVpPktNotifyCallBack)null,               // Pkt Notification Callback
                                                            out _hDeviceConn
                                                            );					// connection handle
            }

            // Both a success status and a non-zero handle are needed; that handle then gates every
            // SQT_ register method.
            return ((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                    && (_hDeviceConn != 0)) ? true : false;
        }

        /// <summary>
        /// Method to return connection status
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <returns></returns>
        public bool SQT_Connected(int cardNum, int portNum)
        {
            // Reads the 16-bit PHY status word of one port and tests PHY_CONNECTED. Port 0 reads
            // block card*8 at offset 8, port 1 reads block card*8 + 1 at offset 0, and any other
            // port reads block card*8 + 1 at offset 8; for card 1 port 2 that is block 9, offset
            // 8. A failed read or no connection reports false.
            bool cIsConnected = false;
            uint tmpVal;
            byte regOffset;
            uint Status;

            if (_hDeviceConn != 0)
            {
                tmpVal = 0;
                // Port 1 alone uses offset 0; ports 0 and 2 both use offset 8 but in different
                // blocks, chosen by the block increment below.
                regOffset = (portNum == 1) ? (byte)0 : (byte)8;
                Status = 0;

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, 
                                                                                    (byte)((portNum == 0) ? (byte)0 : (byte)1)),
                                                                        regOffset,
                                                                        out tmpVal
                                                                    	);
		
		        // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    // OR in the status
                    Status = tmpVal & 0xFFFF;
                    // Only the low 16 bits are tested; a word of 0x0C00 has 0x0400 set and reports
                    // connected.
                    cIsConnected = ((Status & PHY_CONNECTED) != 0) ? true : false;
                }
            }
            return cIsConnected;
        }

        /// <summary>
        /// Method to close connection to the SQT card.
        /// </summary>
        /// <returns></returns>
        public bool SQT_Disconnect()
        {

            // Closes the SQT connection and clears the handle only when the close succeeds, so
            // after a failed close the handle stays for another attempt. With no open connection
            // the status stays INVALID_DEVICE and the result is false.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            // if there is a connection then close it
            if (_hDeviceConn != 0)
            {
                if ((_VpStatus = QPVpLib.QPSdk.VPCloseConnection(_hDeviceConn)) ==
                                                                QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                    _hDeviceConn = 0;
            }

            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to read SQT register.
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="regOffset"></param>
        /// <returns></returns>
        public int SQT_RdRegister(int cardNum, int regOffset)
        {
            // Reads one register from the card's port/control block, card*8 + 3; card 2 at offset
            // 4 reads block 19, register 4. The raw 32-bit value is returned cast to int and -1
            // marks failure, so a register holding 0xFFFFFFFF reads the same as a failed call.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_BAD_STATUS;

            uint tmpVal;
            int iTmp = -1;
            byte blkInc;
            byte regInc;

            if (_hDeviceConn != 0)
            {
                tmpVal = 0;
                // Card and offset are cast to byte, so block numbers above 255 wrap: card 32 gives
                // 32 × 8 + 3 = 259, which becomes block 3.
                blkInc = (byte)((cardNum * CARD_BLK_INC) + PORT_BLK_INC);
                regInc = (byte)regOffset;


                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(_hDeviceConn, blkInc,
                                                                        regInc, out tmpVal);

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iTmp = (int)tmpVal;
                }

            }
            return (iTmp);
        }

        /// <summary>
        /// Method to write to SQT register.
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="regOffset"></param>
        /// <param name="regData"></param>
        /// <returns></returns>
        public bool SQT_WrtRegister(int cardNum, int regOffset, int regData)
        {
            // Writes regData unchanged as a 32-bit word to the same block the read uses, card*8 +
            // 3. Like every register write in this file, it passes the static _wrtRspBuffer as the
            // response buffer.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_BAD_STATUS;

            byte blkInc;
            byte regInc;

            if (_hDeviceConn != 0)
            {
                blkInc = (byte)((cardNum * CARD_BLK_INC) + PORT_BLK_INC);
                regInc = (byte)regOffset;

                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(_hDeviceConn, blkInc,
                                                                        regInc, (uint)regData, _wrtRspBuffer);
            }

            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to detect link on. 
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <returns></returns>
        public bool SQT_RxOk(int cardNum, int portNum)
        {
            // Uses the same port addressing as SQT_Connected but tests PHY_RXOK. With no
            // connection it leaves INVALID_DEVICE in _VpStatus and returns false.
            bool bIsLinkOn = false;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                uint tmpVal = 0;
                byte regOffset = (portNum == 1) ? (byte)0 : (byte)8;
                ushort linkStatus = 0;

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, 
                                                                            (byte)((portNum == 0) ? (byte)0 : (byte)1)),
                                                                        regOffset,
                                                                        out tmpVal
                                                                    	);
		
		        // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    linkStatus = (ushort)(tmpVal & 0xFFFF);
                    // A word of 0x0600 has both 0x0200 and 0x0400 set, so it reports link on here
                    // and connected in SQT_Connected.
                    bIsLinkOn = (linkStatus & PHY_RXOK) != 0 ? true : false;
                }
            }
            return bIsLinkOn;
        }

        /// <summary>
        /// Method to write SQT eemem.
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="memAddr"></param>
        /// <param name="rdacWrtVal"></param>
        /// <returns></returns>
        public bool SQT_WrtEEMem(int cardNum, int memAddr, int rdacWrtVal)
        {
            // Writes one EEMEM byte through the card's RDAC write block (card*8 + 6, register 0),
            // then verifies it through SQT_RdEEMem: one read after 100 ms and up to
            // CARD_RETRY.RTRY2 more reads 100 ms apart. It returns true only when a read matches,
            // so a successful write status alone is not enough. SQT_RdEEMem sets _VpStatus, so the
            // status left behind is that of the last read.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            bool bVerified = false;

            uint tmpVal;
            int tmpRdVal;
            int maxLoops;

            if (_hDeviceConn != 0)
            {
                // Command word = WRT_EMEM | address nibble << 8 | value. For address 5 and value
                // 0x2A: 0x3000 | 0x0500 | 0x002A = 0x352A. The value is not masked, so it must
                // stay within 0–255 or it spills into the address and command bits.
                tmpVal = (uint)CARD_RDAC.WRT_EMEM;
                tmpVal |= (uint)((memAddr & 0xF) << 8);			// bits 0-3 in high nibble higher eemem addr
                tmpVal |= (uint)rdacWrtVal;						// bits 8-7 in low byte on rdac value 

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                            BlkRegOffset((byte)cardNum,
                                                                                            RDAC_POT_INC),
                                                                            (byte)0,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                            );
		

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    Thread.Sleep(REG_WRT_TO_RD_DLY);

                    // verify the operation
                    tmpRdVal = SQT_RdEEMem(cardNum, memAddr);

                    // A negative read, from a failed read or an address SQT_RdEEMem rejects, skips
                    // verification and the result stays false. An address above 15 is masked to
                    // its low nibble for the write, but the read-back returns -1 for it.
                    if (tmpRdVal >= 0)
                    {
                        // No extra loops when the first read matches, otherwise two more attempts.
                        // A value above 255 can never match, because the read returns a single
                        // byte.
                        maxLoops = (bVerified = (rdacWrtVal == tmpRdVal)) ? 0 : (int)CARD_RETRY.RTRY2;

                        while (maxLoops-- > 0)
                        {
                            Thread.Sleep(REG_WRT_TO_RD_DLY);

                            tmpRdVal = SQT_RdEEMem(cardNum, memAddr);
                            if (bVerified = (rdacWrtVal == tmpRdVal)) break;
                        }
                    }
                }
            }

            return bVerified;
        }

        /// <summary>
        /// Method to read sqt eemem
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="memAddr"></param>
        /// <returns></returns>
        public int SQT_RdEEMem(int cardNum, int memAddr)
        {
            // Reads one EEMEM byte from block card*8 + 4 for addresses 0–15. Each even/odd pair
            // shares the register at the even offset: address 7 reads offset 6 and returns its low
            // byte, and address 6 reads the same offset and returns the value shifted down by 8.
            // Any other address, negative ones included, returns -1 without a read.
            int iRet = 0;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            uint tmpVal;
            byte regOffset;

            // eemem addrs = even = upper byte, odd = lower byte
            bool bEvenAddr;

            if (_hDeviceConn != 0)
            {
                tmpVal = 0;
                regOffset = 0;
                // % 2 is 0 for even values, including 0, so even addresses take the upper byte.
                bEvenAddr = ((memAddr % 2) == 0) ? true : false;

                switch (memAddr)
                {
                    case 0:
                    case 1:
                        regOffset = 0;
                        break;

                    case 2:
                    case 3:
                        regOffset = 2;
                        break;

                    case 4:
                    case 5:
                        regOffset = 4;
                        break;

                    case 6:
                    case 7:
                        regOffset = 6;
                        break;

                    case 8:
                    case 9:
                        regOffset = 8;
                        break;

                    case 10:
                    case 11:
                        regOffset = 10;
                        break;

                    case 12:
                    case 13:
                        regOffset = 12;
                        break;

                    case 14:
                    case 15:
                        regOffset = 14;
                        break;

                    default:
                        return (-1);	// error indication
                }


                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                    BlkRegOffset((byte)cardNum, EEMEM_BLK_INC),
                                                                    regOffset,
                                                                    out tmpVal
                                                                    );
		

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    // The even case keeps every bit above bit 7, not only bits 8–15; the odd case
                    // masks to the low byte.
                    iRet = (int)((bEvenAddr) ? (tmpVal >> 8) : (tmpVal & 0xFF));
                }
            }
            // Without a connection _VpStatus is INVALID_DEVICE, so the result is -1 rather than
            // the initial 0.
            return (int)((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) ? iRet : -1);

        }


        /// <summary>
        /// Method to write rdac
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="rdacNum"></param>
        /// <param name="rdacWrtVal"></param>
        /// <returns></returns>
        public bool SQT_WrtRDAC(int cardNum, int rdacNum, int rdacWrtVal)
        {
            // Writes one of two RDAC settings through block card*8 + 6, register 0, and verifies
            // it with SQT_RdRDAC using the same 100 ms delay and RTRY2 retries as SQT_WrtEEMem.
            // rdacNum 1 selects RDAC_1, and any other number selects RDAC_2.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            bool bVerified = false;

            uint tmpVal;
            int tmpRdVal;
            int maxLoops;

            if (_hDeviceConn != 0)
            {
                tmpVal = (uint)((rdacNum == 1) ? (uint)CARD_RDAC_REG.RDAC_1      // 1st register is rdac 0
                                                                 : (uint)CARD_RDAC_REG.RDAC_2);    // 2nd register is rdac 1

                // Only the low byte of the value is sent. For rdacNum 2 and value 0x80 the word is
                // 0x0100 | 0xB000 | 0x80 = 0xB180; for rdacNum 1 the same value gives 0xB080.
                tmpVal |= (uint)CARD_RDAC.WRT_RDAC 
                                          | (uint)(rdacWrtVal & 0xFF);					// bits 0-7 low byte = rdac value

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, RDAC_POT_INC),
                                                                        (byte)0,
                                                                        tmpVal,
                                                                        _wrtRspBuffer
                                                                        );
		

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    Thread.Sleep(REG_WRT_TO_RD_DLY);

                    // verify the operation
                    tmpRdVal = SQT_RdRDAC(cardNum, rdacNum);

                    // The comparison uses the masked value, so a request of 0x1FF verifies against
                    // 0xFF. A failed read returns -1, which never matches, so it only uses up a
                    // retry.
                    maxLoops = (bVerified = (tmpRdVal == (rdacWrtVal & 0xFF))) ? 0 : (int)CARD_RETRY.RTRY2;

                    while (maxLoops-- > 0)
                    {
                        Thread.Sleep(REG_WRT_TO_RD_DLY);

                        tmpRdVal = SQT_RdRDAC(cardNum, rdacNum);

                        if (bVerified = (tmpRdVal == (rdacWrtVal & 0xFF))) break;
                    }
                }
            }

            return bVerified;
        }

        /// <summary>
        /// Method to read SQT rdac
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="rdacNum"></param>
        /// <returns></returns>
        public int SQT_RdRDAC(int cardNum, int rdacNum)
        {
            // Reads register 0 of block card*8 + 5, where both RDAC settings share one word:
            // rdacNum 1 comes from bits 8–15 and any other number from bits 0–7. A word of 0x4A21
            // gives 0x4A for RDAC 1 and 0x21 otherwise. Returns -1 when not connected or when the
            // read fails.
            int iRet = -1;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            uint tmpVal;

            if (_hDeviceConn != 0)
            {
                tmpVal = 0;

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, RDAC_REG_INC),
                                                                        (byte)0,
                                                                        out tmpVal
                                                                        );

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {

                    // 1 = upper byte
                    iRet = (int)((rdacNum == 1) ? ((tmpVal & 0xFF00) >> 8) : (tmpVal & 0xFF));
                }
            }
            return (int)((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) ? iRet : -1);

        }

        /// <summary>
        /// Method to read physical interface.
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <param name="regNum"></param>
        /// <returns></returns>
        public int SQT_RdPHYPortRegister(int cardNum, int portNum, int regNum)
        {
            // Reads one PHY register of a port; only register numbers 8–15 are accepted. Port 0
            // uses block card*8, and any other port uses card*8 + 1. Each register pair shares a
            // 16-bit word, with even numbers in the upper byte and odd numbers in the lower. Ports
            // 0 and 2 find the pairs at offsets 8–14, and other ports at 0–6.
            int iRet = -1;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            uint tmpVal;
            byte regOffset;
            byte blkInc;

            // even reg = upper byte, odd reg = lower byte
            bool bUpperReg;				

            if (_hDeviceConn != 0)
            {
                tmpVal = 0;
                regOffset = 0;
                blkInc = (portNum == 0) ? (byte)0 : (byte)1;
                // Even register numbers, including 8, take the upper byte.
                bUpperReg = ((regNum % 2) > 0) ? false : true;

                // Card 1, port 1, register 11 reads block 9, offset 2, lower byte. Card 1, port 2,
                // register 12 reads block 9, offset 12, upper byte. Card 1, port 0, register 9
                // reads block 8, offset 8, lower byte.
                switch (regNum)
                {
                    case 8:
                    case 9:
                        regOffset = (byte)((portNum == 0)
                                            || (portNum == 2)
                                            ? (byte)8 : (byte)0);
                        break;

                    case 10:
                    case 11:
                        regOffset = (byte)((portNum == 0)
                                            || (portNum == 2)
                                            ? (byte)10 : (byte)2);
                        break;

                    case 12:
                    case 13:
                        regOffset = (byte)((portNum == 0)
                                            || (portNum == 2)
                                            ? (byte)12 : (byte)4);
                        break;

                    case 14:
                    case 15:
                        regOffset = (byte)((portNum == 0)
                                            || (portNum == 2)
                                            ? (byte)14 : (byte)6);
                        break;

                    // A register number outside 8–15 returns -1 before touching the device and
                    // leaves _VpStatus at INVALID_DEVICE.
                    default:
                        return (-1);	// error indication
                }


                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, (byte)blkInc),
                                                                        regOffset,
                                                                        out tmpVal
                                                                    );		

                // if the operation was successfull
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    // The upper-byte case keeps every bit above bit 7, as in SQT_RdEEMem.
                    iRet = (int)((bUpperReg) ? (int)(tmpVal >> 8) : (int)((tmpVal & 0xFF)));
                }
            }
            return (int)((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) ? iRet : -1);

        }

        /// <summary>
        /// Method to write physical interface register.
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <param name="regNum"></param>
        /// <param name="regVal"></param>
        /// <returns></returns>
        public bool SQT_WrtPHYPortRegister(int cardNum, int portNum, int regNum, int regVal)
        {
            // Writes a PHY register by sending one packed word to register 0 of the port/control
            // block, card*8 + 3. Bit 15 carries the write flag, bits 12–13 the port, bits 8–11 the
            // register number and bits 0–7 the value.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                uint dataBlk = 0;	// upper byte defines the operation along with the reg num

                // write block bit field definitions
                dataBlk = 1;                            // write operation	= 0x01
                // For port 2, register 9, value 0x5A: 1 << 3 = 0x8, | 2 = 0xA, << 4 = 0xA0, | 9 =
                // 0xA9, << 8 = 0xA900, | 0x5A = 0xA95A. Unlike the read, any register number is
                // accepted and masked to four bits, and port numbers are masked to two.
                dataBlk <<= 3;
                dataBlk |= (uint)(portNum & 0x3);		// port number		= 0x03
                dataBlk <<= 4;
                dataBlk |= (uint)(regNum & 0xF);		// reg num			= 0x?0
                dataBlk <<= 8;					
                dataBlk |= (uint)(regVal & 0xFF);		// val to write		= 0x00

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, PORT_BLK_INC),
                                                                        (byte)CARD_CTRL_REG.WRT_PHYDATA_REG,
                                                                        dataBlk,
                                                                        _wrtRspBuffer
                                                                        );
            }
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to enable the error counters
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public bool SQT_EnableErrCounter(int cardNum, bool bEnable)
        {
            // Writes 2 to enable or 0 to disable at register 2 of block card*8 + 3.
            // SQT_EnableTxCounter writes 3 or 0 to the same register, so each call replaces
            // whatever the other left there, and a disable from either writes 0.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                uint Command = 0;

                Command = (uint)((bEnable) ? 2 : 0);

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                                        (byte)CARD_CTRL_REG.EN_CNT_REG,
                                                                        Command,
                                                                        _wrtRspBuffer
                                                                        );
            }
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to read the number of physical interface read errors
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <returns></returns>
        public int SQT_RdPortError(int cardNum, int portNum)
        {
            // Reads a port's error count from block card*8 + 2: port 0 at offset 10, port 1 at 12,
            // any other port at 14. Only the low 12 bits are returned, so 0x1005 reads as 5, and
            // -1 marks no connection or a failed read.
            int iRet = -1;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            uint Count;
            byte regOffset;

            if (_hDeviceConn != 0)
            {
                Count = 0;

                regOffset = (portNum == 0) ? (byte)CARD_PORT_ERR_REG.ERR_OFFSET_A 
                                : ((portNum == 1) ? (byte)CARD_PORT_ERR_REG.ERR_OFFSET_C : (byte)CARD_PORT_ERR_REG.ERR_OFFSET_E);

                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, ERR_CNT_INC),
                                                                        regOffset,
                                                                        out Count
                                                                        );
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iRet = (int)(Count & 0xFFF);
                }
            }
            return (iRet);
        }

        /// <summary>
        /// Method to read phy reset notification count register
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public int SQT_RdResetCount(int cardNum)
        {
            // Reads register 8 of block card*8 + 2, the block that also holds the port error
            // counts, and keeps the low 12 bits; card 1 reads block 10. Returns -1 on failure.
            int iRet = -1;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            uint Count;

            if (_hDeviceConn != 0)
            {
                Count = 0;

                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, RST_CNT_INC),
                                                                        (byte)CARD_CTRL_REG.RST_CNT_REG,
                                                                        out Count
                                                                        );
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iRet = (int)(Count & 0xFFF);
                }
            }
            return (iRet);
        }

        /// <summary>
        /// Method to read phy SelfID(write) notification register (internal reset count)
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public int SQT_RdiResetCountReg(int cardNum)
        {
            // Reads register 10 of the counter block card*8 + 3 and keeps 16 bits; -1 on failure.
            int iRet = -1;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            uint Count;

            if (_hDeviceConn != 0)
            {
                Count = 0;

                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                                        (byte)CARD_CTRL_REG.IRST_CNT_BASE,
                                                                        out Count
                                                                        );
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iRet = (int)(Count & 0xFFFF);
                }
            }
            return (iRet);
        }


        /// <summary>
        /// Method to read sqt error count register
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public int SQT_RdErrCountReg(int cardNum)
        {
            // Reads register 6 of the counter block card*8 + 3 and keeps 16 bits, so 0x00010002
            // returns 2; -1 on failure.
            int iRet = -1;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            uint Count;

            if (_hDeviceConn != 0)
            {
                Count = 0;

                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                                        (byte)CARD_CTRL_REG.ERR_CNT_REG,
                                                                        out Count
                                                                        );
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iRet = (int)(Count & 0xFFFF);
                }
            }
            return (iRet);
        }

        /// <summary>
        /// Method to disable the sqt port pass thru mode
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <returns></returns>
        public bool SQT_EnablePort(int cardNum, int portNum)
        {
            // Sends the packed port command to register 0 of block card*8 + 3 with a low byte of
            // 0. For port 1: 1 << 3 = 8, | 1 = 9, << 4 = 0x90, | 8 = 0x98, << 8 = 0x9800. This is
            // the same word SQT_WrtPHYPortRegister builds for register 8 with value 0.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                uint dataBlk;

                dataBlk = 1;				// write operation	= 0x01
                dataBlk <<= 3;
                dataBlk |= (uint)(portNum & 0x3);		// port number		= 0x03
                dataBlk <<= 4;
                dataBlk |= 0x8;				// port enable		= 0x80
                dataBlk <<= 8;

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, PORT_BLK_INC),
                                                                        (byte)0,
                                                                        dataBlk,
                                                                        _wrtRspBuffer
                                                                        );
            }
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to enable sqt port pass thru mode
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="portNum"></param>
        /// <returns></returns>
        public bool SQT_DisablePort(int cardNum, int portNum)
        {
            // Same word as SQT_EnablePort with 1 in the low byte, so port 1 gives 0x9801. Port
            // numbers are masked to two bits, so port 4 addresses port 0.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                uint dataBlk;

                dataBlk = 1;				// write operation	= 0x01
                dataBlk <<= 3;
                dataBlk |= (uint)(portNum & 0x3);		// port number		= 0x03
                dataBlk <<= 4;
                dataBlk |= 0x8;				// port enable		= 0x80
                dataBlk <<= 8;
                dataBlk |= 1;				// port disable	    = 0x01

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, PORT_BLK_INC),
                                                                        (byte)0,
                                                                        dataBlk,
                                                                        _wrtRspBuffer
                                                                        );
            }
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to enable transmit counter
        /// </summary>
        /// <param name="cardNum"></param>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public bool SQT_EnableTxCounter(int cardNum, bool bEnable)
        {
            // Writes 3 to enable or 0 to disable the register that SQT_EnableErrCounter also
            // writes; 3 is the 2 that the error enable writes plus bit 0.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                uint Command=0;

                Command = (uint)((bEnable) ? 3 : 0);

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                                        (byte)CARD_CTRL_REG.EN_CNT_REG,
                                                                        Command,
                                                                        _wrtRspBuffer
                                                                        );
            }
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// Method to read the SQT tranmit count
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public int SQT_RdTxCountReg(int cardNum)
        {
            // Reads register 4 of block card*8 + 3 and keeps 16 bits. Unlike the error and reset
            // readers, failure and no connection both return 0, so a result of zero does not prove
            // the count is zero.
            int iRet = 0;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            uint Count;

            if (_hDeviceConn != 0)
            {
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                                        (byte)CARD_CTRL_REG.TX_CNT_REG,
                                                                        out Count
                                                                    );
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iRet = (int)(Count & 0xFFFF);
                }
            }
            return (iRet);
        }

        /// <summary>
        /// Method to read the SQT receivee count
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public int SQT_RdRxCountReg(int cardNum)
        {
            // Reads register 8 of the counter block and returns 0 on failure, like
            // SQT_RdTxCountReg. RX_CNT_BASE and RST_CNT_REG share the value 8 but are read from
            // different blocks: card*8 + 3 here, card*8 + 2 for the reset count.
            int iRet = 0;

            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            uint Count;

            if (_hDeviceConn != 0)
            {
                _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(	_hDeviceConn,
                                                                        BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                                        (byte)CARD_CTRL_REG.RX_CNT_BASE,
                                                                        out Count
                                                                    );
                if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                {
                    iRet = (int)(Count & 0xFFFF);
                }
            }
            return (iRet);
        }

        /// <summary>
        /// Writes zero to all 32 tone registers, eight per block at offsets 0, 2, …, 14, in blocks
        /// 64 to 67. The first failed write stops the loop and leaves later registers untouched,
        /// and the result reports that failure.
        /// </summary>
        public bool SQT_ClrToneCodes()
        {


            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                byte regOffset;
                byte blkInc;

                uint Command = 0;

                regOffset = 0;
                blkInc = 0;

                for (int i = 0; i < MAX_TONE_REGS; i++)
                {

                    // The block is TONE_BLK_OFFSET plus a running increment, not BlkRegOffset, so
                    // the tone table is the same whichever card is in use.
                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                            (byte)(TONE_BLK_OFFSET + blkInc),
                                                                            regOffset,
                                                                            Command,
                                                                            _wrtRspBuffer
                                                                        );

                    // if the operation was not successfull
                    if (QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS != _VpStatus) break;

                    // increment reg
                    if ((regOffset += 2) > 14)	// inc reg offset
                    {
                        // After offset 14 the next step would be 16, so the ninth write, i = 8,
                        // lands at block 65, offset 0, and the last one at block 67, offset 14.
                        regOffset = 0;		    // reset reg offset
                        blkInc++;			    // inc to next block
                    }
                }
            }
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }
        /// <summary>
        /// Method to set up the tone buffer.
        /// </summary>
        /// <param name="bSpd"></param>
        /// <param name="spdNAck"></param>
        /// <param name="spdAck"></param>
        /// <param name="spd"></param>
        /// <param name="trgOff"></param>
        /// <param name="trgDelay"></param>
        /// <returns></returns>
        public bool SQT_SetToneCodes(int bSpd, int spdNAck, int spdAck, int spd, int trgOff, int trgDelay)
        {
            // Clears the tone table, then writes bSpd + spdNAck + spdAck entries from the start of
            // block 64. The first spdAck entries carry speed, start and ack bits, the next spdNAck
            // carry speed and start, and the last bSpd carry only the start bit. Entry trgOff also
            // gets trgDelay ORed in. A total above 32 writes nothing and returns false, and so
            // does a failed clear.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

            if (_hDeviceConn != 0)
            {
                byte regOffset;
                byte blkInc;
                uint spdToneCode;

                // Entries beyond the requested total stay zero, both here and in the registers
                // SQT_ClrToneCodes just zeroed.
                uint[] SpdCodeArr = new uint[(int)VpLIB.MAX_TONE_REGS];

                spdToneCode = 0;
                int cnt = bSpd + spdNAck + spdAck;

                // Only the total is checked, not each part. trgOff must also lie within 0–31, or
                // the array index below throws, and it reaches the device only if it is below the
                // total.
                if (cnt <= VpLIB.MAX_TONE_REGS)
                {
                    switch (spd)
                    {
                        case (int)SSIBInterface.SPEED_CODE.S100:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S100;
                            break;
                        case (int)SSIBInterface.SPEED_CODE.S200:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S200;
                            break;
                        case (int)SSIBInterface.SPEED_CODE.S400:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S400;
                            break;
                        case (int)SSIBInterface.SPEED_CODE.S800:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S800;
                            break;
                        case (int)SSIBInterface.SPEED_CODE.S1600:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S1600;
                            break;
                        case (int)SSIBInterface.SPEED_CODE.S3200:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S3200;
                            break;
                        // Any other speed, SPEED_CODE.DS_ONLY included, falls back to the S400
                        // tone code.
                        default:
                            spdToneCode = (uint)TONE_SPD_CODE.TONE_S400;
                            break;
                    }

                    // reset tones
                    if (SQT_ClrToneCodes())
                    {
                        regOffset = 0;
                        blkInc = 0;

                        // spd to respond to with ackchk (2nd to start on)

                        uint Command = spdToneCode | (uint)TONE_CODE.TONE_START;

                        int i;

                        // With spd S800 (0x0800), spdAck 2, spdNAck 1 and bSpd 1, Command is
                        // 0x8800. Entries 0–1 become 0xC800, entry 2 becomes 0x8800 and entry 3
                        // becomes 0x8000. trgOff 3 with trgDelay 5 then turns entry 3 into 0x8005.
                        for (i = 0; i < spdAck; i++)
                        {
                            SpdCodeArr[i] = Command | ((uint)TONE_CODE.TONE_ACK);
                        }

                        // no response given, send the speed with a start tone only

                        int j = i;
                        // j carries the next free slot from the previous loop, so the three groups
                        // are laid out back to back.
                        int k = spdNAck + j;

                        for (i = j; i < k; i++)
                        {
                            SpdCodeArr[i] = Command;
                        }

                        // start tone back to the tester app
                        j = i;
                        // Same step for the start-only group, which follows the ack and no-ack
                        // groups.
                        k = bSpd + j;

                        for (i = j; i < k; i++)
                        {
                            SpdCodeArr[i] = (uint)TONE_CODE.TONE_START;
                        }

                        // trgDelay is ORed unmasked, so it must fit in bits 0–10 (at most 0x7FF)
                        // to leave the speed bits (11–13), TONE_ACK and TONE_START intact.
                        SpdCodeArr[trgOff] |= (uint)(trgDelay);

                        // Same block/offset stepping as SQT_ClrToneCodes: entry i goes to block 64
                        // + i / 8 at offset 2 × (i % 8), so entry 10 lands at block 65, offset 4.
                        // The first failed write stops the loop.
                        for (i = 0; i < cnt; i++)
                        {

                            _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                                    (byte)(TONE_BLK_OFFSET + blkInc),
                                                                                    regOffset,
                                                                                    SpdCodeArr[i], _wrtRspBuffer
                                                                                );

                            // if the operation was not successfull
                            if (QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS != _VpStatus) break;

                            // increment reg
                            if ((regOffset += 2) > 14)	// inc reg offset
                            {
                                regOffset = 0;		    // reset reg offset
                                blkInc++;			    // inc to next block
                            }
                        }
                    }
                }
            }
            // The result is the last write's status, the clear's failure, or INVALID_DEVICE when
            // there was no connection or the total was rejected.
            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bEnable"></param>
        /// <returns></returns>
        public bool SQT_StartToning(bool bEnable)
        {

            // Writes 1 to start or 0 to stop at register 0 of absolute block 2. It does not touch
            // the tone table.
            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;
            if (_hDeviceConn != 0)
            {
                uint Command = (uint)((bEnable) ? (uint)(ENABLE_TONE.START_TONE) : (uint)(ENABLE_TONE.STOP_TONE));

                // attempt operation
                _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceConn,
                                                                        START_TONE_BLK,
                                                                        (byte)(0), Command, _wrtRspBuffer
                                                                        );
            }

            return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
        }
        #endregion

        #region private method used by both SQT and SSIB
        /// <summary>
        /// Maps a card number and block increment to an absolute block, card × 8 + increment, cast
        /// to byte. Card 3 with RDAC_REG_INC gives 3 × 8 + 5 = 29. The value wraps above 255, so
        /// card numbers map to distinct blocks only up to 31.
        /// </summary>
        private byte BlkRegOffset(byte cardNum, byte blkInc)
        {
            return (byte)((cardNum * CARD_BLK_INC) + blkInc);
        }
        #endregion

        /// <summary>
        /// Signature of VPframeDeviceChange handlers; BusResetCallBack passes a null sender.
        /// </summary>
        public delegate void VpSIBEventHandler(object sender, SIBEventArgs e);
        /// <summary>
        /// Carries the node count recounted after a bus reset.
        /// </summary>
        public class SIBEventArgs : EventArgs
        {
            public readonly int VPnodeCnt;

            /// <summary>
            /// 
            /// </summary>
            /// <param name="nodeCnt"></param>
            public SIBEventArgs(int nodeCnt)
            {
                VPnodeCnt = nodeCnt;
            }
        }

        /// <summary>
        /// Controls an SSIB board through two channels. Library connections carry command words to
        /// block 0 register 14, bias words to block 1 and node ID reads; direct 1394 calls through
        /// UB1394.dll handle bus topology, raw PHY packets, link registers and transfers to the
        /// device under test. The expected order is Find_SSIB (which also opens the 1394 adapter),
        /// SSIB_Connect, then OpenDeviceHandle, whose SetTopo step picks the responder node that
        /// the pattern and device transfers use. Failures appear as false returns, with the code in
        /// Status.
        /// </summary>
        public class SSIBInterface
        {
            private const int SSIB_GUID_0 = 0;
            private const int SSIB_GUID_1 = 0;
            private const int SSIB_GUID_2 = 0;
            private const int SSIB_GUID_3 = 0;

            /// <summary>
            /// Base of the 1394 CSR register space. The config ROM starts 0x400 above it, so
            /// CSR_CONFIG_ROM is 0xFFFFF0000400.
            /// </summary>
            private const ulong CSR_SPACE_BASE = 0xFFFFF0000000UL;
            /// <summary>
            /// Bit 23, ORed by SetRHB into the first packet quadlet after the node number has been
            /// shifted into bits 24–29.
            /// </summary>
            private const uint RH_BIT = 0x00800000;
            /// <summary>
            /// Bits 18–21, ORed by ResumePkt into the first packet quadlet in the same place SetRHB
            /// puts RH_BIT.
            /// </summary>
            private const uint RESUME_PKT_TYPE = 0x003C0000;
            private const ushort CSR_OFFSET_CONFIG_ROM = 0x400;
            private const ulong CSR_CONFIG_ROM = CSR_SPACE_BASE + CSR_OFFSET_CONFIG_ROM;

            private const uint OID_GROUP_LINK_LAYER_INFORMATION = 5;
            private const uint OID_GROUP_PHY_INFORMATION = 6;
            private const uint OID_GROUP_BUS_TOPOLOGY = 10;
            private const uint OID_ITEM_NODE_COUNT = 6;
            private const uint OID_ITEM_SELF_ID_PACKETS = 7;
            private const uint OID_ITEM_LINK_REGISTER_ACCESS = 14;
            /// <summary>
            /// Object identifiers put a group in the upper 16 bits and an item in the lower. Node
            /// count is (10 &lt;&lt; 16) | 6 = 0x000A0006, link register access is (5 &lt;&lt; 16)
            /// | 14 = 0x0005000E, and self-ID packets are (6 &lt;&lt; 16) | 7 = 0x00060007.
            /// </summary>
            private const uint OID_NODE_COUNT = (OID_GROUP_BUS_TOPOLOGY << 16) | OID_ITEM_NODE_COUNT;
            private const uint OID_LINK_REGISTER_ACCESS = (OID_GROUP_LINK_LAYER_INFORMATION << 16) | OID_ITEM_LINK_REGISTER_ACCESS;
            private const uint OID_SELF_ID_PACKETS = (OID_GROUP_PHY_INFORMATION << 16) | OID_ITEM_SELF_ID_PACKETS;

            /// <summary>
            /// Bus ID 0x3FF placed in the upper ten bits of a 16-bit node address: 0x3FF &lt;&lt; 6
            /// = 0xFFC0. ORing in a six-bit node number gives a destination, for example node 2 →
            /// 0xFFC2.
            /// </summary>
            private const ushort LOCAL_1394_BUS_ID = 0xFFC0;
            private const ushort LOCAL_BUS_ID = 0x3FF;
            /// <summary>
            /// OpenAdapter reads at most this many 8-byte adapter entries, so _AdapterIndex must be
            /// below 4 when it runs.
            /// </summary>
            private const int MAX_ADAPTERS = 4;
            /// <summary>
            /// Link register offsets go into byte 2 of the 8-byte packets used with
            /// OID_LINK_REGISTER_ACCESS, and the register value travels in bytes 4–7.
            /// </summary>
            private const int BUS_OPTIONS_REG_OFFSET = 0x20;
            private const int BUS_OPTIONS_REG_MASK = 0x00FFFFFF;
            private const int LINKCONTROL_SET_REG_OFFSET = 0xE0;
            private const ushort LINKCONTROL_CLR_REG_OFFSET = 0xE4;
            private const int LINKNODEID_STAT_REG_OFFSET = 0xE8;
            private const int PHY_CONTROL_REG_OFFSET = 0xEC;
            private const uint LINKCONTROL_CLR_CMC_MSK = 0x30;
            /// <summary>
            /// Six-bit mask applied to PHY control data in ClrPhyRegRHB and to node IDs in
            /// GetAdapterNodeId and GetSSIBNodeId.
            /// </summary>
            private const int PHY_CONTROL_REG_MASK = 0x3F;
            /// <summary>
            /// Default for node IDs not yet determined: _RESPnodeID starts at it, and GetSSIBNodeId
            /// and SetTopo return it when they find nothing.
            /// </summary>
            public const byte INVALID_NODEID = 0x3F;

            /// <summary>
            /// Profile values used by TestForSQT's sibling TestForSSIB and by Find_SSIB. They are
            /// public static fields, not constants, so other code can change them before a search.
            /// </summary>
            public static string SSIB_PROFILE_ID = "SSIB";
            public static uint VPSSIB_CONFIG_ID = 41261;
            public static uint VPSSIB_CONFIG_VER = 65536;

            /// <summary>
            /// Target address of WBRpattern and RBRpattern in the normal case.
            /// </summary>
            private static ulong RESP_ADDR_OFFSET = 0xFFFFF0010000UL;
            /// <summary>
            /// Alternate target, used only when TestTrigger is on and the device under test is
            /// single-port; it lies 4 bytes past CSR_CONFIG_ROM.
            /// </summary>
            private static ulong RESP_CSRADDR_OFFSET = 0xFFFFF0000404UL;
            /// <summary>
            /// Transfer size for both pattern methods, matching the 64-byte shared buffers.
            /// </summary>
            private static uint RES_NUM_BYTES = 64;

            private QPVpLib.QPSdk.VP_STATUS _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_STATUS;
            /// <summary>
            /// Result of the last UB1394 call, or a preset left in place when the needed handle is
            /// zero: 1 in OpenAdapter, 2 in OpenDeviceHandle and 4 elsewhere. Only 0 is treated as
            /// success.
            /// </summary>
            private UInt32 STATUS_1394 = 4;

            private ushort _VpLabel = 0;
            /// <summary>
            /// Label of the second connection, which SSIB_Connect sets to the main label plus one;
            /// a label of 0x20 gives 0x21.
            /// </summary>
            private ushort _VpRespLabel = 0;
            private ushort[] _SSIBLblLst;
            private int _ConnIndex;

            private int _AdapterCount = 0;
            private int _AdapterIndex = 0;
            private int _VpNodeCnt = 0;
            private uint _SSIBDevCnt = 0;
            /// <summary>
            /// Handle from C1394OpenAdapter. Non-zero means open, and it gates every direct 1394
            /// operation except ReadNode, as well as IsActive.
            /// </summary>
            private UInt32 _1394AdapterHandle = 0;
            /// <summary>
            /// Device handle from OpenDeviceHandle, required by ReadDevice and WriteDevice.
            /// </summary>
            private UInt32 _responderHandle = 0;
            /// <summary>
            /// Library connections opened by SSIB_Connect: this one on the SSIB's own label,
            /// _hDeviceSSIBResp on the label after it.
            /// </summary>
            private UInt32 _hDeviceSSIB = 0;
            private UInt32 _hDeviceSSIBResp = 0;

            /// <summary>
            /// Responder node chosen by SetTopo and targeted by WBRpattern and RBRpattern; it keeps
            /// the last candidate even when SetTopo gives up.
            /// </summary>
            private Byte _RESPnodeID = INVALID_NODEID;
            private Byte _AcknowledgeCode = 0;
            private Byte _ResponseCode = 0;
            /// <summary>
            /// Set by SetTopo and SinglePortUUT from the node count; together with TestTrigger it
            /// picks the address the pattern transfers use.
            /// </summary>
            private bool _bDutIsSinglePort = false;
            /// <summary>
            /// Set only through TestTrigger.
            /// </summary>
            private bool _TestTriggerActive = false;

            /// <summary>
            /// Speed passed to the pattern transfers; starts at S100.
            /// </summary>
            private SPEED_CODE _speedCode = SPEED_CODE.S100;

            // ***************  DLL Imports for 1394 Commands  *********************
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394SetInformation(
                [In]	UInt32 ClassAdapterHandle,
                [In]	UInt32 ObjectIdentifier1394,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] InputBuffer,
                [In]	UInt32 uInputBufferLength
            );

            /// <summary>
            /// Used with the object identifiers above. The two trailing [Out] arguments are plain
            /// UInt32 values passed by value, so callers here read results only from the buffer.
            /// </summary>
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394QueryInformation(
                [In]				UInt32 ClassAdapterHandle,
                [In]				UInt32 ObjectIdentifier1394,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] InputBuffer,
                [In]				UInt32 uInputBufferLength,
                [Out]				UInt32 puBytesWritten,
                [Out]				UInt32 puBytesRequired
            );

            /// <summary>
            /// Fills 8 bytes per adapter, up to the count given; OpenAdapter slices out the entry
            /// at _AdapterIndex.
            /// </summary>
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394GetAdapters(
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] pAdapterGuid,
                [In]				UInt32 adapterIndex
            );

            [DllImport("UB1394.dll")]
            private static extern UInt16 C1394GetAdapterNodeID(
                [In]				UInt32 C1394AdapterHandle
            );

            [DllImport("UB1394.dll")]
            private static extern UInt16 C1394GetRootNodeID(
                [In]				UInt32 C1394AdapterHandle,
                [In]				UInt16 BusID
            );

            [DllImport("UB1394.dll")]
            private static extern UInt16 C1394BusReset(
                [In]				UInt32 C1394AdapterHandle,
                [In]				bool bShortReset
            );


            /// <summary>
            /// OpenAdapter judges success by the handle written back through ref, not by this
            /// return value.
            /// </summary>
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394OpenAdapter(
                [In, MarshalAs(UnmanagedType.LPArray)]
                Byte[] pAdapterGuid,
                [In]				UInt32 ClientAdapterHandle,
                [In, Out]			ref int pC1394AdapterHandle
            );

            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394CloseAdapter(
                [In]				ref int pC1394AdapterHandle
            );


            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394OpenDevice(
                [In]				UInt32 C1394AdapterHandle,
                [In, MarshalAs(UnmanagedType.LPArray)]
                Byte[] pAdapterGuid,
                [In, Out]			ref int pC1394DeviceHandle
            );

            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394CloseDevice(
                [In]				UInt32 C1394DeviceHandle
            );


            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394ReadDevice(
                [In]				UInt32 C1394DeviceHandle,
                [In]				UInt64 Offset,
                [In]				UInt32 uNumberOfBytes,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] Buffer,
                [Out]				out Byte pAcknowledgeCode,
                [Out]				out Byte pResponseCode
            );

            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394WriteDevice(
                [In]				UInt32 C1394DeviceHandle,
                [In]				UInt64 Offset,
                [In]				UInt32 uNumberOfBytes,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] Buffer,
                [Out]				out Byte pAcknowledgeCode,
                [Out]				out Byte pResponseCode
            );

            /// <summary>
            /// Addresses a node by a 16-bit destination (bus ID and node number) and a 48-bit
            /// offset, and returns the bus acknowledge and response codes through out bytes.
            /// </summary>
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394ReadNode(
                [In]				UInt32 C1394AdapterHandle,
                [In]				UInt16 Destination,
                [In]				UInt64 Offset,
                [In]				UInt32 uNumberOfBytes,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] Buffer,
                [Out]				out Byte pAcknowledgeCode,
                [Out]				out Byte pResponseCode
            );

            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394WriteNode(
                [In]				UInt32 C1394AdapterHandle,
                [In]				UInt16 Destination,
                [In]				UInt64 Offset,
                [In]				UInt32 uNumberOfBytes,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                Byte[] Buffer,
                [Out]				out Byte pAcknowledgeCode,
                [Out]				out Byte pResponseCode
            );


            /// <summary>
            /// Sends the given quadlets as a raw packet; SetRHB and ResumePkt send 8 bytes at speed
            /// 0 with no CRCs added.
            /// </summary>
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394TransmitRaw(
                [In]				UInt32 C1394AdapterHandle,
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                UInt32[] RawPacketBuffer,
                [In]				UInt32 RawPacketBytes,
                [In]				bool bAddHeaderCRC,
                [In]				bool bAddDataCRC,
                [In]				Byte TransmissonSpeed
            );

            /// <summary>
            /// Packet kinds returned by C1394GetPhyPacketType; GetSelfIdFromNodeId accepts only
            /// PhyPacketSelfID0 (1).
            /// </summary>
            private enum C1394_PHY_PACKET_TYPE
            {
                PhyPacketInvalid = 0,

                PhyPacketSelfID0 = 1,
                PhyPacketSelfID1,
                PhyPacketSelfID2,
                PhyPacketSelfID3,

                PhyPacketLinkOn,
                PhyPacketConfiguration,
                PhyPacketPing,

                PhyReadBaseRegister,
                PhyReadPagedRegister,

                PhyBaseRegisterContents,
                PhyPagedRegisterContents,

                PhyPacketRemoteCommand,
                PhyPacketRemoteConfirmation,

                PhyPacketResume
            }

            /// <summary>
            /// Speed codes also used by VpLIB.SQT_SetToneCodes, which maps S100–S3200 to tone codes
            /// and sends every other value, DS_ONLY included, as S400.
            /// </summary>
            public enum SPEED_CODE
            {
                S100 = 0,
                S200 = 1,
                S400 = 2,
                S800 = 3,
                S1600 = 4,
                S3200 = 5,
                DS_ONLY = 7
            }

            /// <summary>
            /// Classifies a two-quadlet PHY packet; the result is compared with
            /// C1394_PHY_PACKET_TYPE values.
            /// </summary>
            [DllImport("UB1394.dll")]
            private static extern UInt32 C1394GetPhyPacketType(
                [In, Out, MarshalAs(UnmanagedType.LPArray)]
                UInt32[] pPhyPacket
            );

            /// <summary>
            /// Creates the SSIB interface and fills the test pattern buffer.
            /// </summary>
            public SSIBInterface(int AdapterCount)
            {
                // Stores the adapter count that Find_SSIB searches, then fills the shared 64-byte
                // pattern with 0x33 in bytes 0–47, 0x55 in bytes 48–55 and 0xFF in bytes 56–63. It
                // then stops a Windows service through SetSBMControl(false). The finalizer
                // restarts it, so the service stays stopped until this object is collected.
                _AdapterCount = AdapterCount;
                
                for (int i = 0; i < 48; i++)
                {
                    _patternBuff[i] = 0x33;
                }
                for (int i = 48; i < 56; i++)
                {
                    _patternBuff[i] = 0x55;
                }
                for (int i = 56; i < 64; i++)
                {
                    _patternBuff[i] = 0xFF;
                }

                // Stop the bus master service while the SSIB is in use
                SetSBMControl(false);
            }

            /// <summary>
            /// Runs on the finalizer thread at a time the garbage collector chooses, possibly only
            /// at process exit, so the service restart is not tied to any disconnect call.
            /// </summary>
            ~SSIBInterface()
            {
                // Restart the bus master service
                SetSBMControl(true);
            }

            /// <summary>
            /// Caller-set flag; when it is true and the device under test is single-port,
            /// WBRpattern and RBRpattern use the alternate CSR address.
            /// </summary>
            public bool TestTrigger
            {
                get
                { return _TestTriggerActive; }
                set
                { _TestTriggerActive = value; }
            }


            /// <summary>
            /// Starts a hidden cmd process with redirected streams and types a NET START or NET
            /// STOP command for the service into its input.
            /// </summary>
            private static void SetSBMControl(bool bActive)
            {
                Process CmdProcess = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd");
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.CreateNoWindow = true;
                CmdProcess.StartInfo = startInfo;
                CmdProcess.Start();

                // AutoFlush sends the command as soon as it is written; closing standard input
                // then lets the shell end after running it.
                System.IO.StreamWriter sw = CmdProcess.StandardInput;
                sw.AutoFlush = true;
                if (bActive)
                    sw.WriteLine("NET START UBSBM");
                else
                    sw.WriteLine("NET STOP UBSBM");

                sw.Close();
                // Process.Close releases the process object without waiting for it to exit, so the
                // service change may still be in progress when this returns, and its outcome is
                // not checked.
                CmdProcess.Close();
            }

            /// <summary>
            /// Initializes the SSIB profile, finds the first adapter with SSIB devices, reads their
            /// labels, updates the outer node count through myClass and opens the matching 1394
            /// adapter. SSIB_Connect needs the labels and OpenDeviceHandle needs the adapter
            /// handle, so this must run first. With zero adapters the status stays BAD and the
            /// result is false.
            /// </summary>
            public bool Find_SSIB()
            {
                uint SSIBDevCnt = 0;

                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_BAD_STATUS;

                // Initialize Virtual Physical Library
                if (_AdapterCount > 0)
                {

                    // initialize the profile
                    QPVpLib.QPSdk.VpInitializeDeviceProfile(	SSIB_PROFILE_ID,
                                                                (byte)3,
                                                            VPSSIB_CONFIG_ID, VPSSIB_CONFIG_VER);

                    // get a count of all siblinks for the card profile 
                    for (_AdapterIndex = 0; _AdapterIndex < _AdapterCount; _AdapterIndex++)
                    {
                        // As in TestForSQT, _AdapterIndex is the loop variable and ends at the
                        // adapter that reported devices.
                        _VpStatus = QPVpLib.QPSdk.VPDeviceCount(_AdapterIndex, out SSIBDevCnt);
                        if (SSIBDevCnt > 0 && _VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                            break;
                    }

                    // With no match the index steps back from _AdapterCount to the last adapter.
                    if (_AdapterIndex >= _AdapterCount) _AdapterIndex--;

                    if (SSIBDevCnt > 0 && _VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                    {
                        int arrSize;
                        byte[] tmpArr;

                        arrSize = 0;
                        tmpArr = new byte[SSIBDevCnt];
                        _SSIBLblLst = new ushort[SSIBDevCnt];

                        arrSize = (int)SSIBDevCnt * sizeof(ushort);
                        _VpStatus = QPVpLib.QPSdk.VPGetDeviceLabelList(	_AdapterIndex,
                                                                        out arrSize,
                                                                        _SSIBLblLst,
                                                                        tmpArr
                                                                        );

                        // On a failed label read _SSIBDevCnt keeps whatever value it had, and the
                        // return test below reads it.
                        if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS) _SSIBDevCnt = SSIBDevCnt;

                        // Calls this class's own VpNodeCount, which counts on this object's
                        // _AdapterIndex, and stores the result on the outer VpLIB, where NodeCount
                        // reports it.
                        myClass._VpNodeCnt = VpNodeCount();

                        // now open the adapter
                        if (OpenAdapter())
                            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS;
                        else
                            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_NO_ADAPTER_STATUS;
                    }
                }
                // Once devices were found, _VpStatus reflects only OpenAdapter, and _SSIBDevCnt
                // must also be non-zero.
                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS && _SSIBDevCnt > 0) ? true : false;
            }
                    

            /// <summary>
            /// Opens, once, the 1394 adapter whose position matches _AdapterIndex; with a handle
            /// already set it just reports success. After opening it disables cycle starts, clears
            /// the top bus-options byte and runs ClrPhyRegRHB. Each of these overwrites
            /// STATUS_1394, so the return value reports the last of them, ClrPhyRegRHB.
            /// </summary>
            private bool OpenAdapter()
            {
                STATUS_1394 = 1;

                if (_1394AdapterHandle == 0)
                {
                    // Room for MAX_ADAPTERS entries of 8 bytes each.
                    Byte[] Adapters = new Byte[8 * MAX_ADAPTERS];
                    if (C1394GetAdapters(Adapters, (UInt32)MAX_ADAPTERS) == 0)
                    {
                        Byte[] Adapter = new Byte[8];
                        UInt32 ClientAdapterHandle = 0;
                        int pC1394AdapterHandle = 0x00;

                        // Copies bytes _AdapterIndex × 8 through _AdapterIndex × 8 + 7; index 1
                        // takes bytes 8–15.
                        for (int i = 0; i < Adapter.Length; i++)
                            Adapter[i] = Adapters[(Int32)this._AdapterIndex * Adapter.Length + i];

                        STATUS_1394 = C1394OpenAdapter(Adapter, ClientAdapterHandle, ref pC1394AdapterHandle);
                        // A non-zero handle counts as success whatever code C1394OpenAdapter
                        // returned.
                        if (pC1394AdapterHandle != 0)
                        {
                            STATUS_1394 = 0;
                            _1394AdapterHandle = (UInt32)pC1394AdapterHandle;

                            EnableCycleStarts(false);
                            ClrBusOptions();
                            ClrPhyRegRHB();
                        }
                    }
                }
                else
                    STATUS_1394 = 0;
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Method to open a connection to the SSIB card.
            /// </summary>
            /// <returns></returns>
            public bool SSIB_Connect()
            {
                // Opens the SSIB connection on the first label from Find_SSIB and, if that works,
                // a second connection on the next label for the responder. The result needs the
                // main handle and the last status, so a failed responder open returns false while
                // _hDeviceSSIB stays open. A later call then does nothing and returns false,
                // because the status stays NO_ADAPTER.
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_NO_ADAPTER_STATUS;

                if (_hDeviceSSIB == 0)
                {
                    _ConnIndex = 0;
                    // The _VpLabel set here is also what GetSSIBNodeId reads through, so SetTopo
                    // cannot succeed until this has run.
                    _VpLabel = _SSIBLblLst[_ConnIndex];
                    _ConnIndex = _VpLabel;

                    // establish connection to first controller
                    _VpStatus = QPVpLib.QPSdk.VPOpenConnectionCallback(_AdapterIndex,   // vpHandle;
                                                                out _ConnIndex,         // connection index
                                                                (QPVpLib.QPSdk.fVpPktNotifyCallBack)null, // Pkt Notification Callback
                                                                out _hDeviceSSIB
                                                                );					    // connection handle
                    if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS && _hDeviceSSIB != 0)
                    {
                        // The responder connection always uses the main label plus one.
                        _VpRespLabel = (ushort)(_VpLabel + 1);
                        _ConnIndex = _VpRespLabel;

                        // establish connection to the responder
                        _VpStatus = QPVpLib.QPSdk.VPOpenConnectionCallback(_AdapterIndex,   // vpHandle;
                                                                    out _ConnIndex,         // connection index
                                                                    (QPVpLib.QPSdk.fVpPktNotifyCallBack)null, // Pkt Notification Callback
                                                                    out _hDeviceSSIBResp
                                                                    );					    // connection handle
                    }
                }

                // The result depends on the responder open's status whenever the first open
                // succeeded.
                return ((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                        && (_hDeviceSSIB != 0)) ? true : false;
            }

            /// <summary>
            /// Method to close connection to the SSIB card.
            /// </summary>
            /// <returns></returns>
            public bool SSIB_Disconnect()
            {
                // Closes all library connections, then the responder device, then the 1394
                // adapter. With no SSIB connection open nothing is closed, not even an open
                // adapter.
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS;
                int iTmpHdlVal;

                if (_hDeviceSSIB != 0)
                {
                    // Both connection handles are cleared without checking the close call.
                    QPVpLib.QPSdk.VPCloseAllConnections();		// close all vp connections
                    _hDeviceSSIB = 0;
                    _hDeviceSSIBResp = 0;

                    if (_responderHandle != 0)
                    {
                        // close the remote device if opened
                        if (CloseDeviceHandle())
                        {
                            _responderHandle = 0;
                            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS;
                        }
                    }

                    // close the 1394 adapter
                    if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS && _1394AdapterHandle != 0)
                    {
                        // C1394CloseAdapter takes the handle by ref as an int, so a local copy is
                        // passed, and the field is cleared only when the call returns 0.
                        iTmpHdlVal = (int)_1394AdapterHandle;

                        _responderHandle = 0;

                        if (0 == C1394CloseAdapter(ref iTmpHdlVal))
                        {
                            _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS;
                            _1394AdapterHandle = 0;
                        }
                    }
                }

                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }


            /// <summary>
            /// Method to check that the SSIB answers a register read
            /// </summary>
            /// <returns></returns>
            public bool IsPresent()
            {
                // Counts a successful read of block 0, register 0 over the SSIB connection as
                // presence and discards the value read. Returns false when not connected.
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_NO_ADAPTER_STATUS;
                uint tmpVal;

                if ((_hDeviceSSIB != 0))
                {
                    tmpVal = 0;

                    byte blkInc = 0;
                    byte regInc = 0;
                                                                                        // attempt operation
                    _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegConnection(_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            out tmpVal
                                                                        );
                }
                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }

            /// <summary>
            /// True while the adapter handle from OpenAdapter is set.
            /// </summary>
            public bool IsActive
            {
                get
                {
                    return _1394AdapterHandle == 0 ? false : true;
                }
            }

            /// <summary>
            /// SetTopo and SinglePortUUT also write this, so a value set here lasts only until one
            /// of them runs.
            /// </summary>
            public bool SinglePortDut
            {
                get
                { return _bDutIsSinglePort; }
                set
                { _bDutIsSinglePort = value; }
            }

            /// <summary>
            /// Exposes STATUS_1394, so callers can see the code behind a false return from a 1394
            /// method.
            /// </summary>
            public uint Status
            {
                get
                { return STATUS_1394; }
            }

            /// <summary>
            /// Bus acknowledge code from the last node or device read or write; it is reset to 0
            /// before each of them.
            /// </summary>
            public Byte AcknowledgeCode
            {
                get
                { return _AcknowledgeCode; }
            }
            public Byte ResponseCode
            {
                get
                { return _ResponseCode; }
            }


            /// <summary>
            /// Reads from any node by destination without checking the adapter handle; whatever
            /// handle is stored, including 0, is passed on.
            /// </summary>
            public bool ReadNode(UInt16 Destination, UInt64 Offset, UInt32 uNumberOfBytes, Byte[] Buffer)
            {
                _AcknowledgeCode = 0;
                _ResponseCode = 0;

                STATUS_1394 = C1394ReadNode(_1394AdapterHandle, Destination, Offset,
                uNumberOfBytes, Buffer, out _AcknowledgeCode, out _ResponseCode);
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Picks the responder node with SetTopo and reads 8 bytes from that node at
            /// 0xFFFFF000040C, 0x0C into its config ROM. It passes those bytes to C1394OpenDevice
            /// in the argument its declaration names pAdapterGuid. On success _responderHandle
            /// enables ReadDevice and WriteDevice. STATUS_1394 stays 2 when there is no adapter or
            /// SetTopo fails.
            /// </summary>
            public bool OpenDeviceHandle()
            {
                Byte RESPId = INVALID_NODEID;

                STATUS_1394 = 2;
                if (_1394AdapterHandle != 0)
                {
                    // SetTopo may take several bus resets and up to about 10 s before this
                    // continues.
                    if (SetTopo(out RESPId))
                    {
                        // For responder node 3 the destination is 0xFFC0 | 3 = 0xFFC3.
                        UInt16 Destination = (UInt16)(LOCAL_1394_BUS_ID | RESPId);
                        Byte[] Buffer = new Byte[8];

                        _AcknowledgeCode = 0;
                        _ResponseCode = 0;

                        STATUS_1394 = C1394ReadNode(	_1394AdapterHandle,
                                                        Destination,
                                                        CSR_CONFIG_ROM + 0xC,
                                                        (UInt32)Buffer.Length,
                                                        Buffer,
                                                        out _AcknowledgeCode,
                                                        out _ResponseCode
                                                        );
                        if (0 == STATUS_1394)
                        {
                            int _TempHandle;

                            _TempHandle = 0x00;
                            STATUS_1394 = C1394OpenDevice(_1394AdapterHandle, Buffer, ref _TempHandle);
                            if (0 == STATUS_1394)
                                _responderHandle = (UInt32)_TempHandle;
                        }
                    }
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Closes the responder device but leaves _responderHandle as it is; SSIB_Disconnect
            /// clears it after a successful close.
            /// </summary>
            private bool CloseDeviceHandle()
            {
                STATUS_1394 = 4;
                if (_responderHandle != 0)
                    STATUS_1394 = C1394CloseDevice(_responderHandle);
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Needs _responderHandle from OpenDeviceHandle. Without it the method returns false
            /// with status 4 and leaves the codes from the previous transfer in place.
            /// </summary>
            public bool ReadDevice(UInt64 Offset, UInt32 uNumberOfBytes, Byte[] Buffer)
            {
                STATUS_1394 = 4;
                if (_responderHandle != 0)
                {
                    _AcknowledgeCode = 0;
                    _ResponseCode = 0;

                    STATUS_1394 = C1394ReadDevice(_responderHandle, Offset, uNumberOfBytes,
                    Buffer, out _AcknowledgeCode, out _ResponseCode);
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Same precondition and status handling as ReadDevice, but writes the buffer to the
            /// responder device.
            /// </summary>
            public bool WriteDevice(UInt64 Offset, UInt32 uNumberOfBytes, Byte[] Buffer)
            {
                STATUS_1394 = 4;
                if (_responderHandle != 0)
                {
                    _AcknowledgeCode = 0;
                    _ResponseCode = 0;

                    STATUS_1394 = C1394WriteDevice(_responderHandle, Offset, uNumberOfBytes,
                    Buffer, out _AcknowledgeCode, out _ResponseCode);
                }
                return (0 == STATUS_1394);
            }
            /// <summary>
            /// Unlike ReadNode, this checks for an open adapter first.
            /// </summary>
            public bool WriteNode(UInt16 Destination, UInt64 Offset, UInt32 uNumberOfBytes, Byte[] Buffer)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    _AcknowledgeCode = 0;
                    _ResponseCode = 0;

                    STATUS_1394 = C1394WriteNode(_1394AdapterHandle, Destination, Offset,
                    uNumberOfBytes, Buffer, out _AcknowledgeCode, out _ResponseCode);
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Queries the node count of the open adapter through OID_NODE_COUNT, using a 4-byte
            /// buffer preset to 0xFF, 0x03, 0, 0, and returns the answer's first byte. On failure
            /// nodeCnt stays 0. Without an adapter no call is made, so the return value reflects
            /// whatever STATUS_1394 held before.
            /// </summary>
            public bool GetNumberOfNodes(out Byte nodeCnt)
            {
                nodeCnt = 0;

                UInt32 InformationBufferLength = 0;
                UInt32 BytesNeeded = 0;

                if (_1394AdapterHandle != 0)
                {
                    Byte[] NodeCount = new Byte[0x04];
                    // NodeCount Always 0xFF, 0x03, 0x00, 0x00
                    NodeCount[0] = 0xFF;
                    NodeCount[1] = 0x03;
                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_NODE_COUNT, NodeCount, 0x04, InformationBufferLength, BytesNeeded);
                    if (0 == STATUS_1394)
                    {
                        nodeCnt = NodeCount[0];

                    }
                }
                return (0 == STATUS_1394);
            }

            public bool GetAdapterNodeId(out ushort nodeID)
            {
                bool bRet = false;
                nodeID = 0;

                if (_1394AdapterHandle != 0)
                {
                    nodeID = C1394GetAdapterNodeID(_1394AdapterHandle);
                    // Keeps the six low bits, so a node ID of 0xFFC1 becomes 1.
                    nodeID = (ushort)(nodeID & PHY_CONTROL_REG_MASK);
                    bRet = true;
                }

                return (bRet);
            }

            /// <summary>
            /// Passes bus 0x3FF and returns the root node ID as given, without the six-bit mask
            /// that GetAdapterNodeId applies.
            /// </summary>
            public bool GetRootNodeId(out ushort nodeID)
            {
                bool bRet = false;
                nodeID = 0;

                if (_1394AdapterHandle != 0)
                {
                    nodeID = C1394GetRootNodeID(_1394AdapterHandle, LOCAL_BUS_ID);
                    bRet = true;
                }

                return (bRet);
            }

            /// <summary>
            /// Reads a node ID from the SSIB through its label rather than the connection handle.
            /// It reads block 0, register 0 when bSSIBphy is true, and block 1, register 4
            /// otherwise, keeping the low six bits, so 0x00C2 gives node 2. Without a label from
            /// SSIB_Connect, or on a failed read, nodeID stays 0x3F and the result is false.
            /// </summary>
            public bool GetSSIBNodeId(bool bSSIBphy, out byte nodeID)
            {
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_NO_ADAPTER_STATUS;
                uint tmpVal = 0;

                nodeID = INVALID_NODEID;					// default to the controller

                if (_VpLabel != 0)
                {
                    _VpStatus = QPVpLib.QPSdk.VPReadDeviceRegVpLabel(	_AdapterIndex, _VpLabel,
                                                                    (ushort)0, 
                                                                    (byte)((bSSIBphy) ? 0 : 1),
                                                                    (byte)((bSSIBphy) ? 0 : 4),
                                                                    out tmpVal);

                    if ((_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)) nodeID = (byte)(tmpVal & PHY_CONTROL_REG_MASK);
                }

                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }

            /// <summary>
            /// Decides single-port from the count alone, exactly 3 nodes; a failed count leaves 0
            /// and yields false.
            /// </summary>
            public bool SinglePortUUT()
            {
                Byte NbNodes = 0;

                GetNumberOfNodes(out NbNodes);
                SinglePortDut = (NbNodes == 3) ;

                return SinglePortDut;
            }

            /// <summary>
            /// Chooses the responder node that OpenDeviceHandle, WBRpattern and RBRpattern address,
            /// and works to make it hold the highest node number on the bus. Only buses of 3 nodes
            /// (single-port) or 4 (two-port) are accepted. When the right node already holds the
            /// highest number it returns true at once. Otherwise it sends a PHY packet naming the
            /// candidate (SetRHB), resets the bus, waits 2 s and checks again, for up to five
            /// tries.
            /// </summary>
            public bool SetTopo(out Byte RESPId)
            {
                RESPId = INVALID_NODEID;

                if (_1394AdapterHandle != 0)
                {
                    Byte NbNodes = 0;
                    Byte SSIBB = 0;
                    Byte SSIBA = 0;

                    Byte NodeCnt = 0;
                    UInt16 LocalAdapterNode;

                    // Five attempts; with every reset path taken the waiting alone is about 5 × 2
                    // s = 10 s.
                    Byte Tryxn = 0x5;
                    UInt16 AdapterNode = 0;

                    // The node count is read once. Resets inside the loop renumber nodes but do
                    // not update this count, so NodeCnt stays fixed for every try.
                    GetNumberOfNodes(out NbNodes);
                    if (NbNodes < 3 || NbNodes > 4)
                        return false;

                    // Node numbers run from 0 to NbNodes − 1, so on a 3-node bus NodeCnt is 2, the
                    // highest number.
                    NodeCnt = (Byte)(NbNodes - 1);

                    while (Tryxn > 0)
                    {  
	                    if( GetAdapterNodeId(out AdapterNode))
                        {		
				            // Local/ThisEnd Adapter Node
				            LocalAdapterNode = AdapterNode;
				            // get SSIB Port B Phy Node
				            if( GetSSIBNodeId(true, out SSIBB))
                            {

					            if (( NbNodes == 3 ) )
					            {
					                // single port device
						            SinglePortDut = true;
						            // If the highest number belongs to neither the local adapter
						            // nor SSIB port B, that node becomes the responder and the
						            // search ends.
						            if( (NodeCnt != SSIBB) && (NodeCnt != LocalAdapterNode))
						            {
							            _RESPnodeID = NodeCnt;
							            RESPId = _RESPnodeID;
							            return true;
						            }
						            else if( NodeCnt == (Byte)LocalAdapterNode )
							            _RESPnodeID = (SSIBB == 0) ? (Byte)1 : (Byte)0;
						            else if( NodeCnt == SSIBB )
							            _RESPnodeID = (LocalAdapterNode == 0) ? (Byte)1 : (Byte)0;

						            // Otherwise the candidate is whichever of 0 and 1 the other
						            // known node does not hold. Adapter 2 with SSIB B 0 gives 1,
						            // SSIB B 2 with adapter 0 gives 1, and SSIB B 2 with adapter 1
						            // gives 0.
						            RESPId = _RESPnodeID;
					            }
					            else						// two port device
					            {
						            // Four nodes: SSIB port A's node is read as well. If it
						            // already holds the highest number, 3, it is the responder and
						            // the search ends; otherwise it becomes the candidate. A
						            // failed read of port A ends the search at once with false.
						            SinglePortDut = false;

						            if( GetSSIBNodeId(false,out SSIBA))
						            {
							            if( NodeCnt == SSIBA )
							            {
								            _RESPnodeID = NodeCnt;
								            RESPId = _RESPnodeID;
								            return true;
							            }
							            else
                                        {
                                            _RESPnodeID = SSIBA;
                                            RESPId = _RESPnodeID;
                                        }
                                    }
						            else return false;
                                }

					            // On every pass that got both node IDs, the candidate is named in
					            // a PHY packet, a bus reset with bShortReset false follows, and
					            // the bus gets 2 s to settle before the next check.
					            if ( Tryxn > 0 )
					            {
						            SetRHB(_RESPnodeID);
						            BusReset(false);
						            Thread.Sleep (2000);
					            }
                            }
                        }
                        // A pass on which the adapter or port B ID read failed still counts as a
                        // try, but it skips the reset and the wait.
                        Tryxn--;
                    }
                
                }
                return false;
            }
                        
            /// <summary>
            /// Builds and sends an 8-byte PHY packet naming deviceId. The first quadlet carries the
            /// node number in bits 24–29 plus RH_BIT, the second is its bitwise inverse as 1394 PHY
            /// packets require, and both are byte-swapped before sending. For node 1 the quadlets
            /// are 0x01800000 and 0xFE7FFFFF, sent as 0x00008001 and 0xFFFF7FFE.
            /// </summary>
            public bool SetRHB(Byte deviceId)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    UInt32[] RawPacket = new UInt32[] { 0x00, 0x00 };
                    UInt32 RawPacketBytes = 0x00000008;
                    Byte TransmissonSpeed = 0x00;
                    bool AddHeaderCRC = false;
                    bool AddDataCRC = false;

                    RawPacket[0] |= ((UInt32)deviceId & 0x3f);
                    RawPacket[0] <<= 24;
                    RawPacket[0] |= RH_BIT;
                    // The inverse is taken before the swap, so the check quadlet matches the first
                    // one bit for bit in the same byte order.
                    RawPacket[1] = ~RawPacket[0];
                    RawPacket[0] = SwapEndian32(RawPacket[0]);
                    RawPacket[1] = SwapEndian32(RawPacket[1]);

                    STATUS_1394 = C1394TransmitRaw(_1394AdapterHandle, RawPacket, RawPacketBytes, AddHeaderCRC, AddDataCRC, TransmissonSpeed);
                }

                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Writes command 13 to block 0, register 14 of the SSIB connection, then sleeps 3 s on
            /// the calling thread whether or not the write worked. Connect_SSIB, Disconnect_SSIB
            /// and OFF_TP write other values to the same register.
            /// </summary>
            public bool Flag_SSIB()
            {

                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

                if ((_hDeviceSSIB != 0))
                {
                    // Send the command for SSIB initialization
                    byte blkInc = 0;                             // block 0 to card 0
                    byte regInc = 14;                            // register 0xe
                    uint tmpVal = 13;
									
                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                        );
                    // wait for all nodes to get initialized
                    System.Threading.Thread.Sleep(3000);
                }

                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }
            
             /// <summary>
             /// Writes 0 and then 6 to block 0, register 14, sleeping 2 s after the first and 1 s
             /// after the second. The second write runs even if the first failed, and only its
             /// status is returned.
             /// </summary>
             public bool Connect_SSIB()
            {
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

                if ((_hDeviceSSIB != 0))
                {
                    byte blkInc = 0;       // block 0 to card 0
                    byte regInc = 14;      // register 0xe
                    uint tmpVal = (uint)0;

                    // First clear the command register
                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                        );
                    // wait for all nodes to get initialized
                    System.Threading.Thread.Sleep(2000);

                    // Second issue the connect command
                    tmpVal = 6;

                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                        );
                    System.Threading.Thread.Sleep(1000);
                }
                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);

            }

            /// <summary>
            /// Method to close connection to the SSIB card.
            /// </summary>
            /// <returns></returns>
            public bool Disconnect_SSIB()
            {
                // Writes 7, 5 and 1 in that order to block 0, register 14, sleeping 1 s before
                // each later write and after the last. A failed write stops the sequence, and its
                // status is what returns; when all succeed it takes about 3 s.
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

                if (_hDeviceSSIB != 0)
                {
                    byte blkInc = 0;       // block 0 to card 0
                    byte regInc = 14;      // register 0xe
                    uint tmpVal = 7;

                    // Disable the Flag Port checking
                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                        );

                    // Disable Connect function
                    if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                    {
                        System.Threading.Thread.Sleep(1000);
                        tmpVal = 5;

                        _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                                blkInc,
                                                                                regInc,
                                                                                tmpVal,
                                                                                _wrtRspBuffer
                                                                            );

                        // Disable Initialize Next Node function
                        if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                        {
                            System.Threading.Thread.Sleep(1000);
                            tmpVal = 1;

                            _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                                    blkInc,
                                                                                    regInc,
                                                                                    tmpVal,
                                                                                    _wrtRspBuffer
                                                                                );
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }


            /// <summary>
            /// Method to OFF the BAIS tune command
            /// </summary>
            /// <returns></returns>
            public bool OFF_TP()
            {
                // Writes 1 to block 0, register 14, the same final word Disconnect_SSIB sends,
                // then waits 1 s.
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

                if ((_hDeviceSSIB != 0))
                {
                    byte blkInc = 0;       // block 0 to card 0
                    byte regInc = 14;      // register 0xe
                    uint tmpVal = 1;

                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                        );

                    System.Threading.Thread.Sleep(1000);
                }

                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }

            /// <summary>
            /// Method to set BAIS tune
            /// </summary>
            /// <returns></returns>
            public bool Set_TpBias()
            {
                // Writes three fixed words, 0x8198, 0x8109 and 0x830C, in that order to block 1,
                // register 0 of the SSIB connection, waiting 1 s after each. A failed write stops
                // the sequence, and its status is returned.
                _VpStatus = QPVpLib.QPSdk.VP_STATUS.QPVPLIB_INVALID_DEVICE_STATUS;

                if ((_hDeviceSSIB != 0))
                {
                    byte blkInc = 1;        // block 1
                    byte regInc = 0;        // register 0x0
                    uint tmpVal = 0x8198;

                    // send the first bias command
                    _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB,
                                                                            blkInc,
                                                                            regInc,
                                                                            tmpVal,
                                                                            _wrtRspBuffer
                                                                        );
                    // Set the BIAS Tune 
                    if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                    {
                        System.Threading.Thread.Sleep(1000);

                        tmpVal = 0x8109;

                        _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                                blkInc,
                                                                                regInc,
                                                                                tmpVal,
                                                                                _wrtRspBuffer
                                                                            );

                        if (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS)
                        {
                            System.Threading.Thread.Sleep(1000);

                            tmpVal = 0x830C;

                            _VpStatus = QPVpLib.QPSdk.VPWriteDeviceRegConnection(	_hDeviceSSIB,
                                                                                    blkInc,
                                                                                    regInc,
                                                                                    tmpVal,
                                                                                    _wrtRspBuffer
                                                                                );
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                }

                return (_VpStatus == QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS);
            }

            /// <summary>
            /// Writes a link register through OID_LINK_REGISTER_ACCESS: offset 0xE0 to enable or
            /// 0xE4 to disable, with 0x30 in byte 6, which is the value 0x00300000 when bytes 4–7
            /// are read low byte first. On success it reads register 0xE0 back, and the result is
            /// the status of that read.
            /// </summary>
            public bool EnableCycleStarts(bool bEnable)
            {
                STATUS_1394 = 4;

                if (_1394AdapterHandle != 0)
                {
                    UInt32 InformationBufferLength = 0;
                    UInt32 BytesNeeded = 0;
                    UInt32 dispatch = 0;
                    Byte[] Packet = new Byte[0x08];

                    Packet[0x02] = (Byte)(bEnable ? LINKCONTROL_SET_REG_OFFSET : LINKCONTROL_CLR_REG_OFFSET);
                    Packet[0x06] = (Byte)LINKCONTROL_CLR_CMC_MSK;
                    if (0 == (STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08)))
                    {
                        // The packet is cleared so the read-back request carries only the offset.
                        Array.Clear(Packet, 0, Packet.Length);
                        Packet[0x02] = (Byte)LINKCONTROL_SET_REG_OFFSET;
                        STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08, InformationBufferLength, BytesNeeded);
                        dispatch = BitConverter.ToUInt32(Packet, 4);
                    }
                }
                return (0 == STATUS_1394);
            }


            /// <summary>
            /// Requests a short reset only when bShortReset is true; SetTopo passes false.
            /// </summary>
            public bool BusReset(bool bShortReset)
            {
                STATUS_1394 = 4;

                if (_1394AdapterHandle != 0)
                {
                    STATUS_1394 = C1394BusReset(_1394AdapterHandle, bShortReset);
                }

                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Read-modify-write of the link register at 0x20: the value in bytes 4–7 is masked
            /// with 0x00FFFFFF to clear its top byte, written back and read again. A value of
            /// 0xE0648102 is written back as 0x00648102. The first read's status is overwritten by
            /// the write, so only the write and the second read decide the result.
            /// </summary>
            public bool ClrBusOptions()
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    UInt32 InformationBufferLength = 0;
                    UInt32 BytesNeeded = 0;
                    UInt32 dispatch = 0;

                    Byte[] Packet = new Byte[0x08];

                    Packet[0x02] = (Byte)BUS_OPTIONS_REG_OFFSET;
                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08, InformationBufferLength, BytesNeeded);

                    dispatch = BitConverter.ToUInt32(Packet, 4);
                    dispatch &= BUS_OPTIONS_REG_MASK;

                    // Repacks the masked value low byte first, the same order in which
                    // BitConverter.ToUInt32 read it on a little-endian machine.
                    Packet[0x04] = (Byte)(dispatch & 0x000000FF);
                    Packet[0x05] = (Byte)((dispatch & 0x0000FF00) >> 8);
                    Packet[0x06] = (Byte)((dispatch & 0x00FF0000) >> 16);
                    Packet[0x07] = (Byte)((dispatch & 0xFF000000) >> 24);


                    if (0 == (STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08)))
                    {
                        Array.Clear(Packet, 0, Packet.Length);
                        Packet[0x02] = (Byte)BUS_OPTIONS_REG_OFFSET;
                        STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08, InformationBufferLength, BytesNeeded);

                        dispatch = BitConverter.ToUInt32(Packet, 4);
                    }
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Works through the PHY control link register at 0xEC. It writes 0x81 in byte 5 (word
            /// 0x00008100), reads the register back and takes byte 6 (bits 16–23). It then writes
            /// 0x41 in byte 5 with that byte, masked to six bits, in byte 4, and on success repeats
            /// the first write and read. The first write's and read's statuses are overwritten, so
            /// only the masked write and the final query decide the result.
            /// </summary>
            public bool ClrPhyRegRHB()
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    UInt32 InformationBufferLength = 0;
                    UInt32 BytesNeeded = 0;
                    byte TemporyChoice = 0;

                    Byte[] Packet = new Byte[0x08];

                    Packet[0x02] = (Byte)PHY_CONTROL_REG_OFFSET;
                    Packet[0x05] = 0x81;
                    STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08);

                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08, InformationBufferLength, BytesNeeded);

                    TemporyChoice = Packet[0x06];

                    Array.Clear(Packet, 0, Packet.Length);
                    Packet[0x02] = (Byte)PHY_CONTROL_REG_OFFSET;
                    Packet[0x04] = (Byte)TemporyChoice;
                    // Keeps only the low six bits: a byte of 0xC5 read from byte 6 is written back
                    // as 0x05, making the word 0x00004105.
                    Packet[0x04] &= PHY_CONTROL_REG_MASK;
                    Packet[0x05] = 0x41;
                    if (0 == (STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08)))
                    {
                        Array.Clear(Packet, 0, Packet.Length);
                        Packet[0x02] = (Byte)PHY_CONTROL_REG_OFFSET;
                        Packet[0x05] = 0x81;
                        STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08);
                        STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, Packet, 0x08, InformationBufferLength, BytesNeeded);

                        TemporyChoice = Packet[0x06];
                    }
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Method to set the data to match pattern in sib boot code.
            /// </summary>
            /// <returns></returns>
            public bool WBRpattern()
            {
                // Sends the 64-byte shared pattern to _RESPnodeID on the local bus at the current
                // SpeedCode through the library's raw write. The address is 0xFFFFF0010000, or
                // 0xFFFFF0000404 when TestTrigger is on and the device under test is single-port.
                // SetTopo must already have picked the responder; otherwise the node is 0x3F.
                STATUS_1394 = 4;

                if (_1394AdapterHandle != 0)
                {
                    STATUS_1394 = (UInt32)QPVpLib.QPSdk.WBRraw(
                                                _AdapterIndex,			// adapter index
                                                (ushort)LOCAL_BUS_ID,
                                                (ushort)_RESPnodeID,
                                                (_TestTriggerActive && _bDutIsSinglePort) ? RESP_CSRADDR_OFFSET : RESP_ADDR_OFFSET,
                                                (byte)_speedCode,
                                                RES_NUM_BYTES,
                                                _patternBuff
                                                );
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Mirror of WBRpattern: reads 64 bytes from the same node and address choice into the
            /// shared _rdRESPBuff, replacing whatever the previous read left there.
            /// </summary>
            public bool RBRpattern()
            {
                STATUS_1394 = 4;

                if (_1394AdapterHandle != 0)
                {
                    STATUS_1394 = (UInt32)QPVpLib.QPSdk.RBRraw(
                                                _AdapterIndex,			// adapter index
                                                (ushort)LOCAL_BUS_ID,
                                                (ushort)_RESPnodeID,
                                                (_TestTriggerActive && _bDutIsSinglePort) ? RESP_CSRADDR_OFFSET : RESP_ADDR_OFFSET,
                                                (byte)_speedCode,
                                                RES_NUM_BYTES,
                                                _rdRESPBuff
                                                );
                }
                return (0 == STATUS_1394);
            }

            /// <summary>
            /// The enum value is cast straight to the byte the library receives, so S400 is sent as
            /// 2.
            /// </summary>
            public SPEED_CODE SpeedCode
            {
                get
                { return _speedCode; }
                set
                { _speedCode = value; }
            }

            public bool SuspendPort(Byte nodeId, Byte port)
            {
                STATUS_1394 = 4;

                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Same packet construction as SetRHB, but ORs RESUME_PKT_TYPE in place of RH_BIT. For
            /// node 2 the quadlets are 0x023C0000 and its inverse 0xFDC3FFFF, sent as 0x00003C02
            /// and 0xFFFFC3FD.
            /// </summary>
            public bool ResumePkt(Byte nodeId)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    UInt32[] RawPacket = new UInt32[] { 0x00, 0x00 };
                    UInt32 RawPacketBytes = 0x00000008;
                    Byte TransmissonSpeed = 0x00;
                    bool AddHeaderCRC = false;
                    bool AddDataCRC = false;

                    RawPacket[0] |= ((UInt32)nodeId & 0x3f);
                    RawPacket[0] <<= 24;
                    RawPacket[0] |= RESUME_PKT_TYPE;
                    RawPacket[1] = ~RawPacket[0];
                    RawPacket[0] = SwapEndian32(RawPacket[0]);
                    RawPacket[1] = SwapEndian32(RawPacket[1]);

                    STATUS_1394 = C1394TransmitRaw(_1394AdapterHandle, RawPacket, RawPacketBytes, AddHeaderCRC, AddDataCRC, TransmissonSpeed);
                }

                return (0 == STATUS_1394);
            }

            /// <summary>
            /// Fetches up to 48 bytes of self-ID data, 12 quadlets, and checks them as six pairs:
            /// quadlets 0–1, 2–3, up to 10–11. The first pair that the library classifies as
            /// PhyPacketSelfID0 and whose bits 24–29 equal nodeID supplies the result. Returns 0
            /// when no pair matches, the query fails or no adapter is open.
            /// </summary>
            public uint GetSelfIdFromNodeId(Byte nodeID)
            {
                uint selfIdResult = 0;
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    UInt32 InformationBufferLength = 0;	// Length of the completed information packet
                    UInt32 BytesNeeded = 0;			// Length of buffer needed if the one given was too short
                    Byte[] SelfIdPktBuffer = new Byte[0x30];

                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_SELF_ID_PACKETS, SelfIdPktBuffer, (UInt32)SelfIdPktBuffer.Length, InformationBufferLength, BytesNeeded);

                    if (0 == STATUS_1394)
                    {
                        UInt32[] SelfId = new UInt32[2];
                        for (int j = 0; j < 12; j += 2)
                        {
                            SelfId[0] = BitConverter.ToUInt32(SelfIdPktBuffer, j * 4);
                            SelfId[1] = BitConverter.ToUInt32(SelfIdPktBuffer, (j + 1) * 4);

                            if (C1394GetPhyPacketType(SelfId) == (UInt32)C1394_PHY_PACKET_TYPE.PhyPacketSelfID0)
                            {
                                // A first quadlet of 0x82400000 gives (0x82 & 0x3F) = 2 and
                                // matches node 2.
                                if ((Byte)((SelfId[0] >> 24) & 0x3F) == nodeID)
                                {
                                    selfIdResult = SelfId[0];
                                    break;
                                }
                            }
                        }
                    }
                }

                return (selfIdResult);
            }

            /// <summary>
            /// Same bit count as VpLIB.VpNodeCount, but over this object's _AdapterIndex, the
            /// adapter Find_SSIB chose.
            /// </summary>
            private int VpNodeCount()
            {
                int Cnt = 0;
                ulong PhyNodeIdBitMsk = 0UL;
                if (QPVpLib.QPSdk.VP_STATUS.QPVPLIB_SUCCESS_STATUS == QPVpLib.QPSdk.VPGetPhyNodeIds((int)_AdapterIndex, out PhyNodeIdBitMsk))
                    while (PhyNodeIdBitMsk != 0)
                    {
                        if ((PhyNodeIdBitMsk & 1) != 0) Cnt++;
                        PhyNodeIdBitMsk >>= 1;
                    }
                return Cnt;
            }


            /// <summary>
            /// Reverses byte order, so 0x12345678 becomes 0x78563412; SetRHB and ResumePkt apply it
            /// to both quadlets before sending.
            /// </summary>
            private UInt32 SwapEndian32(UInt32 a)
            {
                return (a >> 24) | ((a >> 8) & 0x0000FF00) | ((a << 8) & 0x00FF0000) | (a << 24);
            }
            private UInt16 SwapEndian16(UInt16 Value)
            {
                return ((ushort)((Value >> 8) | (Value << 8)));
            }
        }

        private enum CARD_CONN_ERR_REG
        {
            CONN_ERR_OFFSET_0 = 0,
            CONN_ERR_OFFSET_8 = 8
        }

        /// <summary>
        /// Register offsets inside a card's blocks. Names with equal values are told apart by the
        /// block they are used with: RST_CNT_REG (8) is read from card*8 + 2, and RX_CNT_BASE (8)
        /// from card*8 + 3.
        /// </summary>
        private enum CARD_CTRL_REG
        {
            PG_PRT_ADDR_REG = 0,
            WRT_PHYDATA_REG = 0,
            WRT_POT_REG = 0,
            RD_DAC_REG = 0,
            RD_EEMEM_REG = 0,
            WRT_EEMEM_REG = 0,
            START_TONE_REG = 0,
            EN_CNT_REG = 2,
            TX_CNT_REG = 4,
            ERR_CNT_REG = 6,
            RST_CNT_REG = 8,
            RX_CNT_BASE = 8,
            IRST_CNT_BASE = 10
        }

        private enum CARD_OPT_REG
        {
            NUM_OPT_REG = 20,
            OPT_PRESENT_REG = 22,
            OPT_ENABLE_RG = 24
        }

        /// <summary>
        /// Error-count offsets in block card*8 + 2 for port 0, port 1 and any other port, chosen by
        /// SQT_RdPortError.
        /// </summary>
        private enum CARD_PORT_ERR_REG
        {
            ERR_OFFSET_A = 10,
            ERR_OFFSET_C = 12,
            ERR_OFFSET_E = 14
        }

        /// <summary>
        /// Command values ORed into the word written to block card*8 + 6. WRT_RDAC and WRT_EMEM
        /// occupy bits 12–15, which leaves bits 8–11 for the RDAC select or EEMEM address and bits
        /// 0–7 for the value.
        /// </summary>
        private enum CARD_RDAC
        {
            SAV_RDAC = 0x2000,
            DEC_RDAC = 0x6000,
            WRT_RDAC = 0xB000,
            INC_RDAC = 0xE000,
            WRT_EMEM = 0x3000
        }

        /// <summary>
        /// Select bits ORed in by SQT_WrtRDAC: rdacNum 1 adds nothing, and any other number adds
        /// bit 8.
        /// </summary>
        private enum CARD_RDAC_REG
        {
            RDAC_1 = 0,
            RDAC_2 = 0x100
        }

        /// <summary>
        /// Retry counts; the verify loops use RTRY2, two extra reads after the first.
        /// </summary>
        private enum CARD_RETRY
        {
            NORTRY = 0,
            RTRY1 = 1,
            RTRY2 = 2,
            RTRY3 = 3,
            RTRY4 = 4,
            RTRY5 = 5,
            RTRY6 = 6,
            RTRY7 = 7
        }

        /// <summary>
        /// Values that SQT_StartToning writes to block 2, register 0.
        /// </summary>
        private enum ENABLE_TONE
        {
            STOP_TONE = 0,
            START_TONE = 1
        }

        /// <summary>
        /// Flag bits of a tone entry: every entry SQT_SetToneCodes builds has TONE_START, and only
        /// the first spdAck entries also have TONE_ACK.
        /// </summary>
        private enum TONE_CODE
        {
            TONE_ACK = 0x4000,
            TONE_START = 0x8000
        }

        /// <summary>
        /// Speed codes in bits 11–13 of a tone entry, chosen by SQT_SetToneCodes from
        /// SSIBInterface.SPEED_CODE.
        /// </summary>
        private enum TONE_SPD_CODE
        {
            TONE_S100 = 0x2000,
            TONE_S200 = 0x1000,
            TONE_S400 = 0x3000,
            TONE_S800 = 0x0800,
            TONE_S1600 = 0x2800,
            TONE_S3200 = 0x1800
        }
    }
}
