/*
 * Holds one connection's test settings and the output-level calibration for two PHYs, as public
 * fields that are also exposed through plain property wrappers. Calibration lives in three two-row
 * tables (row 0 or 1 per PHY): voutLvl and rdacCal with six points each, and rdacVal, which maps
 * each position 0..255 to a level. The accessor methods skip the write or return a default (0, or
 * 255 for the slider maximum) when an array is null or a guarded index is too high. FindRdacValue
 * turns a requested level into a position: at 240 or below by linear interpolation between voutLvl
 * columns 3 and 4, above 240 by a nearest-match scan of rdacVal. Its results depend on those rows
 * having been filled through the setters first.
 */
using System;
namespace LantaVel
{
    [Serializable]
    public class ConfigData
    {
       #region Variables Definition

        /// <summary>
        /// 255 is both the highest valid rdacVal position and the default slider maximum; rdacVal
        /// has 256 columns, so positions 0 through 255 are all valid.
        /// </summary>
        private const Int32 MAX_RDAC_VAL = 255;
        private const Int32 MIN_RDAC_VAL = 6;
        /// <summary>
        /// Six calibration points per PHY row; FindRdacValue reads only columns 3 and 4.
        /// </summary>
        public Int32[,] voutLvl;
        public Int32[,] rdacCal;
        /// <summary>
        /// Index is a position and value is a level; FindRdacValue treats column 0 as the top of
        /// the searchable range and column 255 as the floor, so it expects levels to fall as the
        /// position rises.
        /// </summary>
        public Int32[,] rdacVal;
        public Int32[] outLvlSldrMax;

        public Int32 phy1NomLvl;
        public Int32 phy2NomLvl;
        public Int32 phy1NomDac;
        public Int32 phy2NomDac;

        public Int32 hourDuration;
        public Int32 minDuration;
        public Int32 secDuration;

        public CONN_SPEEDK connRxSpeedK;
        public CONN_SPEEDK m_MaxConnSpeed;
        public Int32 tonesBeforeSpd;
        public Int32 tonesSpeedNAck;
        public Int32 tonesSpeedAck;
        public Int32 triggerOffset;
        public Int32 triggerDelay;
        public Int32 negotiatedTxSpeed;
        public string BertResultsPath = null;
        public string SitResultsPath = null;
        public string resourceName = null;
        public bool isCal;
        public Int32 cardNum;
        public Int32 connNum;
        public Int32 maxOutLevel;
        public Int32 minOutLevel;
        public Int32 marginPercent;
        public Int32 cableLoss0;
        public Int32 cableLoss1;
        public Int32 cableLoss2;
        public Int32 amplitudeMode;

       #endregion Variables Definition

       #region Public Fuctions

        /// <summary>
        /// Allocates every calibration table sized for two PHYs, so the accessors' null checks pass
        /// for any object built here.
        /// </summary>
        public ConfigData(Int32 conn)
        {
            connNum = conn;
            voutLvl = new Int32[2, 6];
            rdacCal = new Int32[2, 6];
            outLvlSldrMax = new Int32[] { MAX_RDAC_VAL, MAX_RDAC_VAL };
            rdacVal = new Int32[2, 256];

            amplitudeMode = 0;
        }

        /// <summary>
        /// Only a null array is guarded; phyNum outside 0..1 or index outside 0..5 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void VoutLevel(Int32 phyNum, Int32 index, Int32 level)
        {
            if (voutLvl != null)
            {
                voutLvl[phyNum, index] = level;
            }
        }

        /// <summary>
        /// Returns 0 when the array is null, which callers cannot tell apart from a stored 0.
        /// </summary>
        public Int32 VoutLevel(Int32 phyNum, Int32 index)
        {
            Int32 retVal = 0;
            if (voutLvl != null)
            {
               retVal = voutLvl[phyNum, index];
            }
            return retVal;
        }

        public void RdacCalSet(Int32 phyNum, Int32 lvl, Int32 val)
        {
            if (rdacCal != null)
            {
               rdacCal[phyNum, lvl] = val;
            }
        }

        public Int32 RdacCalGet(Int32 phyNum, Int32 lvl)
        {
            Int32 retVal = 0;
            if (rdacCal != null)
            {
               retVal = rdacCal[phyNum, lvl];
            }
            return retVal;
        }

        /// <summary>
        /// Positions above 255 are dropped silently; negative positions or phyNum outside 0..1
        /// still throw.
        /// </summary>
        public void RdacVal(Int32 phyNum, Int32 pos, Int32 level)
        {
            if (!(rdacVal == null) && !(pos > MAX_RDAC_VAL))
            {
                rdacVal[phyNum, pos] = level;
            }
        }

        /// <summary>
        /// Reads above position 255 return 0 instead of throwing.
        /// </summary>
        public Int32 RdacVal(Int32 phyNum, Int32 pos)
        {
            Int32 val = 0;
            if (!(rdacVal == null) && !(pos > MAX_RDAC_VAL))
            {
                val = rdacVal[phyNum, pos];
            }
            return val;
        }

