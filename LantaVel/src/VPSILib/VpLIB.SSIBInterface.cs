/*
 * Holds the register layouts used by the SQT calls and the nested SSIBInterface, which controls an
 * SSIB device and a responder node on an IEEE 1394 bus. Find_SSIB finds the adapter and device
 * labels and opens the native adapter handle. SSIB_Connect opens the SSIB connection plus a
 * responder connection at the next label. OpenDeviceHandle calls SetTopo to pick the responder
 * node, make it root if needed and open it by its unique ID. QPSdk results go to _VpStatus and
 * native driver results to STATUS_1394, where 0 means success. The constructor stops a system
 * service and the finalizer starts it again.
 */
using System;
using System.IO;
using System.Security;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.Runtime.InteropServices;
using QPVpLib;

namespace VPSILib
{
    public partial class VpLIB
    {
        #region SPECIFIC SSIB/VPT Definitions
        /// <summary>
        /// Per-port error counter offsets inside a card's ERR_CNT_INC block: port 0, port 1 and all
        /// other ports, as SQT_RdPortError picks them.
        /// </summary>
        private enum CARD_PORT_ERR_REG
        {
            ERR_OFFSET_A = 0x0A,
            ERR_OFFSET_C = 0x0C,
            ERR_OFFSET_E = 0x0E
        }
        /// <summary>
        /// Offsets within a card block. Several names share 0 and are told apart only by the block
        /// they are used with; PG_PRT_ADDR_REG is 0 implicitly as the first member, and RST_CNT_REG
        /// and RX_CNT_BASE share 8 in the same way.
        /// </summary>
        private enum CARD_CTRL_REG
        {
            PG_PRT_ADDR_REG,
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
        /// Offsets of the PHY connect-flags register: 0 for port 1 and 8 for other ports, as
        /// SQT_Connected and SQT_RxOk choose them.
        /// </summary>
        private enum CARD_CONN_ERR_REG
        {
            CONN_ERR_OFFSET_0 = 0x00,
            CONN_ERR_OFFSET_8 = 0x08
        }

        /// <summary>
        /// Retry counts for the read-back loops; SQT_WrtRDAC and SQT_WrtEEMem use RTRY2.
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
        /// Command codes in bits 15..12 of the RDAC command word; SQT_WrtRDAC uses WRT_RDAC and
        /// SQT_WrtEEMem uses WRT_EMEM.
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
        /// Selects the second RDAC through bit 8 of the command word; RDAC_1 leaves that bit clear.
        /// </summary>
        private enum CARD_RDAC_REG
        {
            RDAC_1 = 0x00,
            RDAC_2 = 0x0100
        }

        /// <summary>
        /// Tone flag bits: TONE_ACK is bit 14 and TONE_START bit 15.
        /// </summary>
        private enum TONE_CODE
        {
            TONE_ACK = 0x4000,
            TONE_START = 0x8000
        }

        /// <summary>
        /// Speed field values for tone codes, picked by the spd argument 0..5 of SQT_SetToneCodes;
        /// the field occupies bits 13..11 and sits between the flag bits without overlapping them.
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

        private enum ENABLE_TONE
        {
            STOP_TONE = 0,
            START_TONE = 1
        }
        #endregion

        #region SBM Interface
        /// <summary>
        /// Owns the native 1394 adapter handle, the SSIB connection handles and the responder
        /// device handle; most methods check the handle they need and otherwise leave STATUS_1394
        /// at 4 and return false.
        /// </summary>
        public class SSIBInterface
        {
            #region Defines
            private const int SSIB_GUID_0 = 0;
            private const int SSIB_GUID_1 = 0;
            private const int SSIB_GUID_2 = 0;
            private const int SSIB_GUID_3 = 0;

            /// <summary>
            /// Base of the IEEE 1394 CSR register space; the configuration ROM starts 0x400 above
            /// it, which is CSR_CONFIG_ROM.
            /// </summary>
            private const ulong CSR_SPACE_BASE = 0xFFFFF0000000UL;
            /// <summary>
            /// Set by SetRHB at bit 23 of the first PHY packet quadlet, next to the target node ID
            /// in bits 29..24.
            /// </summary>
            private const uint RH_BIT = 0x00800000;
            private const uint RESUME_PKT_TYPE = 0x003C0000;
            private const ushort CSR_OFFSET_CONFIG_ROM = 0x0400;
            private const ulong CSR_CONFIG_ROM = 0xFFFFF0000400UL;

            /// <summary>
            /// Object identifiers put a group number in the upper 16 bits and an item number in the
            /// lower 16: group 10 and item 6 give OID_NODE_COUNT 0x000A0006, and groups 5 and 6
            /// with items 14 and 7 give the other two.
            /// </summary>
            private const uint OID_GROUP_LINK_LAYER_INFORMATION = 5;
            private const uint OID_GROUP_PHY_INFORMATION = 6;
            private const uint OID_GROUP_BUS_TOPOLOGY = 10;
            private const uint OID_ITEM_NODE_COUNT = 6;
            private const uint OID_ITEM_SELF_ID_PACKETS = 7;
            private const uint OID_ITEM_LINK_REGISTER_ACCESS = 14;
            private const uint OID_NODE_COUNT = 0x000A0006;
            private const uint OID_LINK_REGISTER_ACCESS = 0x0005000E;
            private const uint OID_SELF_ID_PACKETS = 0x00060007;

            /// <summary>
            /// Local bus ID 0x3FF shifted into the upper ten bits of a 16-bit node address;
            /// OpenDeviceHandle ORs a six-bit node ID into it, so node 2 becomes 0xFFC2.
            /// </summary>
            private const ushort LOCAL_1394_BUS_ID = 0xFFC0;
            private const ushort LOCAL_BUS_ID = 0x03FF;
            /// <summary>
            /// Four adapters with eight-byte GUIDs fill the 32-byte buffer that OpenAdapter passes
            /// to C1394GetAdapters.
            /// </summary>
            private const int MAX_ADAPTERS = 4;

