/*
 * Declares the managed bindings for the native QPVpSDK.dll library. It holds the status and
 * configuration enums, a packet record laid out to match native memory, and extern declarations
 * for the native calls: startup, adapter and device enumeration, label management, register reads
 * and writes, raw packets, connections, packet polling and block transfers. The only managed logic
 * is OpenConnectionCallback. It registers one static wrapper delegate with the native side, and
 * that wrapper forwards each packet to a caller delegate held in a static field. That field is
 * shared by every connection opened through OpenConnectionCallback.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace QPVpLib
{
    /// <summary>
    /// Everything is static, so the two callback fields are process-wide and not tied to any
    /// instance.
    /// </summary>
    public class QPSdk
    {
       

        /// <summary>
        /// Values are implicit and consecutive from zero, so the native integer maps by position:
        /// STATUS_NOT_FOUND is 1 and STATUS_NO_FRAMES_READY is 11. Inserting or reordering a member
        /// would shift every later value and misread native results.
        /// </summary>
        public enum VP_STATUS
        {
            STATUS_SUCCESS = 0,
            STATUS_NOT_FOUND,
            STATUS_UNSUCCESSFUL,
            STATUS_INVALID_PARAMETER,
            STATUS_NO_INIT,
            STATUS_INIT_FAILED,
            STATUS_TERMINATION_PENDING,
            STATUS_INPUT_SOURCE_MISSING,
            STATUS_INPUT_SOURCE_BUSY,
            STATUS_HIGHER_SPEED_STREAM,
            STATUS_ISO_WAIT_FAILED,
            STATUS_NO_FRAMES_READY
        }

        /// <summary>
        /// Each value is given explicitly (0 to 4), so reordering members does not change what
        /// crosses the boundary.
        /// </summary>
        public enum CFG_ID
        {
            CFG_ANY           = 0         /** any type */ ,
            SCFG_ID         = 1         /** Satellite*/ ,
            LCFG_ID             = 2         /** Link */ ,
            CCFG_ID             = 3         /** Control */ ,
            CFG_ALL             = 4         /** All types */
        }

        /// <summary>
        /// Sequential layout keeps the declared order, and Pack = 4 caps alignment at four bytes.
        /// Offsets work out as AdapterIndex 0, connId 4, VPPacketType 8, VPLabel 12, LRegOff 14,
        /// Block 15, Data 16, CRC 18, bValidCRC8 20 (a 4-byte BOOL), rawQuadlet0 24, rawQuadlet1 28
        /// and TimeStamp 32, for 40 bytes in all. Changing a field type or the order breaks the
        /// match with native memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct VPIO_VERSAPHY_PACKET_INFO
        {
             public int AdapterIndex;
             public int connId;
             public int VPPacketType;
             public ushort VPLabel;
             public byte LRegOff;
             public byte Block;
             public ushort Data;
             public byte CRC;
             /// <summary>
             /// A bool field in a marshaled struct defaults to a 4-byte Win32 BOOL, not one byte,
             /// which is why rawQuadlet0 starts at offset 24.
             /// </summary>
             public bool bValidCRC8;
             public int rawQuadlet0;
             public int rawQuadlet1;
             public ulong TimeStamp;
            };

        [DllImport("QPVpSDK.dll", EntryPoint = "VpInitialize")]         public static extern VP_STATUS VpInitialize();
        [DllImport("QPVpSDK.dll", EntryPoint = "VPRegisterBusResetNotification")]         public static extern VP_STATUS VPRegisterBusResetNotification([In]uint uAdapterIndex, [In]fBusResetCallBack BusResetCallback);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPUnRegisterBusResetNotification")] public static extern VP_STATUS VPUnRegisterBusResetNotification([In] uint uAdapterIndex);
        [DllImport("QPVpSDK.dll", EntryPoint = "VpTerminate")]                 public static extern void VpTerminate();
        /// <summary>
        /// The GUID array is passed as a pointer with no length, so the caller must allocate it
        /// large enough for whatever the native side writes.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetDeviceGUID")]             public static extern VP_STATUS VPGetDeviceGUID([In] int uAdapterIndex, [In]int uDevIndex, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] GUID);

        /// <summary>
        /// The returned ANSI character pointer is converted by the marshaler into a managed string.
        /// </summary>
        [DllImport("QPVpSDK.dll", CharSet = CharSet.Ansi, EntryPoint = "VpGetStatus1394MessageString")] public static extern String VpGetStatus1394MessageString();
        /// <summary>
        /// IdArray is a raw unmanaged pointer that the caller allocates and later reads; the out
        /// parameter reports a size.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VpProfileSupportIDs")]          public static extern VP_STATUS VpProfileSupportIDs([In, Out] IntPtr IdArray, [MarshalAs(UnmanagedType.I4)] out int IdArraySize);
        [DllImport("QPVpSDK.dll", EntryPoint = "VpStartSerialService")]       public static extern VP_STATUS VpStartSerialService();
        [DllImport("QPVpSDK.dll", EntryPoint = "VpStopSerialService")]        public static extern VP_STATUS VpStopSerialService();
        [DllImport("QPVpSDK.dll", CharSet = CharSet.Ansi, EntryPoint = "VpGetSerialStatusMessageString")]  public static extern string VpGetSerialStatusMessageString();
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetAdapterCount")]           public static extern VP_STATUS VPGetAdapterCount([MarshalAs(UnmanagedType.I4)] out int uAdapters);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetPhyNodeIds")]             public static extern VP_STATUS VPGetPhyNodeIds([In]int uAdapterIndex, [MarshalAs(UnmanagedType.I8)] out UInt64 ulVpNodeIDs);

        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetDeviceLabel")]          public static extern VP_STATUS VPGetDeviceLabel([In] int AdapterIndex, [In] int DevIndex, [MarshalAs(UnmanagedType.I2)] out ushort  VPLabel);
        /// <summary>
        /// Both arrays are caller-allocated and passed as bare pointers, and listSize comes back
        /// through the out parameter; neither array's capacity is passed in.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetDeviceLabelList")]        public static extern VP_STATUS VPGetDeviceLabelList([In] int AdapterIndex, [MarshalAs(UnmanagedType.I4)] out int listSize, [In, Out, MarshalAs(UnmanagedType.LPArray)] UInt16[] VpLabelList, [In, Out, MarshalAs(UnmanagedType.LPArray)] Byte[] VpBlock);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetDeviceOrphanList")]       public static extern VP_STATUS VPGetDeviceOrphanList([In] int AdapterIndex, [MarshalAs(UnmanagedType.I4)] out int listSize, [In, Out, MarshalAs(UnmanagedType.LPArray)] Byte[] VpNodeId, [In, Out, MarshalAs(UnmanagedType.LPArray)] Byte[] BlkOffsetList);
        /// <summary>
        /// With no CharSet given, C# DllImport marshals idTag as an ANSI string.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VpInitializeDeviceProfile")]   public static extern void VpInitializeDeviceProfile([In] string idTag, [In] byte idType, [In] uint cfgId1, [In] uint cfgId2);
        /// <summary>
        /// The StringBuilder's capacity decides how much native memory the marshaler provides, so
        /// set it before the call.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VpProfileSupportID")]          public static extern VP_STATUS VpProfileSupportID([MarshalAs(UnmanagedType.I4)] out int size, [Out(), MarshalAs(UnmanagedType.LPStr)] StringBuilder pIdNameBuff);
        /// <summary>
        /// This returns a 4-byte BOOL converted to bool, not a VP_STATUS.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPUpdateDeviceCounts")]        public static extern bool VPUpdateDeviceCounts([MarshalAs(UnmanagedType.I4)] out int puCount);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPOrphanCount")]              public static extern VP_STATUS VPOrphanCount([In] int AdapterIndex, [MarshalAs(UnmanagedType.I4)] out int count);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPAssignDeviceLabel")]        public static extern VP_STATUS VPAssignDeviceLabel([In]int AdapterIndex, [In] int OrphanIndex, [MarshalAs(UnmanagedType.I4)] out int VpLabel);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPClearDeviceLabel")]          public static extern VP_STATUS VPClearDeviceLabel([In]int AdapterIndex, [In]ushort VpLabel);
        /// <summary>
        /// The three write calls differ only in how the target is named: a physical ID, a VP label,
        /// or a connection handle from an open call. Each fills a caller-supplied uint array with
        /// the response packet.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPWriteDeviceRegPhysical")]   public static extern VP_STATUS VPWriteDeviceRegPhysical([In]int uAdapterIndex, [In]ushort uPhysicalID, [In]ushort uTLabel, [In]byte BlockNum, [In]byte RegOff, [In]ushort uWriteData, [In, Out, MarshalAs(UnmanagedType.LPArray)] uint[] pResponsePacketBuffer);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPWriteDeviceRegVpLabel")]      public static extern VP_STATUS VPWriteDeviceRegVpLabel([In]int uAdapterIndex, [In]ushort uVpLabel, [In]ushort uTLabel, [In]byte BlockNum, [In]byte RegOff, [In]ushort uWriteData, [In, Out, MarshalAs(UnmanagedType.LPArray)] uint[] pResponsePacketBuffer);
        /// <summary>
        /// Unlike the other two write calls, the data argument here is a full uint rather than a
        /// ushort.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPWriteDeviceRegConnection")] public static extern VP_STATUS VPWriteDeviceRegConnection([In]uint hDevice, [In]byte BlkNum, [In]byte RegOff, [In]uint uWriteData, [In, Out, MarshalAs(UnmanagedType.LPArray)] uint[] pResponsePacketBuffer);

        /// <summary>
        /// These three read calls return the register value through a single out uint.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPReadDeviceRegPhysical")]     public static extern VP_STATUS VPReadDeviceRegPhysical([In] int uAdapterIndex, [In] ushort uPhysicalID, [In] ushort uTLabel, [In] byte BlockNum, [In] byte RegOff,  [MarshalAs(UnmanagedType.I4)] out uint pRegisterDataBuffer);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPReadDeviceRegVpLabel")]       public static extern VP_STATUS VPReadDeviceRegVpLabel([In] int uAdapterIndex, [In] ushort uVpLabel, [In] ushort uTLabel, [In] byte BlockNum, [In] byte RegOff, [MarshalAs(UnmanagedType.I4)] out uint pRegisterDataBuffer);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPReadDeviceRegConnection")]   public static extern VP_STATUS VPReadDeviceRegConnection([In] uint hDevice, [In] byte BlkNum, [In] byte RegOff, [Out] [MarshalAs(UnmanagedType.I4)] out uint pRegisterDataBuffer);

        /// <summary>
        /// The W variants fill a caller-supplied uint array instead of returning one out value.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPReadDeviceRegPhysicalW")]   public static extern VP_STATUS VPReadDeviceRegPhysicalW([In] int uAdapterIndex, [In] ushort uPhysicalID, [In] ushort uTLabel, [In] byte BlockNum, [In] byte RegOff, [In, Out, MarshalAs(UnmanagedType.LPArray)] UInt32[] pResponsePacketBuffer);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPReadDeviceRegVpLabelW")]     public static extern VP_STATUS VPReadDeviceRegVpLabelW([In] int uAdapterIndex, [In] ushort uVpLabel, [In] ushort uTLabel, [In] byte BlockNum, [In] byte RegOff, [In, Out, MarshalAs(UnmanagedType.LPArray)] UInt32[] pResponsePacketBuffer);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPReadDeviceRegConnectionW")] public static extern VP_STATUS VPReadDeviceRegConnectionW([In] uint hDevice, [In] byte BlkNum, [In] byte RegOff, [In, Out, MarshalAs(UnmanagedType.LPArray)] uint[] pResponsePacketBuffer);

        [DllImport("QPVpSDK.dll", EntryPoint = "VPSendRawPacket")]             public static extern VP_STATUS VPSendRawPacket([In]int uAdapterIndex, [In]bool bVpLabelType, [In]bool bAddCRC, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] VpPktBuffer);

        [DllImport("QPVpSDK.dll", EntryPoint = "VPDeviceCount")]              public static extern VP_STATUS VPDeviceCount([In]int AdapterIndex, [MarshalAs(UnmanagedType.I4)] out uint uDevCount);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPSetQueueSize")]             public static extern void VPSetQueueSize([In]ushort usPktQsize);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetDroppedPktCount")]       public static extern ushort VPGetDroppedPktCount();

        /// <summary>
        /// Registers the static wrapper, not extPktNotifyCallBack, with the native side. Each call
        /// replaces _extCallback, so packets from every connection opened here, earlier ones
        /// included, go to the delegate passed most recently. hDevice is the handle the register
        /// and close calls take.
        /// </summary>
        public static VP_STATUS OpenConnectionCallback([In] int uAdapterIndex, out int uDeviceNum, [In] fVpPktNotifyCallBack extPktNotifyCallBack, out uint hDevice )
        {
            // The wrapper delegate is kept in a static field because the native side holds only a
            // function pointer. Without a managed reference the garbage collector could reclaim
            // the delegate while the SDK still calls through that pointer. The wrapper is created
            // once and shared by every connection, so no registered pointer loses its delegate.
            if (_myCallback == null)
                _myCallback = new fVpPktNotifyCallBack(myPktNotifyCallBack);
            _extCallback = extPktNotifyCallBack;
            // The native side receives _myCallback, which stays referenced through its static
            // field for as long as the process runs.
            VP_STATUS retVal = VPOpenConnectionCallback(uAdapterIndex, out uDeviceNum, _myCallback, out hDevice);
            return retVal;
        }

        /// <summary>
        /// Created on the first OpenConnectionCallback call and never replaced, so every registered
        /// native pointer refers to this one delegate.
        /// </summary>
        private static fVpPktNotifyCallBack _myCallback = null;
        /// <summary>
        /// Overwritten on each OpenConnectionCallback call; this reference also keeps the caller's
        /// delegate alive.
        /// </summary>
        private static fVpPktNotifyCallBack _extCallback;

        /// <summary>
        /// Runs when the native side calls through the registered pointer and passes all twelve
        /// arguments unchanged to the current _extCallback.
        /// </summary>
        private static void myPktNotifyCallBack(int AdapterIndex, int connId, 
            int VPPacketType, ushort VPLabel, byte LRegOff, byte Block,ushort Data, byte CRC, 
            bool bValidCRC8, int rawQuadlet0, int rawQuadlet1, ulong TimeStamp)
        {
            _extCallback.Invoke(AdapterIndex, connId, VPPacketType, VPLabel, LRegOff, Block, Data, CRC, bValidCRC8, rawQuadlet0, rawQuadlet1, TimeStamp);
        }

        /// <summary>
        /// Calling this directly skips the static keep-alive, so the caller must keep its own
        /// reference to the delegate for as long as the connection can deliver packets.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPOpenConnectionCallback")]    public static extern VP_STATUS VPOpenConnectionCallback([In] int uAdapterIndex, out int connNum, [In] fVpPktNotifyCallBack pVpPktNotifyCallBack, out uint hDevice);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPOpenConnectionEvent")]       public static extern VP_STATUS VPOpenConnectionEvent([In] int uAdapterIndex, out int connNum, [In, Out] uint hHandle, out uint hDevice);
        /// <summary>
        /// Pass the hDevice returned by an open call.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPCloseConnection")]           public static extern VP_STATUS VPCloseConnection([In]uint hDevice);
        [DllImport("QPVpSDK.dll", EntryPoint = "VPCloseAllConnections")]       public static extern VP_STATUS VPCloseAllConnections();

        /// <summary>
        /// Fills the caller's struct in place through ref and returns a BOOL as bool.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "VPGetNextPacket")]             public static extern bool VPGetNextPacket([In,Out] ref VPIO_VERSAPHY_PACKET_INFO pVPpktInfo );

        /// <summary>
        /// The caller must size rdBuffer to at least length bytes, because only the pointer and the
        /// length are passed. offset is a full 64-bit address.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "RBRraw")]                      public static extern VP_STATUS RBRraw([In] int uAdapterIndex, [In] ushort uBusID, [In] ushort uPhysID, [In] UInt64 offset, [In] byte speedCode, [In] uint length, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] rdBuffer);
        /// <summary>
        /// The native side reads length bytes from wrtBuffer, so the array must hold at least that
        /// many.
        /// </summary>
        [DllImport("QPVpSDK.dll", EntryPoint = "WBRraw")]                      public static extern VP_STATUS WBRraw([In] int uAdapterIndex, [In] ushort uBusID, [In] ushort uPhysID, [In] UInt64 offset, [In] byte speedCode, [In] uint length, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] wrtBuffer);


        // Called when a bus reset occurs on an adapter; device calls should wait
        // until the SDK has rebuilt the device list.
        public delegate void fBusResetCallBack(uint AdapterIndex);

        /// <summary>
        /// The parameters mirror VPIO_VERSAPHY_PACKET_INFO field for field. There is no
        /// UnmanagedFunctionPointer attribute, so the delegate is marshaled with the platform
        /// default calling convention.
        /// </summary>
        public delegate void fVpPktNotifyCallBack(int AdapterIndex, int connId,
            int VPPacketType, ushort VPLabel, byte LRegOff, byte Block, ushort Data, byte CRC, 
            bool bValidCRC8, int rawQuadlet0, int rawQuadlet1, ulong TimeStamp);

    }

}