        /// <summary>
        /// Returns a position for the requested level. Lvl is passed by ref so the caller receives
        /// the level actually used: clamped in the interpolation path, or replaced by the table
        /// level at the chosen position in the scan path.
        /// </summary>
        public Int32 FindRdacValue(Int32 phyNum, ref Int32 Lvl)
        {
            Int32 variable4 = 0;
            Int32 variable3 = 0;
            Int32 ret = 0;
            // The interpolation reads the row of voutLvl for phyNum, as does the clamp below.
            if ((rdacVal != null) && (Lvl <= 240))
            {
                // Raises requests below the lowest table level (position 255) up to that level.
                if (Lvl < rdacVal[phyNum, MAX_RDAC_VAL])
                {
                    Lvl = rdacVal[phyNum, MAX_RDAC_VAL];
                }
                Int32 row = phyNum;
                Int32 column = 3;
                // The sum is halved in integer arithmetic before widening, so (201+140)/2 gives
                // 170, not 170.5.
                double average = (VoutLevel(row, column) + VoutLevel(row, column + 1)) / 2;
                Int32 j = (Lvl > average ? 0 : 1);
                Int32 column2 = j + column;
                // Levels above the midpoint are measured from anchor position 190 (column 3), and
                // the rest from 250 (column 4).
                Int32 calCol2 = (j == 0 ? 190 : 250);
                Int32 vout = VoutLevel(row, column2);
                double delta = vout - Lvl;
                // 60 equals 250 − 190, the gap between the two anchors, so lvlDelta is the level
                // change per position step.
                double lvlDelta = (double)(VoutLevel(row, column) - VoutLevel(row, column + 1)) / 60.0;
                // Equal calibration points would divide by zero, so the offset becomes 0 and the
                // anchor itself is returned.
                double rdacDelta = (lvlDelta != 0.0) ? delta / lvlDelta : 0.0;
                // Example: columns 3 and 4 hold 200 and 140, and Lvl is 180. The midpoint is 170,
                // so anchor 190 applies; delta is 20, lvlDelta is 1.0, and ret is 210. With Lvl
                // 150 instead, anchor 250 gives delta −10 and ret 240. The cast truncates toward
                // zero.
                ret = calCol2 + (Int32)rdacDelta;
                // Only the upper bound is capped; a large negative offset can give a result below
                // 0.
                return (ret <= MAX_RDAC_VAL ? ret : MAX_RDAC_VAL);
            }

            // If Lvl is above rdacVal[row,0], the scan is skipped and position 0 is returned.
            Int32 k = 0;
            if ((rdacVal != null) && (Lvl <= rdacVal[phyNum, 0]))
            {
                // The loop stops at 254 so that k+1 stays inside the row; with no break, k ends at
                // 255.
                while (k < MAX_RDAC_VAL)
                {
                    variable4 = rdacVal[phyNum, k];
                    // The current level is still above the target, so the next position decides
                    // whether the target lies between them.
                    if (variable4 > Lvl)
                    {
                        variable3 = k + 1;
                        if (variable3 <= MAX_RDAC_VAL)
                        {
                            if (rdacVal[phyNum, variable3] == Lvl)
                            {
                                k = variable3;
                                break;
                            }
                            // The target is bracketed between k and k+1; the closer one wins and
                            // ties keep k. Example: levels 246 and 241 with Lvl 244 give v1 3 and
                            // v2 2, so k stays on 246.
                            if (rdacVal[phyNum, variable3] < Lvl)
                            {
                                Int32 v1 = 0;
                                Int32 v2 = 0;
                                if (Lvl > rdacVal[phyNum, variable3])
                                {
                                    v1 = Lvl - rdacVal[phyNum, variable3];
                                }
                                else
                                {
                                    v1 = rdacVal[phyNum, variable3] - Lvl;
                                }
                                
                                if (Lvl > rdacVal[phyNum, k])
                                {
                                    v2 = Lvl - rdacVal[phyNum, k];
                                }
                                else
                                {
                                    v2 = rdacVal[phyNum, k] - Lvl;
                                }
                                if ((v1 < v2) && (variable3 <= MAX_RDAC_VAL))
                                {
                                    k = k + 1;
                                }
                                break;
                            }
                        }
                    }
                    else if (rdacVal[phyNum, k] == Lvl)
                    {
                        break;
                    }
                    else
                    {
                        // The current level is already below the target; the scan stops here only
                        // when the gap is 6 or less, otherwise it keeps moving.
                        variable3 = k + 1;
                        if (rdacVal[phyNum, variable3] == Lvl)
                        {
                            k = k + 1;
                            break;
                        }
                        if ((Lvl - variable4) <= 6)
                        {
                            Int32 v1 = 0;
                            Int32 v2 = 0;
                            if (Lvl > rdacVal[phyNum, variable3])
                            {
                                v1 = Lvl - rdacVal[phyNum, variable3];
                            }
                            else
                            {
                                v1 = rdacVal[phyNum, variable3] - Lvl;
                            }
                            
                            if (Lvl > rdacVal[phyNum, k])
                            {
                                v2 = Lvl - rdacVal[phyNum, k];
                            }
                            else
                            {
                                v2 = rdacVal[phyNum, k] - Lvl;
                            }
                            // Here rdacVal[k] is below Lvl, so v2 equals Lvl − variable4 and the
                            // middle test repeats v1 < v2.
                            if (((v1 < v2) && ((v1 < (Lvl - variable4))) && (variable3 <= MAX_RDAC_VAL)))
                            {
                                k = k + 1;
                            }
                            break;
                        }
                    }
                    k = k + 1;
                }
            }
            // Both paths of the scan end here, handing the chosen position's level back through
            // Lvl.
            Lvl = rdacVal[phyNum, k];
            return k;
        }

