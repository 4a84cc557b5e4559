using System;


namespace LantaVel
{
	[Serializable]
	public class ConfigData
	{
		/// <summary>
		/// This is the highest index into the 256-entry rdacVal rows. It is also the default slider
		/// maximum.
		/// </summary>
		private const int MAX_RDAC_VAL = 255;
	    private const int MIN_RDAC_VAL = 6;

		public string BertResultsPath = null;
		public string SitResultsPath  = null;
		public string resourceName  = null;

		public int[,] voutLvl;
		public int[,] rdacCal;
		public int[,] rdacVal;

		public int [] outLvlSldrMax;
		public int    phy1NomLvl;
		public int    phy2NomLvl;
		public int    phy1NomDac;
		public int    phy2NomDac;
		public int    hourDuration;
		public int    minDuration;
		public int    secDuration;
		public CONN_SPEEDK connRxSpeedK;
		public CONN_SPEEDK m_MaxConnSpeed;
		public int    tonesBeforeSpd;
		public int    tonesSpeedNAck;
		public int    tonesSpeedAck;
		public int    triggerOffset;
		public int    triggerDelay; 
		public int    negotiatedTxSpeed;

		public bool   isCal;
		public int    cardNum;
		public int    connNum;
		public int    maxOutLevel;
		public int    minOutLevel;
		public int    marginPercent;
		public int    cableLoss0;
		public int    cableLoss1;
		public int    cableLoss2;
		public int    amplitudeMode; // 0: 4D2Q; 1: 5D4Q

		/// <summary>
		/// The calibration tables are allocated here for two PHYs. voutLvl and rdacCal each hold 6
		/// points per PHY. rdacVal holds one level per setting from 0 to 255.
		/// </summary>
		public ConfigData (int conn)
		{
			connNum = conn;
			voutLvl = new int[2,6];
			rdacCal = new int[2,6];
			outLvlSldrMax = new int[] {MAX_RDAC_VAL, MAX_RDAC_VAL};
			rdacVal = new int[2,256];
			amplitudeMode = 0;
		}

	#region Physical Output Level / RDAC Val Related
		public void VoutLevel (int phyNum, int index, int level)
		{
			if (voutLvl != null)
			{
				voutLvl [phyNum,index] = level;
			}
		}

		public int VoutLevel (int phyNum, int index)
		{
			int val = 0;

			if (voutLvl != null)
			{
				val = voutLvl [phyNum,index];
			}

			return(val);
		}

		public void RdacCalSet (int phyNum, int lvl, int val)
		{
			if (rdacCal != null)
			{
				rdacCal [phyNum,lvl] = val;
			}
		}

		public int RdacCalGet (int phyNum, int lvl)
		{
			int val = 0;

			if (rdacCal != null)
			{
				val = rdacCal [phyNum,lvl];
			}

			return (val);
		}

		public void RdacVal (int phyNum, int pos, int level)
		{
			// Only the upper bound of pos is checked. A negative pos, or a phyNum outside 0..1,
			// still throws.
			if (rdacVal != null && pos <= MAX_RDAC_VAL)
			{
				rdacVal [phyNum,pos] = level;
			}
		}

		/// <summary>
		/// Returns 0 when the table is null or pos is above 255.
		/// </summary>
		public int RdacVal (int phyNum, int pos)
		{
			int val = 0;

			if (rdacVal != null && pos <= MAX_RDAC_VAL)
			{
				val = rdacVal [phyNum,pos];
			}

			return (val);
		}