            // Link registers
            private const int BUS_OPTIONS_REG_OFFSET = 0x20;
            /// <summary>
            /// Keeps the low 24 bits of the bus options register, so ClrBusOptions clears its top
            /// byte.
            /// </summary>
            private const int BUS_OPTIONS_REG_MASK = 0x00FFFFFF;
            /// <summary>
            /// Link control is changed through separate set and clear registers; EnableCycleStarts
            /// writes LINKCONTROL_CLR_CMC_MSK to one or the other.
            /// </summary>
            private const int LINKCONTROL_SET_REG_OFFSET = 0xE0;
            private const ushort LINKCONTROL_CLR_REG_OFFSET = 0xE4;
            private const int LINKNODEID_STAT_REG_OFFSET = 0xE8;
            private const int PHY_CONTROL_REG_OFFSET = 0xEC;
            private const uint LINKCONTROL_CLR_CMC_MSK = 0x30;
            /// <summary>
            /// Keeps a six-bit field: the node number in GetAdapterNodeId and the low bits of PHY
            /// register 1 in ClrPhyRegRHB.
            /// </summary>
            private const int PHY_CONTROL_REG_MASK = 0x3F;

            /// <summary>
            /// 0x3F, the largest six-bit value, marks a node ID that has not been found.
            /// </summary>
            public const byte INVALID_NODEID = 0x3F;

            /// <summary>
            /// Profile identity passed to VpInitializeDeviceProfile by Find_SSIB and by
            /// VpLIB.TestForSSIB.
            /// </summary>
            public static string SSIB_PROFILE_ID = "SSIB";
            public static uint VPSSIB_CONFIG_ID = 41261;
            public static uint VPSSIB_CONFIG_VER = 0x00010000;

            /// <summary>
            /// Responder addresses for WBRpattern and RBRpattern: RESP_CSRADDR_OFFSET only while a
            /// test trigger is active on a single-port DUT, otherwise RESP_ADDR_OFFSET. Each
            /// transfer moves RES_NUM_BYTES (64) bytes.
            /// </summary>
            private static ulong RESP_ADDR_OFFSET = 0xFFFFF0010000UL;
            private static ulong RESP_CSRADDR_OFFSET = 0xFFFFF0000404UL;
            private static uint RES_NUM_BYTES = 64;

            /// <summary>
            /// Packet types returned by C1394GetPhyPacketType; GetSelfIdFromNodeId looks for
            /// PhyPacketSelfID0.
            /// </summary>
            private enum C1394_PHY_PACKET_TYPE
            {
                PhyPacketInvalid = 0,
                PhyPacketSelfID0 = 1,
                PhyPacketSelfID1 = 2,
                PhyPacketSelfID2 = 3,
                PhyPacketSelfID3 = 4,
                PhyPacketLinkOn = 5,
                PhyPacketConfiguration = 6,
                PhyPacketPing = 7,
                PhyReadBaseRegister = 8,
                PhyReadPagedRegister = 9,
                PhyBaseRegisterContents = 10,
                PhyPagedRegisterContents = 11,
                PhyPacketRemoteCommand = 12,
                PhyPacketRemoteConfirmation = 13,
                PhyPacketResume = 14
            }

            /// <summary>
            /// Speed codes cast to a byte for the raw block transfers in WBRpattern and RBRpattern.
            /// </summary>
            public enum SPEED_CODE
            {
                S100 = 0,   /* 100 Mb/s   0xc000  */
                S200 = 1,   /* 200 Mb/s   0xd000  */
                S400 = 2,   /* 400 Mb/s   0xe000  */
                S800 = 3,   /* 800 Mb/s   0xa000  */
                S1600 = 4,  /* 1600 Mb/s  0xb000  */
                S3200 = 5,   /* 3200 Mb/s   0x8000  */
                DS_ONLY = 7
            }
            #endregion

            #region 1394 driver imports
            /// <summary>
            /// Entry points of the native 1394 driver library. Most return a status where 0 means
            /// success; C1394GetAdapters is checked for non-zero, C1394OpenAdapter by the handle it
            /// fills in, and the node-ID and packet-type calls return values rather than statuses.
            /// </summary>
            [DllImport("UB1394.dll", EntryPoint = "C1394SetInformation")]
            private static extern uint C1394SetInformation([In] uint ClassAdapterHandle,
                                                           [In] uint ObjectIdentifier1394,
                                                           [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] InputBuffer,
                                                           [In] uint uInputBufferLength);

            [DllImport("UB1394.dll", EntryPoint = "C1394QueryInformation")]
            private static extern uint C1394QueryInformation([In] uint ClassAdapterHandle,
                                                             [In] uint ObjectIdentifier1394,
                                                             [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] InputBuffer,
                                                             [In] uint uInputBufferLength,
                                                             [Out] uint puBytesWritten,
                                                             [Out] uint puBytesRequired);

            [DllImport("UB1394.dll", EntryPoint = "C1394GetAdapters")]
            private static extern uint C1394GetAdapters([In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] pAdapterGuid,
                                                        [In] uint adapterIndex);

            [DllImport("UB1394.dll", EntryPoint = "C1394GetAdapterNodeID")]
            private static extern ushort C1394GetAdapterNodeID([In] uint C1394AdapterHandle);

            [DllImport("UB1394.dll", EntryPoint = "C1394GetRootNodeID")]
            private static extern ushort C1394GetRootNodeID([In] uint C1394AdapterHandle, [In] ushort BusID);

            [DllImport("UB1394.dll", EntryPoint = "C1394BusReset")]
            private static extern ushort C1394BusReset([In] uint C1394AdapterHandle, [In] bool bShortReset);

            [DllImport("UB1394.dll", EntryPoint = "C1394OpenAdapter")]
            private static extern uint C1394OpenAdapter([In, MarshalAs(UnmanagedType.LPArray)] byte[] pAdapterGuid,
                                                        [In] uint ClientAdapterHandle,
                                                        [In, Out] ref int pC1394AdapterHandle);

            [DllImport("UB1394.dll", EntryPoint = "C1394CloseAdapter")]
            private static extern uint C1394CloseAdapter([In] ref int pC1394AdapterHandle);