        public void OutLvlSldrMax(Int32 phyNum, Int32 level)
        {
            // PHY numbers 2 and above are ignored; negative ones throw.
            if (!(outLvlSldrMax == null) && !(phyNum >= 2))
            {
                outLvlSldrMax[phyNum] = level;
            }
        }

        public Int32 OutLvlSldrMax(Int32 phyNum)
        {
            // Returns the default 255 when the array is null or the PHY number is too high.
            Int32 retVal = MAX_RDAC_VAL;
            if (!(outLvlSldrMax == null) && !(phyNum >= 2))
            {
                retVal = outLvlSldrMax[phyNum];
            }
            return retVal;
        }

        #endregion Public Functions

        #region Public Properties
        /// <summary>
        /// These properties wrap public fields with no checks, so writing through either one
        /// changes the same value.
        /// </summary>
        public Int32 MaxOutputLevel
        {
            set { maxOutLevel = value; }
            get { return maxOutLevel; }
        }
        public Int32 MinOutputLevel
        {
            set { minOutLevel = value; }
            get { return minOutLevel; }
        }
        public Int32 MarginPercent
        {
            set { marginPercent = value; }
            get { return marginPercent; }
        }
        public Int32 CableLoss0
        {
            set { cableLoss0 = value; }
            get { return cableLoss0; }
        }
        public Int32 CableLoss1
        {
            set { cableLoss1 = value; }
            get { return cableLoss1; }
        }
        public Int32 CableLoss2
        {
            set { cableLoss2 = value; }
            get { return cableLoss2; }
        }
        /// <summary>
        /// The names cross over: TxResultPath stores into SitResultsPath, and RxResultPath stores
        /// into BertResultsPath.
        /// </summary>
        public string TxResultPath
        {
            set { SitResultsPath = value; }
            get { return SitResultsPath; }
        }
        public string RxResultPath
        {
            set { BertResultsPath = value; }
            get { return BertResultsPath; }
        }
        public Int32 CardNumber
        {
            set { cardNum = value; }
            get { return cardNum; }
        }
        public Int32 HrsToRun
        {
            set { hourDuration = value; }
            get { return hourDuration; }
        }
        public Int32 MinsToRun
        {
            set { minDuration = value; }
            get { return minDuration; }
        }
        public Int32 SecsToRun
        {
            set { secDuration = value; }
            get { return secDuration; }
        }
        public CONN_SPEEDK ConnRxSpeedPayloadK
        {
            set { connRxSpeedK = value; }
            get { return connRxSpeedK; }
        }
        public CONN_SPEEDK MaxSpeed
        {
            get { return m_MaxConnSpeed; }
            set { m_MaxConnSpeed = value; }
        }
        public Boolean IsCalibrated
        {
            set { isCal = value; }
            get { return isCal; }
        }
        public Int32 NomLevelPHY1
        {
            set { phy1NomLvl = value; }
            get { return phy1NomLvl; }
        }
        public Int32 NomLevelPHY2
        {
            set { phy2NomLvl = value; }
            get { return phy2NomLvl; }
        }
        public Int32 NomDACPHY1
        {
            set { phy1NomDac = value; }
            get { return phy1NomDac; }
        }
        public Int32 NomDACPHY2
        {
            set { phy2NomDac = value; }
            get { return phy2NomDac; }
        }
        public Int32 TonesBeforeSpeed
        {
            set { tonesBeforeSpd = value; }
            get { return tonesBeforeSpd; }
        }
        public Int32 TonesSpeedNoAck
        {
            set { tonesSpeedNAck = value; }
            get { return tonesSpeedNAck; }
        }
        public Int32 TonesSpeedAck
        {
            set { tonesSpeedAck = value; }
            get { return tonesSpeedAck; }
        }
        public Int32 TriggerOffset
        {
            set { triggerOffset = value; }
            get { return triggerOffset; }
        }
        public Int32 TriggerDelay
        {
            set { triggerDelay = value; }
            get { return triggerDelay; }
        }
        public Int32 NegotiatedTxSpeed
        {
            set { negotiatedTxSpeed = value; }
            get { return negotiatedTxSpeed; }
        }
        public String ResourceName
        {
            set { resourceName = value; }
            get { return resourceName; }
        }
        /// <summary>
        /// The constructor sets this to 0 before any caller can change it.
        /// </summary>
        public Int32 AmplitudeMode
        {
            set { amplitudeMode = value; }
            get { return amplitudeMode; }
        }
        #endregion
    }
}