		/// <summary>
		/// Maps the requested level Lvl to a hardware setting index and returns that index. Lvl is
		/// passed by ref and is replaced with the level stored at the chosen index. Levels of 240
		/// or less are estimated from calibration points instead of being searched for.
		/// </summary>
		public int FindRdacValue (int phyNum, ref int Lvl)
		{
			int upper, calc, val;
			int x;
			
			val = 0;
			upper = 0;
			calc = 0;
			x = 0;

			// If Lvl is > 24.0 dBm then don't worry about trying to be smart here
			// and just go after the max Rdac Value. This was done because with the
			// new Rdac Bit Twiddling (Aug 2004) values were no longer monotonic and
			// were causing more problems trying to handle setting things properly
			// above 24.0. If you ask the system for 24.0 dBm above .. just give 
			// it the Max Rdac Value :)
            // TETBED 1.0 devices still require this workaround as the 1.0 firmware
            // doesn't contain any bit twiddling magic.

			if ( rdacVal != null && Lvl <= 240 ) 
			{
				// Levels below the entry at index 255 are raised to that entry before the estimate
				// is made.
				if ( Lvl < rdacVal[ phyNum, MAX_RDAC_VAL ] )
					Lvl = rdacVal[ phyNum, MAX_RDAC_VAL ];

				// Use some sorta slope stuph to come up with a decent
				// rdac value given certain output level
					
				int xx = phyNum;
				int m = 3;
				// The estimate uses the row of voutLvl for phyNum. s is the midpoint of
				// calibration points 3 and 4.
				double s = (VoutLevel(xx,m) + VoutLevel(xx,m+1))/2;

				// Levels above the midpoint anchor on point 3 with base 190. Other levels anchor
				// on point 4 with base 250. The 60-step spacing in slope assumes that is the
				// distance between those points.
				int v = ( Lvl > s) ? 0 : 1;
				int i = v + m;
				int D = (v == 0) ? 190 : 250;

				double rise = (double)VoutLevel(xx,i);
				double run = rise - Lvl;

				double slope = ( (double)VoutLevel(xx,m) - (double)VoutLevel(xx,m+1) ) / 60.0;

				double steps = (slope != 0.0) ? run / slope : 0.0;

				// Worked example: with points 3 and 4 at 200 and 170, slope is 0.5. For Lvl 190, s
				// is 185, so point 3 and base 190 are used. run is 10, giving 190 + 20 = 210. Only
				// the upper bound is clamped, so a negative run can drive the result below 190.
				val = D + (int) steps;
				return (val <= MAX_RDAC_VAL) ? val : MAX_RDAC_VAL;
			}
			else if ( rdacVal != null && Lvl <= rdacVal[phyNum,0] )
			{
				// The linear search assumes rdacVal falls as the index rises, starting from a
				// highest level at index 0. It stops at the first index whose level matches Lvl or
				// is judged close enough.
				for ( x=0; x< MAX_RDAC_VAL; x++ )
				{
					calc = rdacVal[ phyNum, x ];

					if ( calc > Lvl )
					{
						upper = x+1;
						if ( upper <= MAX_RDAC_VAL )
						{
							if ( rdacVal[ phyNum, upper ] == Lvl )
							{
								x = upper;
								break;
							}
							else if ( rdacVal[ phyNum, upper ] < Lvl )
							{
								// Here Lvl lies between entries x and x+1. The index closer to Lvl
								// is kept, and a tie stays on x.
								int diff =  Math.Abs(Lvl - rdacVal[ phyNum, upper ]);
								int diff_x = Math.Abs(Lvl - rdacVal[ phyNum, x ]);
								if ( diff < diff_x )
								{
									if (upper <= MAX_RDAC_VAL)
										x++;
									else
										break;
								}
								break;
							}
						}
					}
					else
					{
						if ( rdacVal[ phyNum, x ] == Lvl )
							break;

						// When x is 254, upper is 255. That is still inside the 256-wide table, so
						// this read is in bounds.
						upper = x+1;

						if ( rdacVal[ phyNum, upper ] == Lvl )
						{
							x++;
							break;
						}
                        // This step only applies while entry x is at most MIN_RDAC_VAL below Lvl.
                        if ( Lvl - calc <= MIN_RDAC_VAL )
						{	
							// let's see if the error is within a allowed bit range
							// Here's a compromise. Don't let the lower bit drop down more than 4
							// if we don't need to -- so that we can avoid some less
							// accurate power accuracies towards the middle of the range.
							int diff =  Math.Abs(Lvl - rdacVal[ phyNum, upper ]);
							int diff_x = Math.Abs(Lvl - rdacVal[ phyNum, x ]);
                            // The step advances to x+1 only when that entry is strictly closer
                            // than both entry x and the shortfall.
                            if (diff < diff_x && diff < (Lvl - calc))
							{	
								if (upper <= MAX_RDAC_VAL)
									x++;
								else
									break;
							}
							break;
						}
					}
				}
			}

            // Every path ends here, so Lvl is always overwritten with the table entry at the
            // returned index x. When the loop finds nothing, x is the last index it reached. When
            // the requested level is above rdacVal[phyNum,0], x stays 0.
            Lvl = rdacVal[phyNum, x]; 	// always return THE HardwareLevel
            return x;               	// this is what you ask for, Result is better then the orig value
		}

		public void OutLvlSldrMax (int phyNum, int level)
		{
			if (outLvlSldrMax != null && phyNum < 2)
			{
				outLvlSldrMax [phyNum] = level;
			}
		}