            [DllImport("UB1394.dll", EntryPoint = "C1394OpenDevice")]
            private static extern uint C1394OpenDevice([In] uint C1394AdapterHandle,
                                                       [In, MarshalAs(UnmanagedType.LPArray)] byte[] pAdapterGuid,
                                                       [In, Out] ref int pC1394DeviceHandle);

            [DllImport("UB1394.dll", EntryPoint = "C1394CloseDevice")]
            private static extern uint C1394CloseDevice([In] uint C1394DeviceHandle);

            [DllImport("UB1394.dll", EntryPoint = "C1394ReadDevice")]
            private static extern uint C1394ReadDevice([In] uint C1394DeviceHandle,
                                                       [In] ulong Offset,
                                                       [In] uint uNumberOfBytes,
                                                       [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] Buffer,
                                                       [Out] out byte pAcknowledgeCode,
                                                       [Out] out byte pResponseCode);

            [DllImport("UB1394.dll", EntryPoint = "C1394WriteDevice")]
            private static extern uint C1394WriteDevice([In] uint C1394DeviceHandle,
                                                        [In] ulong Offset,
                                                        [In] uint uNumberOfBytes,
                                                        [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] Buffer,
                                                        [Out] out byte pAcknowledgeCode,
                                                        [Out] out byte pResponseCode);

            [DllImport("UB1394.dll", EntryPoint = "C1394ReadNode")]
            private static extern uint C1394ReadNode([In] uint C1394AdapterHandle,
                                                     [In] ushort Destination,
                                                     [In] ulong Offset,
                                                     [In] uint uNumberOfBytes,
                                                     [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] Buffer,
                                                     [Out] out byte pAcknowledgeCode,
                                                     [Out] out byte pResponseCode);

            [DllImport("UB1394.dll", EntryPoint = "C1394WriteNode")]
            private static extern uint C1394WriteNode([In] uint C1394AdapterHandle,
                                                      [In] ushort Destination,
                                                      [In] ulong Offset,
                                                      [In] uint uNumberOfBytes,
                                                      [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] Buffer,
                                                      [Out] out byte pAcknowledgeCode,
                                                      [Out] out byte pResponseCode);

            /// <summary>
            /// Takes the raw quadlets as SetRHB and ResumePkt build them after byte swapping; both
            /// callers pass speed 0 and ask for no CRCs.
            /// </summary>
            [DllImport("UB1394.dll", EntryPoint = "C1394TransmitRaw")]
            private static extern uint C1394TransmitRaw([In] uint C1394AdapterHandle,
                                                        [In, Out, MarshalAs(UnmanagedType.LPArray)] uint[] RawPacketBuffer,
                                                        [In] uint RawPacketBytes,
                                                        [In] bool bAddHeaderCRC,
                                                        [In] bool bAddDataCRC,
                                                        [In] byte TransmissonSpeed);

            [DllImport("UB1394.dll", EntryPoint = "C1394GetPhyPacketType")]
            private static extern uint C1394GetPhyPacketType([In, Out, MarshalAs(UnmanagedType.LPArray)] uint[] pPhyPacket);
            #endregion

            #region attributes and member variables
            /// <summary>
            /// Device labels found by Find_SSIB; SSIB_Connect uses entry 0 as the SSIB label and
            /// that label plus one for the responder connection.
            /// </summary>
            private ushort[] _SSIBLblLst;
            private int _ConnIndex;
            private QPSdk.VP_STATUS _VpStatus = QPSdk.VP_STATUS.STATUS_NO_INIT;
            /// <summary>
            /// Status of the last native driver call, 0 on success; 4 is the value methods leave
            /// when the handle they need is zero, and OpenAdapter and OpenDeviceHandle preset 1 and
            /// 2.
            /// </summary>
            private uint STATUS_1394 = 4;
            private ushort _VpLabel = 0;
            private ushort _VpRespLabel = 0;
            private int _AdapterCount = 0;
            private int _AdapterIndex = 0;
            private int _VpNodeCnt = 0;
            private uint _SSIBDevCnt = 0;
            /// <summary>
            /// _1394AdapterHandle comes from C1394OpenAdapter and _responderHandle from
            /// C1394OpenDevice, while the two _hDevice handles are QPSdk connections; for each of
            /// them 0 means not open.
            /// </summary>
            private uint _1394AdapterHandle = 0;
            private uint _responderHandle = 0;
            private uint _hDeviceSSIB = 0;
            private uint _hDeviceSSIBResp = 0;
            /// <summary>
            /// Set by SetTopo and used as the destination node of the raw block transfers.
            /// </summary>
            private byte _RESPnodeID = INVALID_NODEID;
            private byte _AcknowledgeCode = 0;
            private byte _ResponseCode = 0;
            private bool _bDutIsSinglePort = false;
            /// <summary>
            /// Together with _bDutIsSinglePort decides which responder address the block transfers
            /// use.
            /// </summary>
            private bool _TestTriggerActive = false;
            private SPEED_CODE _speedCode = SPEED_CODE.S100;
            #endregion

            #region Constructor/Destructor
            public SSIBInterface(int AdapterCount)
            {
                // The adapter count comes from VpLIB and bounds the adapter search in Find_SSIB.
                _AdapterCount = AdapterCount;

                // build the write pattern
                int i = 0;
                // Fills the static 64-byte pattern: bytes 0-47 are 0x33, 48-55 are 0x55 and 56-63
                // are 0xFF. Because the buffer is static, every new instance rewrites the same
                // bytes.
                for (; i < 48; i++)
                    _patternBuff[i] = 0x33;
                for (; i < 56; i++)
                    _patternBuff[i] = 0x55;
                for (; i < 64; i++)
                    _patternBuff[i] = 0xFF;

                // Stops the service as soon as the interface is built; the finalizer starts it
                // again.
                SetSBMControl(false);
            }

            ~SSIBInterface()
            {
                // Runs on the finalizer thread at a time the garbage collector chooses, so the
                // service restart is not tied to SSIB_Disconnect.
                SetSBMControl(true);
            }
            #endregion

            #region Properties
            public bool TestTrigger
            {
                get { return _TestTriggerActive; }
                set { _TestTriggerActive = value; }
            }

            public bool IsActive
            {
                // True once OpenAdapter holds an adapter handle, until SSIB_Disconnect closes it.
                get { return _1394AdapterHandle != 0; }
            }

