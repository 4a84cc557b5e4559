/*
 * Drives SQT cards through one QPSdk device connection. SQT_Connect opens it from the first label
 * that TestForSQT collected, and SQT_Disconnect closes it. Each card owns eight consecutive
 * register blocks, addressed through BlkRegOffset, where the methods read or write PHY link flags,
 * RDAC and EEMEM values, error, reset, Tx and Rx counters and tone codes. While _hDeviceConn is
 * zero every other public call does nothing and returns false, -1 or 0. Each call leaves its
 * outcome in the shared _VpStatus. RDAC and EEMEM writes are followed by timed read-backs that
 * retry on a mismatch.
 */
using System;
using System.Security;
using System.Resources;
using System.Threading;
using QPVpLib;

namespace VPSILib 
{
    public partial class VpLIB
    {
        #region CONSTANTS

        /// <summary>
        /// Configuration ID and version that TestForSQT passes, with VPSQT_PROFILE_ID, to
        /// VpInitializeDeviceProfile before counting SQT devices.
        /// </summary>
        const uint VPSQT_CONFIG_ID = 41005;
        const uint VPSQT_CONFIG_VER = 0x00010000;
        const string VPSQT_PROFILE_ID = "SQT";

        const int VPSQT_GUID_0 = 0x0000B6AD;
        const int VPSQT_GUID_1 = 0x0000AEAC;
        const int VPSQT_GUID_2 = 0x00007C7E;
        const int VPSQT_GUID_3 = 0x0000D33E;

        #endregion

        // SQT_OptionCards
        public int SQT_OptionCards()
        {
            // Block 1, offset 4 is an absolute address, not relative to any card, so the count
            // covers the whole device; with no connection the method returns 0 and does not touch
            // _VpStatus.
            int optsPresent = 0;

            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                byte blkInc = 1;
                byte offset = 4;

                // read number of option cards
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            blkInc,
                                                            offset,
                                                            out result);
                // The count sits above the low byte, so a successful read is shifted down by 8: a
                // raw 0x0300 gives 3 option cards.
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    result >>= 8;