		/// <summary>
		/// Returns the default of 255 when the array is null or phyNum is 2 or more.
		/// </summary>
		public int OutLvlSldrMax (int phyNum)
		{
			int value = MAX_RDAC_VAL;

			if (outLvlSldrMax != null && phyNum < 2)
			{
				value = outLvlSldrMax [phyNum];
			}

			return(value);
		}
	#endregion

	#region Getter & Setter Props
		public int MaxOutputLevel
		{
			get
			{
				return maxOutLevel;
			}

			set
			{
				maxOutLevel = value;
			}
		}

		public int MinOutputLevel
		{
			get
			{
				return minOutLevel;

			}

			set
			{
				minOutLevel = value;
			}
		}

		public int MarginPercent
		{
			get
			{
				return marginPercent;
			}

			set
			{
				marginPercent = value;
			}
		}

		public int CableLoss0
		{
			get
			{
				return cableLoss0;
			}

			set
			{
				cableLoss0 = value;
			}
		}

		public int CableLoss1
		{
			get
			{
				return cableLoss1;
			}

			set
			{
				cableLoss1 = value;
			}
		}

		public int CableLoss2
		{
			get
			{
				return cableLoss2;
			}

			set
			{
				cableLoss2 = value;
			}
		}

		public string TxResultPath
		{
			get
			{
				return SitResultsPath;
			}

			set
			{
				SitResultsPath = value;
			}
		}

		public string RxResultPath
		{
			get
			{
				return BertResultsPath;
			}

			set
			{
				BertResultsPath = value;
			}
		}

		public int CardNumber
		{
			get
			{
				return cardNum;
			}

			set
			{
				cardNum = value;
			}
		}


		public int HrsToRun 
		{
			get 
			{
				return hourDuration;
			}
			set 
			{
				hourDuration = value;
			}	
		}

		public int MinsToRun 
		{
			get 
			{
				return minDuration;
			}
			set 
			{
				minDuration = value;;
			}	
		}
		public int SecsToRun 
		{
			get 
			{
				return secDuration;
			}
			set 
			{
				secDuration = value;;
			}	
		}

		public CONN_SPEEDK ConnRxSpeedPayloadK
		{
			get
			{
				return connRxSpeedK;
			}

			set
			{
				connRxSpeedK = value;;
			}
		}

		public CONN_SPEEDK MaxSpeed
		{
			get
			{
				return m_MaxConnSpeed;
			}

			set
			{
				m_MaxConnSpeed = value;;
			}
		}

		public bool IsCalibrated
		{
			get
			{
				return isCal;
			}

			set
			{
				isCal = value;
			}
		}

		public int NomLevelPHY1 
		{
			get 
			{
				return phy1NomLvl;
			}
			set 
			{
				phy1NomLvl = value;
			}	
		}

		public int NomLevelPHY2 
		{
			get 
			{
				return phy2NomLvl;
			}
			set 
			{
				phy2NomLvl = value;
			}	
		}

		public int NomDACPHY1 
		{
			get 
			{
				return phy1NomDac;
			}
			set 
			{
				phy1NomDac = value;
			}	
		}

		public int NomDACPHY2 
		{
			get 
			{
				return phy2NomDac;
			}
			set 
			{
				phy2NomDac = value;
			}	
		}

		public int TonesBeforeSpeed
		{
			get
			{
				return tonesBeforeSpd;
			}
			set
			{
				tonesBeforeSpd = value;
			}
		}

		public int TonesSpeedNoAck
		{
			get
			{
				return tonesSpeedNAck;
			}
			set
			{
				tonesSpeedNAck = value;
			}
		}

		public int TonesSpeedAck
		{
			get
			{
				return tonesSpeedAck;
			}
			set
			{
				tonesSpeedAck = value;
			}
		}


		public int TriggerOffset
		{
			get
			{
				return triggerOffset;
			}
			set
			{
				triggerOffset = value;
			}
		}

		public int TriggerDelay
		{
			get
			{
				return triggerDelay;
			}
			set
			{
				triggerDelay = value;
			}
		}

		public int NegotiatedTxSpeed
		{
			get
			{
				return negotiatedTxSpeed;
			}
			set
			{
				negotiatedTxSpeed = value;
			}
		}

		public string ResourceName
		{
			get 
			{
				return resourceName;
			}
			set 
			{
				resourceName = value;
			}
		}

		public int AmplitudeMode
		{
			get 
			{
				return amplitudeMode;
			}
			set 
			{
				amplitudeMode = value;
			}
		}

		#endregion
	}
}