            public bool SinglePortDut
            {
                get { return _bDutIsSinglePort; }
                set { _bDutIsSinglePort = value; }
            }

            public uint Status
            {
                // The raw STATUS_1394 value, unlike VpLIB.Status, which reports the QPSdk status
                // as a bool.
                get { return STATUS_1394; }
            }

            public byte AcknowledgeCode
            {
                get { return _AcknowledgeCode; }
            }

            public byte ResponseCode
            {
                get { return _ResponseCode; }
            }

            public SPEED_CODE SpeedCode
            {
                get { return _speedCode; }
                set { _speedCode = value; }
            }
            #endregion

            #region Methods
            // Start or stop the SBM service
            private static void SetSBMControl(bool bActive)
            {
                // Starts a hidden command shell with redirected streams, sends one NET START or
                // NET STOP line for the service and closes standard input, so the shell reaches
                // end of input after that command. Close releases the Process object without
                // waiting for the shell, so the service change may still be running when this
                // returns.
                Process cmdProc = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd");
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.CreateNoWindow = true;
                cmdProc.StartInfo = startInfo;
                cmdProc.Start();

                StreamWriter cmdInput = cmdProc.StandardInput;
                cmdInput.AutoFlush = true;
                if (bActive)
                    cmdInput.WriteLine("NET START UBSBM");
                else
                    cmdInput.WriteLine("NET STOP UBSBM");
                cmdInput.Close();
                cmdProc.Close();
            }

            // Find the SSIB and open its adapter
            public bool Find_SSIB()
            {
                uint devCnt = 0;

                // Same search as VpLIB.TestForSQT but with the SSIB profile: the first adapter
                // reporting devices stops the loop, and its index stays in _AdapterIndex.
                _VpStatus = QPSdk.VP_STATUS.STATUS_INVALID_PARAMETER;
                if (_AdapterCount > 0)
                {
                    QPSdk.VpInitializeDeviceProfile(SSIB_PROFILE_ID, 3, VPSSIB_CONFIG_ID, VPSSIB_CONFIG_VER);

                    for (_AdapterIndex = 0; _AdapterIndex < _AdapterCount; _AdapterIndex++)
                    {
                        _VpStatus = QPSdk.VPDeviceCount(_AdapterIndex, out devCnt);
                        if (devCnt > 0 && _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                            break;
                    }
                    // When no adapter has devices the loop leaves the index one past the end;
                    // stepping back keeps it on the last adapter.
                    if (_AdapterIndex >= _AdapterCount)
                        _AdapterIndex--;

                    if (devCnt > 0 && _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    {
                        byte[] lblFlags = new byte[devCnt];
                        _SSIBLblLst = new ushort[devCnt];
                        int lblBytes = (int)devCnt * 2;

                        // If the label list cannot be read, _SSIBDevCnt stays 0 and the method
                        // returns false even when the adapter then opens.
                        _VpStatus = QPSdk.VPGetDeviceLabelList(_AdapterIndex, out lblBytes, _SSIBLblLst, lblFlags);
                        if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                            _SSIBDevCnt = devCnt;

                        // Stores the count on the static VpLIB instance, so a VpLIB must have been
                        // constructed first; this nested VpNodeCount counts nodes on this
                        // interface's own _AdapterIndex.
                        myClass._VpNodeCnt = VpNodeCount();

                        // OpenAdapter decides the final status and replaces the label-list result.
                        if (OpenAdapter())
                            _VpStatus = QPSdk.VP_STATUS.STATUS_SUCCESS;
                        else
                            _VpStatus = QPSdk.VP_STATUS.STATUS_NOT_FOUND;
                    }
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS && _SSIBDevCnt > 0);
            }

            // Open the 1394 adapter the SSIB is attached to
            private bool OpenAdapter()
            {
                // 1 remains the result if the adapter list cannot be read.
                STATUS_1394 = 1;
                // An adapter that is already open counts as success without repeating the setup
                // below.
                if (_1394AdapterHandle == 0)
                {
                    byte[] adapterGuids = new byte[32];

                    if (C1394GetAdapters(adapterGuids, MAX_ADAPTERS) != 0)
                    {
                        byte[] adapterGuid = new byte[8];
                        uint clientHandle = 0;
                        int adapterHandle = 0;

                        // Copies the chosen adapter's eight-byte GUID, so index 2 takes bytes
                        // 16-23. _AdapterIndex must be below MAX_ADAPTERS (4), or the copy reads
                        // past the 32-byte buffer and throws.
                        for (int i = 0; i < adapterGuid.Length; i++)
                            adapterGuid[i] = adapterGuids[_AdapterIndex * adapterGuid.Length + i];

                        STATUS_1394 = C1394OpenAdapter(adapterGuid, clientHandle, ref adapterHandle);
                        // Success is judged by a non-zero handle, not by the return value of the
                        // open call.
                        if (adapterHandle != 0)
                        {
                            STATUS_1394 = 0;
                            _1394AdapterHandle = (uint)adapterHandle;
                            // Cycle starts are turned off, the top byte of bus options is cleared
                            // and PHY register 1 is adjusted. Each of these calls writes
                            // STATUS_1394, so the method returns the result of ClrPhyRegRHB and
                            // earlier failures are overwritten.
                            EnableCycleStarts(false);
                            ClrBusOptions();
                            ClrPhyRegRHB();
                        }
                    }
                }
                else
                    STATUS_1394 = 0;

                return (STATUS_1394 == 0);
            }

            // Open the SSIB and its responder connections
            public bool SSIB_Connect()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_NOT_FOUND;
                // Only a fresh connection is opened: when _hDeviceSSIB is already set, the status
                // stays STATUS_NOT_FOUND and the call returns false. _SSIBLblLst must have been
                // filled by Find_SSIB, or indexing it throws.
                if (_hDeviceSSIB == 0)
                {
                    _ConnIndex = 0;
                    _VpLabel = _SSIBLblLst[_ConnIndex];
                    _ConnIndex = _VpLabel;

                    _VpStatus = QPSdk.VPOpenConnectionCallback(_AdapterIndex,
                                                               out _ConnIndex,
                                                               null,
                                                               out _hDeviceSSIB);
                    if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS && _hDeviceSSIB != 0)
                    {
                        // The responder connection uses the next label. Its status replaces the
                        // first one, so a failed responder open makes the method return false even
                        // though _hDeviceSSIB is open.
                        _VpRespLabel = (ushort)(_VpLabel + 1);
                        _ConnIndex = _VpRespLabel;

                        _VpStatus = QPSdk.VPOpenConnectionCallback(_AdapterIndex,
                                                                   out _ConnIndex,
                                                                   null,
                                                                   out _hDeviceSSIBResp);
                    }
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS && _hDeviceSSIB != 0);
            }