                optsPresent = (int)result;
            }
            return optsPresent;
        }

        // SQT_Connect
        public bool SQT_Connect()
        {
            // If pending or active connection, just return valid;                  
            _VpStatus = (_hDeviceConn != 0) ? QPSdk.VP_STATUS.STATUS_SUCCESS : QPSdk.VP_STATUS.STATUS_NOT_FOUND;
            // Only entry 0 of _SQTLblLst is used, so TestForSQT must have filled the list first;
            // if it never did, the index throws NullReferenceException. The label is loaded into
            // _ConnIndex before the open call, which returns the connection handle in
            // _hDeviceConn.
            if (_hDeviceConn == 0)
            {
                _ConnIndex = 0;
                _VpLabel = _SQTLblLst[_ConnIndex];
                _ConnIndex = _VpLabel;

                // Open SQT connection
                _VpStatus = QPSdk.VPOpenConnectionCallback(_AdapterIndex,
                                                           out _ConnIndex,
                                                           null,
                                                           out _hDeviceConn);
            }
            // Success needs both a success status and a non-zero handle; an already open
            // connection returns true without being reopened.
            return ((_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS) && (_hDeviceConn != 0));
        }

        // PortConnected
        public bool SQT_Connected(int cardNum, int portNum)
        {
            bool bConnected = false;

            // _VpStatus is not preset here, so without a connection it keeps the previous call's
            // status and the method returns false.
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                // Port 1 reads offset 0 of the card's second block, port 0 reads offset 8 of its
                // first block, and any other port number reads offset 8 of the second block: card
                // 1, port 2 reads block 9, offset 8.
                byte offset = portNum == 1 ? (byte)CARD_CONN_ERR_REG.CONN_ERR_OFFSET_0 : (byte)CARD_CONN_ERR_REG.CONN_ERR_OFFSET_8;
                UInt16 flags = 0;

                // Get BLOCKS 0/1 PHY_CONNECT_FLAGS_REG @ BaseBlock + 0x08
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum,
                                                                         (byte)(portNum == 0 ? 0 : 1)),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                {
                    flags = (UInt16)(result & 0xFFFF);
                    // Only the low 16 bits are kept and tested against PHY_CONNECTED (0x0400); a
                    // failed read returns false.
                    bConnected = ((flags & PHY_CONNECTED) != 0);
                }
            }
            return bConnected;
        }

        // PortDisconnect
        public bool SQT_Disconnect()
        {
            // If active connection                   
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                // Close SQT connection
                _VpStatus = QPSdk.VPCloseConnection(_hDeviceConn);

                // When successful clear connection handle
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    _hDeviceConn = 0;
            }
            // The handle is cleared only after a successful close, so after a failed close the
            // connection still counts as open and later calls keep using it; with no connection
            // the status stays unsuccessful and the result is false.
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // Read Register
        public int SQT_RdRegister(int cardNum, int regOffset)
        {
            // Assume invalid register operation
            _VpStatus = QPSdk.VP_STATUS.STATUS_INVALID_PARAMETER;

            // default register access error
            int regData = -1;

            UInt32 result = 0;
            // Computed inline rather than through BlkRegOffset, with the same result: CARD_BLK_INC
            // * cardNum + PORT_BLK_INC, so card 2 uses block 8*2+3 = 19. Only the low byte of
            // regOffset becomes the offset.
            byte blkInc = (byte)(CARD_BLK_INC * cardNum + PORT_BLK_INC);
            byte offset = (byte)regOffset;

            // if device handle active execute read
            if (_hDeviceConn != 0)
            {
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            blkInc,
                                                            offset,
                                                            out result);
                // -1 is the failure value; with no connection _VpStatus stays
                // STATUS_INVALID_PARAMETER.
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    regData = (int)result;
            }
            return regData;
        }

        // Write Register
        public bool SQT_WrtRegister(int cardNum, int regOffset, int regData)
        {
            // Assume invalid register operation
            _VpStatus = QPSdk.VP_STATUS.STATUS_INVALID_PARAMETER;

            // if device handle active execute write
            if (_hDeviceConn != 0)
            {
                // Same block formula as SQT_RdRegister; regData is passed bit for bit as unsigned,
                // so -1 writes 0xFFFFFFFF.
                byte blkInc = (byte)(CARD_BLK_INC * cardNum + PORT_BLK_INC);
                byte offset = (byte)regOffset;

                // _wrtRspBuffer is a static buffer shared by every write in VpLIB and in
                // SSIBInterface.
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             blkInc,
                                                             offset,
                                                             (uint)regData, _wrtRspBuffer);
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // SQT_RxOk
        public bool SQT_RxOk(int cardNum, int portNum)
        {
            bool bRxOk = false;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                // Port selection is the same as in SQT_Connected, so both read one flags register
                // and differ only in the bit they test.
                byte offset = portNum == 1 ? (byte)CARD_CONN_ERR_REG.CONN_ERR_OFFSET_0 : (byte)CARD_CONN_ERR_REG.CONN_ERR_OFFSET_8;
                UInt16 flags = 0;

                // Get BLOCKS 0/1 PHY_CONNECT_FLAGS_REG @ BaseBlock + 0x08
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum,
                                                                         (byte)(portNum == 0 ? 0 : 1)),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                {
                    flags = (UInt16)(result & 0xFFFF);
                    // PHY_RXOK is 0x0200, tested in the low 16 bits only.
                    bRxOk = ((flags & PHY_RXOK) != 0);
                }
            }
            return bRxOk;
        }

        // SQT_WrtEEMem
        public bool SQT_WrtEEMem(int cardNum, int memAddr, int rdacWrtVal)
        {
            bool bWritten = false;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                // The command word packs WRT_EMEM (0x3000), the low four bits of memAddr in bits
                // 11..8 and the value in the low bits: memAddr 5 and value 0x7F give 0x3000 |
                // 0x0500 | 0x7F = 0x357F. rdacWrtVal is ORed in unmasked, so only values 0..255
                // leave the address field untouched.
                UInt32 data32 = (UInt32)((int)CARD_RDAC.WRT_EMEM | ((memAddr & 0x0F) << 8));
                data32 |= (UInt32)rdacWrtVal;

                // The write goes to the card's RDAC_POT_INC block (card*8+6) at offset 0, while
                // SQT_RdEEMem reads it back from the EEMEM_BLK_INC block (card*8+4).
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum, RDAC_POT_INC),
                                                             (byte)CARD_CTRL_REG.WRT_EEMEM_REG,
                                                             data32,
                                                             _wrtRspBuffer);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                {
                    // read back and verify, retry if it does not match
                    Thread.Sleep(REG_WRT_TO_RD_DLY);
                    int memVal = SQT_RdEEMem(cardNum, memAddr);
                    // A first read that fails (-1) ends the method with false and no retries.
                    // Otherwise a mismatch gets up to RTRY2 = 2 further reads, each after another
                    // REG_WRT_TO_RD_DLY (100 ms), so at most three reads and about 300 ms of
                    // sleep.
                    if (memVal >= 0)
                    {
                        bWritten = (rdacWrtVal == memVal);
                        int retries = bWritten ? 0 : (int)CARD_RETRY.RTRY2;
                        while (retries > 0)
                        {
                            Thread.Sleep(REG_WRT_TO_RD_DLY);
                            memVal = SQT_RdEEMem(cardNum, memAddr);
                            bWritten = (rdacWrtVal == memVal);
                            if (bWritten)
                                break;
                            retries--;
                        }
                    }
                }
            }
            return bWritten;
        }

        // SQT_RdEEMem
        public int SQT_RdEEMem(int cardNum, int memAddr)
        {
            int memVal = 0;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                bool upper = (memAddr % 2 == 0);

                // two memory bytes per register
                if (memAddr < 0 || memAddr > 15)
                    return -1;
                // Clearing bit 0 maps an address pair onto one register offset: memAddr 4 and 5
                // both read offset 4, and 4 returns result >> 8 while 5 returns result & 0xFF.
                byte offset = (byte)(memAddr & 0x0E);

                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, EEMEM_BLK_INC),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    memVal = (int)(upper ? (result >> 8) : (0xFF & result));
            }
            // memVal starts at 0, but every non-success status, including no connection, is turned
            // into -1 here.
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS) ? memVal : -1;
        }

        // SQT_WrtRDAC
        public bool SQT_WrtRDAC(int cardNum, int rdacNum, int rdacWrtVal)
        {
            bool bWritten = false;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                // RDAC 1 selects 0xB000 | 0x0000 and any other rdacNum selects 0xB000 | 0x0100;
                // the value is masked to 8 bits, so rdacNum 2 with 0x1234 sends 0xB134.
                UInt32 data32 = (UInt32)(rdacNum == 1 ? (int)CARD_RDAC.WRT_RDAC | (int)CARD_RDAC_REG.RDAC_1
                                                      : (int)CARD_RDAC.WRT_RDAC | (int)CARD_RDAC_REG.RDAC_2);
                data32 |= (UInt32)(rdacWrtVal & 0xFF);

                // Writes go to offset 0 of the RDAC_POT_INC block (card*8+6); SQT_RdRDAC reads
                // from the RDAC_REG_INC block (card*8+5).
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum, RDAC_POT_INC),
                                                             (byte)CARD_CTRL_REG.WRT_POT_REG,
                                                             data32,
                                                             _wrtRspBuffer);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                {
                    // read back and verify, retry if it does not match
                    Thread.Sleep(REG_WRT_TO_RD_DLY);
                    int rdacVal = SQT_RdRDAC(cardNum, rdacNum);
                    // The comparison uses the masked value, so a caller passing 0x1234 succeeds
                    // when 0x34 reads back. A failed read gives -1 and counts as a mismatch, so
                    // unlike SQT_WrtEEMem it still gets the RTRY2 = 2 retries, 100 ms apart.
                    bWritten = (rdacVal == (rdacWrtVal & 0xFF));
                    int retries = bWritten ? 0 : (int)CARD_RETRY.RTRY2;
                    while (retries > 0)
                    {
                        Thread.Sleep(REG_WRT_TO_RD_DLY);
                        rdacVal = SQT_RdRDAC(cardNum, rdacNum);
                        bWritten = (rdacVal == (rdacWrtVal & 0xFF));
                        if (bWritten)
                            break;
                        retries--;
                    }
                }
            }
            return bWritten;
        }

        // SQT_RdRDAC
        public int SQT_RdRDAC(int cardNum, int rdacNum)
        {
            int rdacVal = -1;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;

                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, RDAC_REG_INC),
                                                            (byte)CARD_CTRL_REG.RD_DAC_REG,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    rdacVal = (int)(rdacNum == 1 ? (result & 0xFF00) >> 8 : result & 0xFF);
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS) ? rdacVal : -1;
        }

        /// <summary>
        /// Reads one byte of a PHY port register. regNum must be 8..15, each even/odd pair shares
        /// one 16-bit register and the even number is the upper byte. Port 0 uses the card's first
        /// block and any other port its second block; ports 0 and 2 read offsets 8..14, the others
        /// offsets 0..6. For example port 1, register 11 reads block card*8+1, offset 2, lower
        /// byte.
        /// </summary>
        public int SQT_RdPHYPortRegister(int cardNum, int portNum, int regNum)
        {
            int portRegVal = -1;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                byte blkInc = 0;
                byte offset = 0;

                blkInc = (byte)(portNum == 0 ? 0 : 1);
                bool upper = (regNum % 2 > 0 ? false : true);
                bool bHighRegs = (portNum == 0 || portNum == 2);

                switch (regNum)
                {
                    case 8:
                    case 9:
                        offset = (byte)(bHighRegs ? 8 : 0);
                        break;
                    case 10:
                    case 11:
                        offset = (byte)(bHighRegs ? 10 : 2);
                        break;
                    case 12:
                    case 13:
                        offset = (byte)(bHighRegs ? 12 : 4);
                        break;
                    case 14:
                    case 15:
                        offset = (byte)(bHighRegs ? 14 : 6);
                        break;
                    default:
                        // A register number outside 8..15 returns -1 before any read, with
                        // _VpStatus left unsuccessful.
                        return -1;
                }

                // Read PHY port register
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, blkInc),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    portRegVal = (int)(upper ? (result >> 8) : (0xFF & result));

            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS) ? portRegVal : -1;
        }


        // PhyWrt
        public bool SQT_WrtPHYPortRegister(int cardNum, int portNum, int regNum, int regVal)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 data32 = 0;

                // The word has bit 15 set, the port (0..3) in bits 13..12, regNum (0..15) in bits
                // 11..8 and the value in bits 7..0: port 2, register 9, value 0x40 gives 0xA940.
                data32 = 0x01;                  // address phy
                data32 <<= 3;
                data32 |= (UInt32)(portNum & 0x03);
                data32 <<= 4;
                data32 |= (UInt32)(regNum & 0x0F);
                data32 <<= 8;
                data32 |= (UInt32)(regVal & 0xFF);

                // Write PHY port register
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum, PORT_BLK_INC),
                                                             (byte)0, data32,
                                                             _wrtRspBuffer);

            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // ErrCountCEnable
        public bool SQT_EnableErrCounter(int cardNum, bool bEnable)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 data32 = 0;

                // Writes 2 or 0 to EN_CNT_REG in the card's CNT_REG_INC block. SQT_EnableTxCounter
                // writes 3 or 0 to the same register, so each call replaces the other's setting
                // and disabling either one writes 0.
                data32 = (UInt32)(bEnable ? 2 : 0);
                // Enable error counter
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                             (byte)CARD_CTRL_REG.EN_CNT_REG, data32,
                                                             _wrtRspBuffer);
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // ErrCountCRead
        public int SQT_RdPortError(int cardNum, int portNum)
        {
            int errValue = -1;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                // Port 0 reads offset 0x0A, port 1 offset 0x0C and every other port offset 0x0E of
                // the card's ERR_CNT_INC block (card*8+2).
                byte offset = portNum == 0 ? (byte)CARD_PORT_ERR_REG.ERR_OFFSET_A :
                              portNum == 1 ? (byte)CARD_PORT_ERR_REG.ERR_OFFSET_C :
                              (byte)CARD_PORT_ERR_REG.ERR_OFFSET_E;

                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, ERR_CNT_INC),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    errValue = (int)(0x0FFF & result);
            }
            return errValue;
        }

        // RstCountRead
        public int SQT_RdResetCount(int cardNum)
        {
            int resetCnt = -1;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;

                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, RST_CNT_INC),
                                                            (byte)CARD_CTRL_REG.RST_CNT_REG,
                                                            out result);
                // Reads offset 8 of block card*8+2 and keeps the low 12 bits; RX_CNT_BASE also
                // uses offset 8, but in block card*8+3.
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    resetCnt = (int)(0x0FFF & result);

            }
            return resetCnt;
        }

        // RstiCountCRead
        public int SQT_RdiResetCountReg(int cardNum)
        {
            int errCount = -1;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                // Offset 10 of the card's CNT_REG_INC block (card*8+3), low 16 bits; -1 on failure
                // or with no connection.
                byte blkInc = CNT_REG_INC;
                byte offset = (byte)CARD_CTRL_REG.IRST_CNT_BASE;

                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, blkInc),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    errCount = (int)(0xFFFF & result);
            }
            return errCount;
        }

        // ErrCountCRead
        public int SQT_RdErrCountReg(int cardNum)
        {
            int errCount = -1;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;
                byte blkInc = CNT_REG_INC;
                // Offset 6 of block card*8+3, low 16 bits; this read takes no port number, unlike
                // SQT_RdPortError.
                byte offset = (byte)CARD_CTRL_REG.ERR_CNT_REG;

                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, blkInc),
                                                            offset,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    errCount = (int)(0xFFFF & result);
            }
            return errCount;
        }

        // PortEnable
        public bool SQT_EnablePort(int cardNum, int portNum)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 data32 = 0;

                // Same word layout as SQT_WrtPHYPortRegister with register 8 and value 0, so port
                // 1 gives 0x9800; SQT_DisablePort differs only in the low bit.
                data32 = 0x01;                  // address phy
                data32 <<= 3;
                data32 |= (UInt32)(portNum & 0x03);
                data32 <<= 4;
                data32 |= 0x08;                 // PHY.SET[2]
                data32 <<= 8;

                // Enable port
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum,
                                                             PORT_BLK_INC),
                                                             0,
                                                             data32,
                                                             _wrtRspBuffer);

            }
            return _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS;
        }


        // PortDisable
        public bool SQT_DisablePort(int cardNum, int portNum)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 data32 = 0;

                // Port 2 gives 0xA801: bit 15, port 2 in bits 13..12, register 8 and value 1.
                data32 = 0x01;                  // address phy
                data32 <<= 3;
                data32 |= (UInt32)(portNum & 0x03);
                data32 <<= 4;
                data32 |= 0x08;                 // PHY.SET[2]
                data32 <<= 8;
                data32 |= 0x01;                 // PortDisable

                // Disable port
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum,
                                                                          PORT_BLK_INC),
                                                             0,
                                                             data32,

                                                              _wrtRspBuffer);

            }
            return _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS;
        }

        // TxCounterEnable
        public bool SQT_EnableTxCounter(int cardNum, bool bEnable)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 data32 = 0;

                // 3 enables the counter; 0 clears the same EN_CNT_REG that SQT_EnableErrCounter
                // sets to 2.
                data32 = (UInt32)(bEnable ? 3 : 0);
                // Enable Tx counter
                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                             BlkRegOffset((byte)cardNum,
                                                                    CNT_REG_INC),
                                                             (byte)CARD_CTRL_REG.EN_CNT_REG,
                                                             data32,
                                                             _wrtRspBuffer);

            }
            return _VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS;
        }

        // TxCountRead
        public int SQT_RdTxCountReg(int cardNum)
        {
            // Failure or no connection returns 0 rather than -1, so callers check Status to tell a
            // failed read from a zero count.
            int txCount = 0;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;

                // Offset 4 of block card*8+3, low 16 bits.
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                            (byte)CARD_CTRL_REG.TX_CNT_REG,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    txCount = (int)(0xFFFF & result);
            }
            return txCount;
        }

        // RxCountRead
        public int SQT_RdRxCountReg(int cardNum)
        {
            int rxCount = 0;

            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32 result = 0;

                // Offset 8 of block card*8+3, low 16 bits; like SQT_RdTxCountReg it returns 0 on
                // failure.
                _VpStatus = QPSdk.VPReadDeviceRegConnection(_hDeviceConn,
                                                            BlkRegOffset((byte)cardNum, CNT_REG_INC),
                                                            (byte)CARD_CTRL_REG.RX_CNT_BASE,
                                                            out result);
                if (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS)
                    rxCount = (int)(0xFFFF & result);

            }
            return rxCount;
        }

        // ClrToneCodes
        public bool SQT_ClrToneCodes()
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                // Tone registers start at absolute block TONE_BLK_OFFSET (0x40), not at a card
                // block. Offsets step 0, 2, ..., 14 within a block and then the next block begins,
                // so the 32 registers span blocks 0x40..0x43, eight per block.
                byte offset = 0;
                byte blkInc = 0;

                // SQT can hold a maximum of 32 TONE_CODES.   loop to clear all and fail test if we fail to properly clear Tone Codes
                for (int t = 0; t < MAX_TONE_REGS; t++)
                {
                    _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                                 (byte)(TONE_BLK_OFFSET + blkInc),
                                                                 offset,
                                                                 0x00,
                                                                 _wrtRspBuffer);
                    // The first failed write stops the loop and its status becomes the result;
                    // registers after it keep their old codes.
                    if (_VpStatus != QPSdk.VP_STATUS.STATUS_SUCCESS)
                        break;

                    offset += 2;
                    if (offset > 0x0E)
                    {
                        offset = 0;
                        blkInc++;
                    }
                }
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // SetToneCodes
        public bool SQT_SetToneCodes(int bSpd, int spdNAck, int spdAck, int spd, int trgOff, int trgDelay)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                UInt32[] tones = new UInt32[MAX_TONE_REGS];
                UInt32 spdToneCode = 0;

                // The three counts together may not exceed MAX_TONE_REGS (32); a larger total
                // returns false before anything is written.
                int totalTones = bSpd + spdNAck + spdAck;
                if (totalTones > MAX_TONE_REGS)
                    return false;

                // spd 0..5 selects S100..S3200, and any other value falls back to the S400 code.
                switch (spd)
                {
                    case 0: spdToneCode = (int)TONE_SPD_CODE.TONE_S100; break;
                    case 1: spdToneCode = (int)TONE_SPD_CODE.TONE_S200; break;
                    case 2: spdToneCode = (int)TONE_SPD_CODE.TONE_S400; break;
                    case 3: spdToneCode = (int)TONE_SPD_CODE.TONE_S800; break;
                    case 4: spdToneCode = (int)TONE_SPD_CODE.TONE_S1600; break;
                    case 5: spdToneCode = (int)TONE_SPD_CODE.TONE_S3200; break;
                    default: spdToneCode = (int)TONE_SPD_CODE.TONE_S400; break;
                }

                // clear tone codes
                if (SQT_ClrToneCodes())
                {
                    int i;
                    UInt32 toneCode;
                    byte offset = 0;
                    byte blkInc = 0;

                    // SET ACK   TONE CODES			
                    toneCode = (int)TONE_CODE.TONE_ACK | spdToneCode | (int)TONE_CODE.TONE_START;
                    for (i = 0; i < spdAck; i++)
                        tones[i] = toneCode;

                    // SET NACK  TONE CODES
                    int s = i;
                    int e = spdNAck + s;
                    for (i = s; i < e; i++)
                        tones[i] = spdToneCode | (int)TONE_CODE.TONE_START;      // Normal speed tones + Start code

                    // SET SPEED TONE CODES
                    s = i;
                    e = bSpd + s;
                    for (i = s; i < e; i++)
                        tones[i] = (int)TONE_CODE.TONE_START;            // Start code	

                    // TRIGGERED
                    tones[trgOff] |= (UInt32)trgDelay;

                    // Writes follow the same block/offset sequence as SQT_ClrToneCodes, so the
                    // four codes in the example land in block 0x40 at offsets 0, 2, 4 and 6; the
                    // first failed write stops the loop.
                    for (i = 0; i < totalTones; i++)
                    {
                        _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                                 (byte)(TONE_BLK_OFFSET + blkInc),
                                                                 offset,
                                                                 tones[i],
                                                                 _wrtRspBuffer);
                        if (_VpStatus != QPSdk.VP_STATUS.STATUS_SUCCESS)
                            break;

                        offset += 2;
                        if (offset > 0x0E)
                        {
                            offset = 0;
                            blkInc++;
                        }
                    }
                }
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        // StartToning
        public bool SQT_StartToning(bool bEnable)
        {
            _VpStatus = QPSdk.VP_STATUS.STATUS_UNSUCCESSFUL;
            if (_hDeviceConn != 0)
            {
                // START_TONE (1) or STOP_TONE (0) goes to offset 0 of absolute block
                // START_TONE_BLK (2), independent of any card number.
                UInt32 data32 = (UInt32)(bEnable ? (int)ENABLE_TONE.START_TONE : (int)ENABLE_TONE.STOP_TONE);

                _VpStatus = QPSdk.VPWriteDeviceRegConnection(_hDeviceConn,
                                                      START_TONE_BLK,  // Card control block
                                                       (byte)CARD_CTRL_REG.START_TONE_REG, // start tone reg
                                                       data32,
                                                       _wrtRspBuffer);
            }
            return (_VpStatus == QPSdk.VP_STATUS.STATUS_SUCCESS);
        }

        //
        // SQTLIB PRIVATE SETUP/CLEANUP METHODS
        //
        private byte BlkRegOffset(byte cardNum, byte blkInc)
        {
            // Each card owns eight blocks starting at card * CARD_BLK_INC, and blkInc picks one of
            // them: card 3 with blkInc 6 gives 24 + 6 = 30. The result is cast to byte, so sums
            // above 255 wrap.
            return (byte)(((int)CARD_BLK_INC * cardNum) + blkInc);
        }

    }
}