            // Close all connections, the responder device and the adapter
            public bool SSIB_Disconnect()
            {
                // Every assignment here sets _VpStatus to success, so the result is true even if a
                // close fails; such failures show only in Status and in _1394AdapterHandle staying
                // non-zero.
                _VpStatus = QPSdk.VP_STATUS.STATUS_SUCCESS;
                if (_hDeviceSSIB != 0)
                {
                    // Both QPSdk handles are cleared without checking the close, and the responder
                    // device is closed before the adapter.
                    QPSdk.VPCloseAllConnections();
                    _hDeviceSSIB = 0;
                    _hDeviceSSIBResp = 0;

                    if (_responderHandle != 0)
                    {
                        if (CloseDeviceHandle())
                        {
                            _responderHandle = 0;
                            _VpStatus = QPSdk.VP_STATUS.STATUS_SUCCESS;
                        }
                    }

                    if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS && _1394AdapterHandle != 0)
                    {
                        int adapterHandle = (int)_1394AdapterHandle;
                        _responderHandle = 0;
                        if (C1394CloseAdapter(ref adapterHandle) == 0)
                        {
                            _VpStatus = QPSdk.VP_STATUS.STATUS_SUCCESS;
                            _1394AdapterHandle = 0;
                        }
                    }
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            // SSIB responds to a register read
            public bool IsPresent()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_NOT_FOUND;
                if (_hDeviceSSIB != 0)
                {
                    UInt32 result = 0;
                    byte blkInc = 0;
                    byte offset = 0;

                    // The value read is discarded; all that matters is whether the register at
                    // block 0, offset 0 answers.
                    _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceSSIB, blkInc, offset, out result);
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool ReadNode(ushort Destination, ulong Offset, uint uNumberOfBytes, byte[] Buffer)
            {
                // No handle check is made here. The ack and response codes are reset before each
                // call and exposed through AcknowledgeCode and ResponseCode.
                _AcknowledgeCode = 0;
                _ResponseCode = 0;
                STATUS_1394 = C1394ReadNode(_1394AdapterHandle, Destination, Offset, uNumberOfBytes, Buffer, out _AcknowledgeCode, out _ResponseCode);
                return (STATUS_1394 == 0);
            }

            // Open the responder device through its GUID in the config ROM
            public bool OpenDeviceHandle()
            {
                byte respId = INVALID_NODEID;

                // 2 remains the result if there is no adapter or SetTopo cannot settle on a
                // responder node.
                STATUS_1394 = 2;
                if (_1394AdapterHandle != 0)
                {
                    if (SetTopo(out respId))
                    {
                        // Builds the full node address from the local bus ID: responder 2 gives
                        // 0xFFC2.
                        ushort nodeAddr = (ushort)(LOCAL_1394_BUS_ID | respId);
                        byte[] deviceGuid = new byte[8];

                        _AcknowledgeCode = 0;
                        _ResponseCode = 0;
                        // Reads eight bytes at config ROM offset 0x0C, where the standard bus-info
                        // block holds the node's 64-bit unique ID, and then opens the device by
                        // that ID.
                        STATUS_1394 = C1394ReadNode(_1394AdapterHandle, nodeAddr, CSR_CONFIG_ROM + 0x0C, 8, deviceGuid, out _AcknowledgeCode, out _ResponseCode);
                        if (STATUS_1394 == 0)
                        {
                            int deviceHandle = 0;
                            STATUS_1394 = C1394OpenDevice(_1394AdapterHandle, deviceGuid, ref deviceHandle);
                            if (STATUS_1394 == 0)
                                _responderHandle = (uint)deviceHandle;
                        }
                    }
                }
                return (STATUS_1394 == 0);
            }

            private bool CloseDeviceHandle()
            {
                // With no responder handle it reports 4 and false.
                STATUS_1394 = 4;
                if (_responderHandle != 0)
                    STATUS_1394 = C1394CloseDevice(_responderHandle);
                return (STATUS_1394 == 0);
            }

            public bool ReadDevice(ulong Offset, uint uNumberOfBytes, byte[] Buffer)
            {
                STATUS_1394 = 4;
                if (_responderHandle != 0)
                {
                    _AcknowledgeCode = 0;
                    _ResponseCode = 0;
                    STATUS_1394 = C1394ReadDevice(_responderHandle, Offset, uNumberOfBytes, Buffer, out _AcknowledgeCode, out _ResponseCode);
                }
                return (STATUS_1394 == 0);
            }

            public bool WriteDevice(ulong Offset, uint uNumberOfBytes, byte[] Buffer)
            {
                STATUS_1394 = 4;
                if (_responderHandle != 0)
                {
                    _AcknowledgeCode = 0;
                    _ResponseCode = 0;
                    STATUS_1394 = C1394WriteDevice(_responderHandle, Offset, uNumberOfBytes, Buffer, out _AcknowledgeCode, out _ResponseCode);
                }
                return (STATUS_1394 == 0);
            }

            public bool WriteNode(ushort Destination, ulong Offset, uint uNumberOfBytes, byte[] Buffer)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    _AcknowledgeCode = 0;
                    _ResponseCode = 0;
                    STATUS_1394 = C1394WriteNode(_1394AdapterHandle, Destination, Offset, uNumberOfBytes, Buffer, out _AcknowledgeCode, out _ResponseCode);
                }
                return (STATUS_1394 == 0);
            }

            public bool GetNumberOfNodes(out byte nodeCnt)
            {
                nodeCnt = 0;
                if (_1394AdapterHandle != 0)
                {
                    uint bytesWritten = 0;
                    uint bytesRequired = 0;
                    byte[] nodeInfo = new byte[4];

                    // Bytes 0-1 are preset to 0xFF, 0x03, the little-endian form of LOCAL_BUS_ID,
                    // and the driver returns the count in byte 0; if the query fails, nodeCnt
                    // stays 0.
                    nodeInfo[0] = 0xFF;
                    nodeInfo[1] = 0x03;
                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_NODE_COUNT, nodeInfo, 4, bytesWritten, bytesRequired);
                    if (STATUS_1394 == 0)
                        nodeCnt = nodeInfo[0];
                }
                return (STATUS_1394 == 0);
            }

            public bool GetAdapterNodeId(out ushort nodeID)
            {
                bool bFound = false;

                nodeID = 0;
                if (_1394AdapterHandle != 0)
                {
                    nodeID = C1394GetAdapterNodeID(_1394AdapterHandle);
                    // Keeps only the low six bits, the node number, so 0xFFC1 becomes 1.
                    nodeID = (ushort)(nodeID & PHY_CONTROL_REG_MASK);
                    bFound = true;
                }
                return bFound;
            }

            public bool GetRootNodeId(out ushort nodeID)
            {
                bool bFound = false;

                nodeID = 0;
                if (_1394AdapterHandle != 0)
                {
                    // Returned as the driver gives it, with no masking.
                    nodeID = C1394GetRootNodeID(_1394AdapterHandle, LOCAL_BUS_ID);
                    bFound = true;
                }
                return bFound;
            }

            public bool GetSSIBNodeId(bool bSSIBphy, out byte nodeID)
            {
                UInt32 result = 0;

                _VpStatus = QPSdk.VP_STATUS.STATUS_NOT_FOUND;
                nodeID = INVALID_NODEID;
                if (_VpLabel != 0)
                {
                    // Reads by label rather than through the open connection, so only _VpLabel
                    // from SSIB_Connect is needed. The SSIB's own PHY is at block 0, offset 0 and
                    // the responder side at block 1, offset 4; the low six bits are the node ID.
                    _VpStatus = QPSdk.VPReadDeviceRegVpLabel(_AdapterIndex,
                                                             _VpLabel,
                                                             0,
                                                             (byte)(bSSIBphy ? 0 : 1),
                                                             (byte)(bSSIBphy ? 0 : 4),
                                                             out result);
                    if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        nodeID = (byte)(result & 0x3F);
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool SinglePortUUT()
            {
                byte nodeCnt = 0;

                GetNumberOfNodes(out nodeCnt);
                // Three nodes on the bus counts as a single-port DUT; a failed count leaves 0 and
                // gives false.
                SinglePortDut = (nodeCnt == 3);
                return SinglePortDut;
            }

            // Determine the responder node, moving the root if needed
            public bool SetTopo(out byte RESPId)
            {
                RESPId = INVALID_NODEID;
                if (_1394AdapterHandle != 0)
                {
                    byte nodeCnt = 0;
                    byte ssibNodeId = 0;
                    byte ssibRespNodeId = 0;
                    byte lastNodeId = 0;
                    byte retries = 5;
                    ushort adapterNodeId = 0;

                    GetNumberOfNodes(out nodeCnt);
                    // Only buses of three or four nodes are handled. The highest node number,
                    // nodeCnt - 1, is treated as root, because on a 1394 bus the root ends up with
                    // the highest physical ID.
                    if (nodeCnt < 3 || nodeCnt > 4)
                        return false;

                    lastNodeId = (byte)(nodeCnt - 1);
                    // Each pass either returns true because the responder already has the highest
                    // ID, or marks the responder for root holdoff, resets the bus and waits before
                    // checking again. Five passes are allowed, and passes where a node ID cannot
                    // be read count too.
                    while (retries > 0)
                    {
                        if (GetAdapterNodeId(out adapterNodeId))
                        {
                            if (GetSSIBNodeId(true, out ssibNodeId))
                            {
                                if (nodeCnt == 3)
                                {
                                    SinglePortDut = true;
                                    // With three nodes the responder is the node that is neither
                                    // adapter nor SSIB; if that node has the last ID it is already
                                    // root. Otherwise it is whichever of 0 and 1 the other
                                    // non-last node does not hold: with adapter 2 and SSIB 0, the
                                    // responder is 1.
                                    if (lastNodeId != ssibNodeId && lastNodeId != adapterNodeId)
                                    {
                                        _RESPnodeID = lastNodeId;
                                        RESPId = _RESPnodeID;
                                        return true;
                                    }

                                    if (lastNodeId == adapterNodeId)
                                        _RESPnodeID = (byte)(ssibNodeId != 0 ? 0 : 1);
                                    else if (lastNodeId == ssibNodeId)
                                        _RESPnodeID = (byte)(adapterNodeId != 0 ? 0 : 1);

                                    RESPId = _RESPnodeID;
                                }
                                else
                                {
                                    SinglePortDut = false;
                                    // With four nodes the SSIB reports the responder's ID itself,
                                    // through block 1, offset 4.
                                    if (!GetSSIBNodeId(false, out ssibRespNodeId))
                                        return false;

                                    if (lastNodeId == ssibRespNodeId)
                                    {
                                        _RESPnodeID = lastNodeId;
                                        RESPId = _RESPnodeID;
                                        return true;
                                    }
                                    _RESPnodeID = ssibRespNodeId;
                                    RESPId = _RESPnodeID;
                                }

                                // make the responder root and reset the bus
                                SetRHB(_RESPnodeID);
                                BusReset(false);
                                // The next pass reads the node IDs again, so it starts only after
                                // this 2 s pause following the reset.
                                Thread.Sleep(2000);
                            }
                        }
                        retries--;
                    }
                }
                // After five passes without the responder at the last ID the result is false,
                // though RESPId may still hold the last candidate.
                return false;
            }

            // Send a PHY config packet with the root holdoff bit set
            public bool SetRHB(byte deviceId)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    uint[] phyPkt = new uint[2];

                    // Builds a PHY packet with the node ID in bits 29..24 and RH_BIT at bit 23,
                    // followed by its bitwise inverse as the check quadlet. Node 2 gives
                    // 0x02800000 and 0xFD7FFFFF, and both are byte-swapped before sending.
                    phyPkt[0] |= deviceId & 0x3Fu;
                    phyPkt[0] <<= 24;
                    phyPkt[0] |= RH_BIT;
                    phyPkt[1] = ~phyPkt[0];
                    phyPkt[0] = SwapEndian32(phyPkt[0]);
                    phyPkt[1] = SwapEndian32(phyPkt[1]);
                    STATUS_1394 = C1394TransmitRaw(_1394AdapterHandle, phyPkt, 8, false, false, 0);
                }
                return (STATUS_1394 == 0);
            }

            public bool Flag_SSIB()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
                if (_hDeviceSSIB != 0)
                {
                    byte blkInc = 0;
                    // Commands go to offset 0x0E of block 0; this one is followed by a 3 s pause
                    // whatever its status.
                    byte offset = 0x0E;
                    UInt32 cmd = 0x0D;

                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                    Thread.Sleep(3000);
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool Connect_SSIB()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
                if (_hDeviceSSIB != 0)
                {
                    byte blkInc = 0;
                    byte offset = 0x0E;
                    UInt32 cmd = 0x00;

                    // Two commands are sent with 2 s and 1 s pauses. The second is sent even if
                    // the first failed, and only its status is returned.
                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                    Thread.Sleep(2000);

                    cmd = 0x06;
                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                    Thread.Sleep(1000);
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool Disconnect_SSIB()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
                if (_hDeviceSSIB != 0)
                {
                    byte blkInc = 0;
                    byte offset = 0x0E;
                    UInt32 cmd = 0x07;

                    // Three commands are sent in sequence, each only if the previous one
                    // succeeded, with 1 s between them; the first failure ends the sequence and
                    // becomes the result.
                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                    if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    {
                        Thread.Sleep(1000);
                        cmd = 0x05;
                        _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                        if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        {
                            Thread.Sleep(1000);
                            cmd = 0x01;
                            _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                            Thread.Sleep(1000);
                        }
                    }
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool OFF_TP()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
                if (_hDeviceSSIB != 0)
                {
                    byte blkInc = 0;
                    byte offset = 0x0E;
                    UInt32 cmd = 0x01;

                    // The same single command that ends the Disconnect_SSIB sequence, followed by
                    // a 1 s pause.
                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, cmd, _wrtRspBuffer);
                    Thread.Sleep(1000);
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool Set_TpBias()
            {
                _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
                if (_hDeviceSSIB != 0)
                {
                    byte blkInc = 1;
                    byte offset = 0;
                    UInt32 data32 = 0x8198;

                    // Three values go to offset 0 of block 1, each only after the previous write
                    // succeeded and 1 s apart; the result is the status of the first failing
                    // write, or of the last one.
                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, data32, _wrtRspBuffer);
                    if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    {
                        Thread.Sleep(1000);
                        data32 = 0x8109;
                        _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, data32, _wrtRspBuffer);
                        if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                        {
                            Thread.Sleep(1000);
                            data32 = 0x830C;
                            _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceSSIB, blkInc, offset, data32, _wrtRspBuffer);
                            Thread.Sleep(1000);
                        }
                    }
                }
                return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
            }

            public bool EnableCycleStarts(bool bEnable)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    uint bytesWritten = 0;
                    uint bytesRequired = 0;
                    byte[] linkReg = new byte[8];

                    // The link-register buffer carries the register offset in byte 2 and the
                    // 32-bit value little-endian in bytes 4-7. Byte 6 = 0x30 places
                    // LINKCONTROL_CLR_CMC_MSK at bits 21..20, written to the set register to
                    // enable or to the clear register to disable.
                    linkReg[2] = bEnable ? (byte)LINKCONTROL_SET_REG_OFFSET : (byte)LINKCONTROL_CLR_REG_OFFSET;
                    linkReg[6] = (byte)LINKCONTROL_CLR_CMC_MSK;
                    if ((STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8)) == 0)
                    {
                        Array.Clear(linkReg, 0, linkReg.Length);
                        // Reads back through the set-register offset; the value is not checked and
                        // only the status is kept.
                        linkReg[2] = LINKCONTROL_SET_REG_OFFSET;
                        STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8, bytesWritten, bytesRequired);
                    }
                }
                return (STATUS_1394 == 0);
            }

            public bool BusReset(bool bShortReset)
            {
                STATUS_1394 = 4;
                // bShortReset is passed straight through; SetTopo passes false.
                if (_1394AdapterHandle != 0)
                    STATUS_1394 = C1394BusReset(_1394AdapterHandle, bShortReset);
                return (STATUS_1394 == 0);
            }

            public bool ClrBusOptions()
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    uint bytesWritten = 0;
                    uint bytesRequired = 0;
                    uint regVal = 0;
                    byte[] linkReg = new byte[8];

                    linkReg[2] = BUS_OPTIONS_REG_OFFSET;
                    // Read-modify-write of the bus options register. The first query's status is
                    // replaced by the set call, the value in bytes 4-7 loses its top byte
                    // (0x12345678 becomes 0x00345678), and a final query reads the register back.
                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8, bytesWritten, bytesRequired);

                    regVal = BitConverter.ToUInt32(linkReg, 4);
                    regVal &= BUS_OPTIONS_REG_MASK;
                    linkReg[4] = (byte)(regVal & 0xFF);
                    linkReg[5] = (byte)((regVal & 0xFF00) >> 8);
                    linkReg[6] = (byte)((regVal & 0xFF0000) >> 16);
                    linkReg[7] = (byte)((regVal & 0xFF000000) >> 24);
                    if ((STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8)) == 0)
                    {
                        Array.Clear(linkReg, 0, linkReg.Length);
                        linkReg[2] = BUS_OPTIONS_REG_OFFSET;
                        STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8, bytesWritten, bytesRequired);
                    }
                }
                return (STATUS_1394 == 0);
            }

            // Clear the RHB/IBR bits of the local PHY register 1
            public bool ClrPhyRegRHB()
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    uint bytesWritten = 0;
                    uint bytesRequired = 0;
                    byte phyReg = 0;
                    byte[] linkReg = new byte[8];

                    linkReg[2] = PHY_CONTROL_REG_OFFSET;
                    // The first set/query pair leaves the current value of PHY register 1 in byte
                    // 6 of the buffer, and both of its statuses are overwritten by the write that
                    // follows.
                    linkReg[5] = 0x81;
                    STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8);
                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8, bytesWritten, bytesRequired);
                    phyReg = linkReg[6];

                    Array.Clear(linkReg, 0, linkReg.Length);
                    linkReg[2] = PHY_CONTROL_REG_OFFSET;
                    // Masking with 0x3F keeps the low six bits and clears the top two, so 0xC5 is
                    // written back as 0x05.
                    linkReg[4] = (byte)(phyReg & PHY_CONTROL_REG_MASK);
                    linkReg[5] = 0x41;
                    // Only a successful write is followed by the final read, which repeats the
                    // first set/query pair.
                    if ((STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8)) == 0)
                    {
                        Array.Clear(linkReg, 0, linkReg.Length);
                        linkReg[2] = PHY_CONTROL_REG_OFFSET;
                        linkReg[5] = 0x81;
                        STATUS_1394 = C1394SetInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8);
                        STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_LINK_REGISTER_ACCESS, linkReg, 8, bytesWritten, bytesRequired);
                    }
                }
                return (STATUS_1394 == 0);
            }

            // Write block request with the test pattern
            public bool WBRpattern()
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    // Writes the 64-byte pattern built by the constructor to the responder chosen
                    // by SetTopo, at the current SpeedCode. _RESPnodeID must have been set first,
                    // because its initial value INVALID_NODEID names no responder; the QPSdk
                    // result is cast so that 0 means success.
                    STATUS_1394 = (uint)QPSdk.WBRraw(_AdapterIndex,
                                                     LOCAL_BUS_ID,
                                                     (ushort)_RESPnodeID,
                                                     (_TestTriggerActive && _bDutIsSinglePort) ? RESP_CSRADDR_OFFSET : RESP_ADDR_OFFSET,
                                                     (byte)_speedCode,
                                                     RES_NUM_BYTES,
                                                     _patternBuff);
                }
                return (STATUS_1394 == 0);
            }

            // Read block request into the response buffer
            public bool RBRpattern()
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    // Reads 64 bytes from the same address choice into the static _rdRESPBuff,
                    // which the next read overwrites.
                    STATUS_1394 = (uint)QPSdk.RBRraw(_AdapterIndex,
                                                     LOCAL_BUS_ID,
                                                     (ushort)_RESPnodeID,
                                                     (_TestTriggerActive && _bDutIsSinglePort) ? RESP_CSRADDR_OFFSET : RESP_ADDR_OFFSET,
                                                     (byte)_speedCode,
                                                     RES_NUM_BYTES,
                                                     _rdRESPBuff);
                }
                return (STATUS_1394 == 0);
            }

            public bool SuspendPort(byte nodeId, byte port)
            {
                STATUS_1394 = 4;
                return (STATUS_1394 == 0);
            }

            // Send a resume PHY packet to a node
            public bool ResumePkt(byte nodeId)
            {
                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    uint[] phyPkt = new uint[2];

                    // Same packet form as SetRHB, with RESUME_PKT_TYPE in place of RH_BIT: node 1
                    // gives 0x013C0000 and the inverse 0xFEC3FFFF.
                    phyPkt[0] |= nodeId & 0x3Fu;
                    phyPkt[0] <<= 24;
                    phyPkt[0] |= RESUME_PKT_TYPE;
                    phyPkt[1] = ~phyPkt[0];
                    phyPkt[0] = SwapEndian32(phyPkt[0]);
                    phyPkt[1] = SwapEndian32(phyPkt[1]);
                    STATUS_1394 = C1394TransmitRaw(_1394AdapterHandle, phyPkt, 8, false, false, 0);
                }
                return (STATUS_1394 == 0);
            }

            // Find the self-ID packet 0 of a node
            public uint GetSelfIdFromNodeId(byte nodeID)
            {
                uint selfId = 0;

                STATUS_1394 = 4;
                if (_1394AdapterHandle != 0)
                {
                    uint bytesWritten = 0;
                    uint bytesRequired = 0;
                    // 48 bytes hold twelve quadlets, scanned as six two-quadlet packets. The first
                    // self-ID packet 0 whose bits 29..24 match nodeID returns its first quadlet;
                    // no match or a failed query returns 0.
                    byte[] selfIdBuff = new byte[48];

                    STATUS_1394 = C1394QueryInformation(_1394AdapterHandle, OID_SELF_ID_PACKETS, selfIdBuff, (uint)selfIdBuff.Length, bytesWritten, bytesRequired);
                    if (STATUS_1394 == 0)
                    {
                        uint[] phyPkt = new uint[2];
                        int quad = 0;

                        while (quad < 12)
                        {
                            phyPkt[0] = BitConverter.ToUInt32(selfIdBuff, quad * 4);
                            phyPkt[1] = BitConverter.ToUInt32(selfIdBuff, (quad + 1) * 4);
                            if (C1394GetPhyPacketType(phyPkt) == (uint)C1394_PHY_PACKET_TYPE.PhyPacketSelfID0)
                            {
                                if ((byte)((phyPkt[0] >> 24) & 0x3F) == nodeID)
                                {
                                    selfId = phyPkt[0];
                                    break;
                                }
                            }
                            quad += 2;
                        }
                    }
                }
                return selfId;
            }

            private int VpNodeCount()
            {
                int nodeCnt = 0;
                ulong phyMask = 0;

                // Counts the set bits of the PHY node mask, so 0b1011 gives 3; a failed call gives
                // 0.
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

            private uint SwapEndian32(uint value)
            {
                // Reverses the byte order: 0x11223344 becomes 0x44332211.
                return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
            }

            private ushort SwapEndian16(ushort Value)
            {
                // Swaps the two bytes: 0x1234 becomes 0x3412.
                return (ushort)((Value >> 8) | (Value << 8));
            }
            #endregion
        }
        #endregion
    }
}
