using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace LantaVel
{
	public class Config : Form
	{
		//******************************************************
		// PRIVATE DATA MEMBERS
		//******************************************************
		private const float RATE_S100 = 122880000;		// S100 symbol rate (Hz)
		private const float RATE_S200 = 245760000;		// S200 symbol rate (Hz)
		private const float RATE_S400 = 491520000;		// S400 symbol rate (Hz)
		private const float RATE_S800 = 983040000;		// S800 symbol rate (Hz)
		private const int MAX_RDAC_RANGE = 255;
		private const int DFLT_TST_DURATION = 30;
		private const int MAX_CONN_NUM = 3;
		private const int TRG_DELAY_INC = 667;			// trigger delay resolution (667 ns per trigger delay increment)
		private const int HI_RDAC_END_POINTS = 18;
		// others
		private const string MSG_MAX_LVL = "MAX LEVEL";
		private const string MSG_HI_LVL  = "HI";
		private const string MSG_NOM_LVL = "NOM";
		private const string MSG_LOW_LVL = "LOW";
		private const string MSG_MIN_LVL = "MIN LEVEL";
		private const string MSG_TST_LVL = "TEST LEVEL";
		private const string CFG_FILE = "SQT_MOD.cfg";
		// PRIVATE DATA MEMBERS
		private ConfigData[] cfgData;
		private System.Collections.ArrayList cfgDataLst;
		private string cfgPath;
		private int m_comPortNum;
		private int m_PortsToTest;
		private static bool Cal_Exist;


		private CONN_SPEEDK m_MaxConnSpeed = CONN_SPEEDK.SPEEDk_S400;
		private CONN_SPEEDK m_connk;
		private RDAC_REG m_RDAC = RDAC_REG.RDAC_2;
		private bool m_usePreset = true;
		private bool m_resetDefaults = false;
		private string m_resourceName = null;
		private QPSQT qSQT;
		private int[,] m_lastDac;
		private int[,] m_lastLevel;
		private String[] m_voltDef;
        private Form parent = null;
        private Assembly thisAssy;


        /// <summary>
        /// Public getter/setter for Cal_Exist data member.  Sets to true if cal file found, else false.
        /// </summary>
        public static bool Exist
        {
            get { return Config.Cal_Exist; }
            set { Config.Cal_Exist = value; }
        }

		//******************************************************
		// PUBLIC FUNCTIONS
		//******************************************************

        public Config(QPSQT qpsqt, Form obj)
		{
            thisAssy = System.Reflection.Assembly.GetExecutingAssembly();
			qSQT = qpsqt;
            parent = obj;

            AssemblyName thisName = thisAssy.GetName();
            String thisVersion = String.Format("LantaVel Ver: {0}.{1}.{2}.{3}", thisName.Version.Major, thisName.Version.Minor,
                               thisName.Version.Build, thisName.Version.Revision);

			m_PortsToTest = qSQT.NumberPorts;
			IntializeConfiguration();
		}

        public Config(QPSQT qpsqt)
        {
            qSQT = qpsqt;
            this.m_PortsToTest = qSQT.NumberPorts;
            IntializeConfiguration();
        }


		// saves option selections to serialized file
		public void SaveCfgOptions()
		{
			try
			{
                if (Cal_Exist == true)
                {
				    BinaryFormatter binFrt = new BinaryFormatter();
				    Stream stream = new FileStream(cfgPath, 
					    FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
				    binFrt.Serialize(stream, cfgData);
				    stream.Close();
                }
            }
			catch(Exception ex) 
			{
				SystemError(ex);
			}
		}


		// gets configuration options from serialized file
		public void GetCfgOptions()
		{
			try 
			{
				BinaryFormatter binFrt = new BinaryFormatter();
				Stream stream = 
					File.OpenRead(cfgPath);
				cfgData = 
					(ConfigData[])binFrt.Deserialize(stream);
				m_resourceName = cfgData[0].resourceName;
				stream.Close();
				Cal_Exist = true;
			}
			catch (FileNotFoundException)
			{
                Cal_Exist = false;
                MessageBox.Show("Default calibration settings will be used." + Environment.NewLine +
                                "Please contact Brightline to obtain your calibration file." + Environment.NewLine +
                                "support@brightline.example", "No Calibration File Found!", MessageBoxButtons.OK);

                // set up hard default values, as though the Defaults button was selected from the Setup Menu
                cfgData[0].HrsToRun = 0;
                cfgData[0].MinsToRun = 0;
                cfgData[0].SecsToRun = DFLT_TST_DURATION;
                cfgData[0].IsCalibrated = true;
                SetDefaults(); 
                m_resetDefaults = false;
			}
			catch(Exception ex) 
			{
				SystemError(ex);
			}
		}


		// Config::setAmplitudeMode - Method Definition
		public void setAmplitudeMode(int mode)
		{
			cfgData[0].amplitudeMode = mode;
		}


		public int getAmplitudeMode()
		{
			return cfgData[0].amplitudeMode;
		}

		// (Config::Calibration)
		// Copies the neighbouring connection's PHY 1 calibration points into PHY 2,
		// then either reports the stored max/min output levels or recalculates them.
		public void Calibration(bool doCalc, out int lowestLvl, out int highestLvl)
		{
			int indxLo = 0;			// PHY 1 index
			int indxHi = 1;			// PHY 2 index
			lowestLvl = 67;				// initial min voltage level
			highestLvl = 280;			// initial max voltage level
			for(int ii=0; ii<m_PortsToTest; ii++)
			{
				for(int jj=indxLo; jj<=5; jj++)
				{
					switch(ii) 
					{
						case 0:
                            cfgData[ii].VoutLevel(indxHi, jj, cfgData[ii + 1].VoutLevel(indxLo, jj));
                            cfgData[ii].RdacCalSet(indxHi, jj, cfgData[ii + 1].RdacCalGet(indxLo, jj));
                            break;
						case 1:
                            cfgData[ii].VoutLevel(indxHi, jj, cfgData[ii - 1].VoutLevel(indxLo, jj));
                            cfgData[ii].RdacCalSet(indxHi, jj, cfgData[ii - 1].RdacCalGet(indxLo, jj));
							break;
                        case 2:
                            cfgData[ii].VoutLevel(indxHi, jj, cfgData[ii - 1].VoutLevel(indxLo, jj));
                            cfgData[ii].RdacCalSet(indxHi, jj, cfgData[ii - 1].RdacCalGet(indxLo, jj));
							break;
					}
				}
				if (!doCalc)
                {
                    highestLvl = cfgData[ii].MaxOutputLevel > highestLvl ? cfgData[ii].MaxOutputLevel : highestLvl;
                    lowestLvl = cfgData[ii].MinOutputLevel < lowestLvl ? cfgData[ii].MinOutputLevel : lowestLvl;
                }
			}
			if (doCalc)
			{
                highestLvl = 752;			// restore extrapolate boundaries
                lowestLvl = 67;
				Extrapolate(out lowestLvl, out highestLvl);
				for(int ii=0; ii<cfgData.Length; ii++) 
				{
					cfgData[ii].MaxOutputLevel = highestLvl;			
					cfgData[ii].MinOutputLevel = lowestLvl;	
					cfgData[ii].IsCalibrated = true;
				}
			}
			SaveCfgOptions();
		}

        /// <summary>
        /// Sets the configuration file path, the level tables and the connection data,
        /// and obtains the maximum connection speed from the ports.
        /// </summary>
		private void IntializeConfiguration()
		{
			cfgPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+ "\\SQT_MOD.cfg";
			m_lastDac = new int[2,MAX_CONN_NUM];
			m_lastLevel = new int[2,MAX_CONN_NUM];
            m_voltDef = new String[6];

            m_voltDef[0] = MSG_MAX_LVL;
            m_voltDef[1] = MSG_HI_LVL;
            m_voltDef[2] = MSG_NOM_LVL;
            m_voltDef[3] = MSG_LOW_LVL;
            m_voltDef[4] = MSG_MIN_LVL;
            m_voltDef[5] = MSG_TST_LVL;

            for (int indx = 0; indx < 2; indx++)
			{
				for(int ii=0; ii<MAX_CONN_NUM; ii++)
				{
					m_lastDac[indx,ii] = 70;
					m_lastLevel[indx,ii] = 560;
				}
			}

            // initial connection speed is S400
            m_connk = CONN_SPEEDK.SPEEDk_S400;
            
			cfgData = new ConfigData[MAX_CONN_NUM];
			
            cfgDataLst = new System.Collections.ArrayList();
			cfgDataLst.AddRange(new ConfigData[3] 
				{ new ConfigData(0), new ConfigData(1), new ConfigData(2) });
			for (int ii=0; ii<cfgData.Length; ii++)
			{
				cfgData[ii] = (ConfigData)cfgDataLst[ii];
			}
			m_MaxConnSpeed = FindMaxConnectionSpeed();
		}


		public void SetDefaults()
		{
			int HI_LVL = 752;
			int LO_LVL = 67;
			m_resetDefaults = true;
			m_connk = CONN_SPEEDK.SPEEDk_S400;
			for(int ii=0; ii<cfgData.Length; ii++)
			{
				cfgData[ii].TonesBeforeSpeed = 10;
				cfgData[ii].TonesSpeedNoAck = 2;
				cfgData[ii].TonesSpeedAck = 1;
				cfgData[ii].TriggerOffset = 0;
				cfgData[ii].TriggerDelay = 32;
				cfgData[ii].NegotiatedTxSpeed = 2;
				cfgData[ii].ConnRxSpeedPayloadK = m_connk;
				cfgData[ii].MaxSpeed = m_MaxConnSpeed;
				cfgData[ii].connRxSpeedK = m_connk;
                cfgData[ii].MaxOutputLevel = HI_LVL;
				cfgData[ii].MinOutputLevel = LO_LVL;
                cfgData[ii].MarginPercent = 10;
                cfgData[ii].CableLoss0 = 0;
                cfgData[ii].CableLoss1 = 0;
                cfgData[ii].CableLoss2 = 0;
			}
			ResetDfltRdacVals(	// Reset all default RDAC values
				true,			// for all connections
				0, 0, 0);		// doesn't matter unless doAll == false

            SetRDACConfigDefaults( // Reset all default output levels
                true,   // for all connections
				0, 0, 0);		// doesn't matter unless doAll == false

			Extrapolate(out LO_LVL, out HI_LVL);
			for(int ii=0; ii<cfgData.Length; ii++) 
			{
				cfgData[ii].IsCalibrated = true;
				cfgData[ii].MaxOutputLevel = HI_LVL;			
				cfgData[ii].MinOutputLevel = LO_LVL;	
			}
			SaveCfgOptions();
			m_resetDefaults = false;

		}
		// Config::BertResultPath - Property Definition
		public string BertResultPath
		{
			// get - accesses protected member 
			get
			{
				return cfgData[0].RxResultPath;
			}
			// set - modifies the result path of all connections
			set
			{
				for(int ii=0; ii<cfgData.Length; ii++)
					cfgData[ii].RxResultPath = value;
			}
		}

		// Config::SitResultPath - Property Definition
		public string SitResultPath
		{
			// get - accesses protected member 
			get
			{
				return cfgData[0].TxResultPath;
			}
			// set - modifies the result path of all connections
			set
			{
				for(int ii=0; ii<cfgData.Length; ii++)
					cfgData[ii].TxResultPath = value;
			}
		}

		public string ResourceName
		{
			get
			{
				return m_resourceName;
			}
			set
			{
				m_resourceName = value;
				cfgData[0].resourceName = m_resourceName;
			}
		}

		public ConfigData GetConnCfgData(CONN_NUM id)
		{
			return cfgData[(int)id];
		}

		public CONN_SPEEDK MaximumModSpeed
		{
			get
			{
				return m_MaxConnSpeed;
			}
		}

		public CONN_SPEEDK MaxCfgSpeed(int conn)
		{
			return cfgData[conn].MaxSpeed;
		}

		public void MaxCfgSpeed(int conn, CONN_SPEEDK speed)
		{
			cfgData[conn].MaxSpeed = speed;
		}

		public CONN_SPEEDK RxTestConnectionSpeed()
		{
			// base connection speed off Ports[0]
			return cfgData[0].ConnRxSpeedPayloadK;
		}

		public void RxConnectionSpeed(int conn, CONN_SPEEDK speedK)
		{
			cfgData[conn].ConnRxSpeedPayloadK = speedK;
		}
		
		public void TonesBeforeSpeed(int conn, int val)
		{
			cfgData[conn].TonesBeforeSpeed = val;
		}
		// Config::TonesBeforeSpeed - Read only property
		public int TonesBeforeSpeed(int conn)
		{
			return cfgData[conn].TonesBeforeSpeed;
		}

		public void TonesSpeedNoAck(int conn, int val)
		{
			cfgData[conn].TonesSpeedNoAck = val;
		}
		// Config::TonesSpeedNoAck - Read only property
		public int TonesSpeedNoAck(int conn)
		{
			return cfgData[conn].TonesSpeedNoAck;
		}

		public void TonesSpeedAck(int conn, int val)
		{
			cfgData[conn].TonesSpeedAck = val;
		}
		// Config::TonesSpeedAck - Read only property
		public int TonesSpeedAck(int conn)
		{
			return cfgData[conn].TonesSpeedAck;
		}

		public void TriggerOffset(int conn, int val)
		{
			cfgData[conn].TriggerOffset = val;
		}
		// Config::TriggerOffset - Read only property
		public int TriggerOffset(int conn)
		{
			return cfgData[conn].TriggerOffset;
		}

		public void TriggerDelay(int conn, int val)
		{
			cfgData[conn].TriggerDelay = val/TRG_DELAY_INC;
		}
		// Config::TriggerDelay - Read only property
		public int TriggerDelay(int conn)
		{
			return cfgData[conn].TriggerDelay;
		}

		// Config::UpdateConnLevelSetting
		public void UpdateConnLevelSetting(int cardNum, int lvlSel, int dacVal, int mvLvl)
		{
			int indPt = 5;		// eeMem location
			switch(lvlSel)
			{
				case 0:
					indPt = 5;
					break;
				case 1:
					indPt = 7;
					cfgData[cardNum-1].NomDACPHY1 = dacVal;
					cfgData[cardNum-1].NomLevelPHY1 = mvLvl;
					break;
				case 2:
					indPt = 9;
					break;
				case 3:
					indPt = 11;
					break;
				case 4:
					indPt = 13;
					break;
				case 5:
					indPt = 1;
					break;
				default:
					break;
			}
			cfgData[cardNum-1].VoutLevel(0, lvlSel, mvLvl);
			cfgData[cardNum-1].RdacCalSet(0, lvlSel, dacVal);
			qSQT.qpSQT.SQT_WrtEEMem(cardNum, indPt, dacVal);
			if(lvlSel == 5)
			    qSQT.qpSQT.SQT_WrtRDAC(cardNum, (int)m_RDAC, dacVal);
		}


		//***************************************************
		// PRIVATE FUNCTIONS
		//***************************************************

		// Config::FindMaxConnectionSpeed - Method Definition
		private CONN_SPEEDK FindMaxConnectionSpeed()
		{
			int connectRate = 3;
			int lnCodeType = 2;	
			int codeTypeOffset = 10;

			int digPosSym, card; 
			int tmp;
			for(card=1; card<=m_PortsToTest; card++)
			{
				tmp=0;
				tmp = qSQT.qpSQT.SQT_RdPHYPortRegister(card, lnCodeType, codeTypeOffset);
				digPosSym = tmp>>4;
				if((digPosSym &= 7) < connectRate)
				{
					connectRate = 2;
					break;
				}
			}
			return (connectRate == 3) ? CONN_SPEEDK.SPEEDk_S800 : CONN_SPEEDK.SPEEDk_S400;
		}

		// Not used!!
		public void EnableConnControl(int connNum) 
		{}

		// Not used!!
		public void InitLevelControls(int connNum)
		{}

		// Not used!!
		public void InitCalControls(int connNum)
		{}

		// Not used!!
		public void InitMvDisplayCtrls(int connNum)
		{}

		// Not used!!
		public void InitDacDisplayCtrls(int connNum)
		{}

		// Not used!!
		private void InitCfgCtrl(int hDevice, int numConn)
		{}

		// Config::Defaults - Property Definition
		public bool Defaults
		{
			// get - accesses protected member 
			get
			{
				return m_resetDefaults;
			}
			// set - modifies protected member
			set
			{
				m_resetDefaults = value;
			}
		}


        /// <summary>
        /// Signaled for user request for Set Current Values
        /// </summary>
        public bool CurrentValues
		{
			// get - accesses protected member 
			get
			{
				return m_usePreset;
			}
			// set - modifies protected member
			set
			{
				m_usePreset = value;
			}
		}

		// Config::SystemError - Method Definition
		// Outputs error code and explanatory string.
		private void SystemError(Exception ex)
		{
			MessageBox.Show(string.Format("Error: {0} in method {1}", ex.Message, ex.TargetSite),
				"SQT Error", MessageBoxButtons.OK);
		}

        /// <summary>
        /// Sets the selected PHY 2 RDAC calibration value back to its default value.
        /// </summary>
		public void
			PHY2CalReset(int connNum, int sel)
		{
			ResetDfltRdacVals(		// Reset default RDAC values
				false,				// for the selected calibration item via sel
				connNum, 1, sel);  // of phy 2
			
			SetRDACConfigDefaults(		// Reset default output levels
				false,					// for the selected calibration item via sel
				connNum, 1, sel);		// of phy 2

			SaveCfgOptions();
		}

        /// <summary>
        /// Sets the selected PHY 1 RDAC calibration value back to its default value.
        /// </summary>
		public void
			PHY1CalReset(int connNum, int sel)
		{
			ResetDfltRdacVals(		// Reset default RDAC values
				false,				// for the selected calibration item via sel
				connNum, 0, sel);  // of phy 1
			
			SetRDACConfigDefaults(	// Reset default output levels
				false,				// for the selected calibration item via sel
				connNum, 0, sel);   // of phy 1

			SaveCfgOptions();
		}


		public void PHY2ConnLvlSet(int connNum)
		{
			
		}

		public void PHY1ConnLvlSet(int connNum)
		{
		
		}

		public int setRDACLevel(int sel, int cardNum)
		{
			int dacVal = GetRDACLevel(sel, cardNum, 0);
			qSQT.qpSQT.SQT_WrtRDAC(cardNum, (int)m_RDAC, dacVal);
			return dacVal;
		}

		// Config::ChangePhyCfgEprom - Method Definition
		// Updates physical layer display labels
		public void ChangePHYCfgEprom( TextBox lblMv, int ampScale,
			TrackBar trkBar, int sel, CARD_NUMBER cardVal)
		{
			int lvlVal;
			string str;
			int card = (int)cardVal;

			lvlVal = GetOutputLevel(sel, card, 0);
			str = lvlVal.ToString();
			lblMv.Text=(ampScale*lvlVal).ToString();
			
			lvlVal = GetRDACLevel(sel, card, 0);
			try
			{
				trkBar.Value = lvlVal;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			qSQT.qpSQT.SQT_WrtRDAC(card, (int)m_RDAC, lvlVal);
		}

        /// <summary>
        /// Writes val to the transmit level RDAC of the SQT connection cardNum.
        /// </summary>
		public void SetRDACValue(int cardNum, int val)
		{
            // sets the connection's TX output level to val
            bool ret = qSQT.qpSQT.SQT_WrtRDAC(cardNum, (int)m_RDAC, val);
        }

		public void UpdateRDACTestLevel(int cardNum, int val, int mV)
		{
			cfgData[cardNum-1].RdacCalSet(0, 5, val);
			cfgData[cardNum-1].VoutLevel(0, 5, mV);
			cfgData[cardNum-1].RdacCalSet(1, 5, val);
			cfgData[cardNum-1].VoutLevel(1, 5, mV);
		}


		/// <summary>
		/// Sets the default output levels of the user amplitude control
		/// for each connection in the ConfigData class.
		/// </summary>
		private void SetRDACConfigDefaults(
			bool doAll,		// for all connections
			int connNum,	// doesn't matter unless doAll == false
			int phyNum,		// doesn't matter unless doAll == false (0 = phy 1, 1 = phy 2)
			int calItem)	// doesn't matter unless doAll == false (selected calibration level)
		{
				// number of connections to set
				int indxTo = doAll ? m_PortsToTest : connNum; 							

				int voutlevel = 0;
				bool phyOne = (doAll == true || phyNum == 0) ? true : false;
				bool phyTwo = (doAll == true || phyNum == 1) ? true : false;

				for(int ii = doAll ? 0 : connNum - 1; ii<indxTo; ii++)
				{
					int fFirstSelVal = doAll == true ? 0 : calItem;
					int maxSelectOption = doAll == true ? 6 : calItem+1;
						
					for(int jj= fFirstSelVal ; jj < maxSelectOption; jj++)
					{
						switch(jj)
						{
							case 0:
									voutlevel = 752;
									break;
							case 1:
									voutlevel = 560;
									if(phyOne == true) //  Physical layer 1 
									{
										cfgData[ii].NomLevelPHY1 = voutlevel;
										cfgData[ii].NomDACPHY1 = 70;  // the hard DAC value of phy 1 nominal level 
									}
									if(phyTwo == true) //  Physical layer 2
									{
										cfgData[ii].NomLevelPHY2 = voutlevel;
										cfgData[ii].NomDACPHY2 = 70;  // the hard DAC value of phy 2 nominal level
									}									
									break;
							case 2:
									voutlevel = 430;
									break;
							case 3:
									voutlevel = 280;
									break;
							case 4:
									voutlevel = 67;
									break;
							case 5:
									voutlevel = 560;
									break;
						}
						if(phyOne == true)
							cfgData[ii].VoutLevel(0, jj, voutlevel);	
						if(phyTwo == true)
							cfgData[ii].VoutLevel(1, jj, voutlevel);	
					}	
					if(phyOne == true)
						cfgData[ii].OutLvlSldrMax(0, 752);
					if(phyTwo == true)
						cfgData[ii].OutLvlSldrMax(1, 752);
				}
		}



		private void ResetDfltRdacVals(bool doAll, int connNum, int phyNum, int calItem)
		{
			int indxTo = doAll ? m_PortsToTest : connNum;
			int indPt = 0;			// eeMem location
			int rdac_value = 0;
			int rdac_reg = 0;
			int indxLo;
			int cardPhy1 = 0, cardPhy2 = 0;
			int fFirstSelVal = 0, maxSelectOption = 0;
 
			for(indxLo = doAll ? 1 : connNum; indxLo<=indxTo; indxLo++)
			{
				rdac_reg = 2;		// rdac register 2 transmit level control
				fFirstSelVal = (doAll == true) ? 0 : calItem;
				maxSelectOption = (doAll == true) ? 6 : calItem+1;
				indPt = (fFirstSelVal == 5) ? 1 : 5 + 2 * fFirstSelVal;	// eeMem location of the first calibration level to reset

				switch(indxLo)
				{
					case 1:
						cardPhy1 = indxLo;
						cardPhy2 = indxLo + 1;
						break;
					case 2:
					case 3:
						cardPhy1 = indxLo;
						cardPhy2 = indxLo - 1;
						break;
				}

				for(int jj= fFirstSelVal; jj < maxSelectOption; jj++)
				{
					switch(jj)
					{
                        case 0:
							rdac_value = 10; break; 
						case 1:
						case 5:
							rdac_value = 70; break; 
						case 2:
							rdac_value = 130; break;
						case 3:
							rdac_value = 190;  break; 
                        case 4: 
						    rdac_value = 250; break;
					}
					// write default RDAC value to EEPROM
					if(phyNum == 0 || doAll == true)  
					{
						qSQT.qpSQT.SQT_WrtEEMem(cardPhy1, indPt, rdac_value);
                        cfgData[indxLo-1].RdacCalSet(0, jj, (rdac_value <= 0) ? 0 : rdac_value);	// ((RDAC_Val for PHY_1 hardware))
					}
					if(phyNum == 1 || doAll == true)
					{
						qSQT.qpSQT.SQT_WrtEEMem(cardPhy2, indPt, rdac_value);
                        cfgData[indxLo - 1].RdacCalSet(1, jj, (rdac_value <= 0) ? 0 : rdac_value);	// ((RDAC_Val for PHY_2 hardware))
                    }
					indPt += 2;
				}
				// write test output voltage value to PHY
				if(phyNum == 0 || doAll == true)
					qSQT.qpSQT.SQT_WrtRDAC(cardPhy1, rdac_reg,  doAll == true ? 70 : rdac_value);

				if(phyNum == 1 || doAll == true)
					qSQT.qpSQT.SQT_WrtRDAC(cardPhy2, rdac_reg,  doAll == true ? 70 : rdac_value);

				// update eeMem test level
				if(doAll == true)
				{
					indPt = 1;		// eeMem location of the test level

					if(phyNum == 0 || doAll == true)
						qSQT.qpSQT.SQT_WrtEEMem(cardPhy1, indPt, 70);
					if(phyNum == 1 || doAll == true)
						qSQT.qpSQT.SQT_WrtEEMem(cardPhy2, indPt, 70);
				}
			}
		}

		// Config::CalculateLevels - Method Definition
		// Individual calculations for each connection RDAC table and max/min settings.
		private void CalculateLevels()
		{
			double m, b, out1, out2, level1, level2;
			int minVal, maxVal, indxPt;
			
			for(int card=0; card<m_PortsToTest; card++)
			{
				for(indxPt=0; indxPt<2; indxPt++)
				{
					// calculate slope
					m = 0;
					for(int jj=0; jj<=4; jj++)
					{
						level1 = cfgData[card].VoutLevel(indxPt, jj);
						level2 = cfgData[card].VoutLevel(indxPt, jj+1);
						out1 = cfgData[card].RdacCalGet(indxPt, jj);
						out2 = cfgData[card].RdacCalGet(indxPt, jj+1);
						m += ((level1 - level2) / (out1 - out2));
					}
					m /= 5;
					// calculate intercept
					out1 = cfgData[card].RdacCalGet(indxPt, 0);
					if(out1 != 0)
						b = cfgData[card].VoutLevel(indxPt, 0) - (m*out1);
					else
						b = cfgData[card].VoutLevel(indxPt, 0);
			
					// calculate entire RDAC table
					for(int jj=0; jj<5; jj++)
					{
						if(jj == 0)
						{
							minVal = 0;
							maxVal = cfgData[card].RdacCalGet(indxPt, jj);
						}
						else
						{
							minVal = cfgData[card].RdacCalGet(indxPt, jj-1);
							maxVal = ((jj == 5) ? MAX_RDAC_RANGE : 
								cfgData[card].RdacCalGet(indxPt, jj));
						}
						for(int ii=minVal; ii<=maxVal; ii++)
						{
							level1 = (m*ii)+b;
							cfgData[card].RdacVal(indxPt, ii, (level1 >= 0) ? (int)Math.Ceiling(level1) : 0);
							if((ii > 0) && (Math.Floor(level1) > cfgData[card].RdacVal(indxPt, ii-1)))
								cfgData[card].RdacVal(indxPt, ii, cfgData[card].RdacVal(indxPt, ii-1));
						}
					}
					cfgData[card].OutLvlSldrMax(indxPt, cfgData[card].RdacVal(indxPt, 0));
				}
			}
		}


		// Extrapolate - Method Definition
		// Accumulated calculations for each connection RDAC table and max/min settings.
		private void Extrapolate(out int lowestLvl, out int highextLvl)
		{
			double m, b, out1, out2, level1, level2;
			int minVal;
			int maxVal = 0;
			int indPt = 1;		// number of RDAC table entries of the segment
			int lowLvl = 0;
			int highLvl = 0;

			for(int card=0; card<m_PortsToTest; card++)
			{
				for(int phyCnt=0; phyCnt<2; phyCnt++)
				{
					for(int jj=0; jj<4; jj++)
					{
						// calculate slope of the segment
						level1 = cfgData[card].VoutLevel(phyCnt, jj);
						level2 = cfgData[card].VoutLevel(phyCnt, jj+1);
						out1 = cfgData[card].RdacCalGet(phyCnt, jj);
						out2 = cfgData[card].RdacCalGet(phyCnt, jj+1);
						m = (level1 - level2) / (out1 - out2);
				
						// level at the segment's calibration point
						b = cfgData[card].VoutLevel(phyCnt, jj);
						if(jj == 0)
						{
							indPt = 60;
							minVal = 0;
							maxVal = indPt = indPt - 1;
						}
						else
						{
							switch(jj)
							{
								case 1:
									indPt = 60;
									break;
								case 2:
									indPt = 60;
									break;
								case 3:
									indPt = 60;
									indPt += HI_RDAC_END_POINTS;
									break;
							}
							indPt--;
							minVal = maxVal + 1;
							maxVal += indPt;
						}

						// calculate RDAC table
						for(out1=0; out1<=indPt; out1++)
						{
							level1 = (m*minVal)+b-(m*cfgData[card].RdacCalGet(phyCnt, jj));
							cfgData[card].RdacVal(phyCnt, minVal, (level1 >= 0) ? (int)Math.Ceiling(level1) : 0);
							if((minVal > 0) && ((int)Math.Floor(level1) > cfgData[card].RdacVal(phyCnt, minVal-1)))
								cfgData[card].RdacVal(phyCnt, minVal, cfgData[card].RdacVal(phyCnt, minVal-1));
							minVal++;
							if(minVal > MAX_RDAC_RANGE)		// must stay within bounds of RDAC table
								break;
						}
					}

					cfgData[card].OutLvlSldrMax(phyCnt, cfgData[card].RdacVal(phyCnt, 0));
					highLvl = (highLvl == 0) ? cfgData[card].RdacVal(phyCnt, MAX_RDAC_RANGE) : 
						((cfgData[card].RdacVal(phyCnt, MAX_RDAC_RANGE) > highLvl) ? 
						cfgData[card].RdacVal(phyCnt, MAX_RDAC_RANGE) : highLvl);
					lowLvl = (lowLvl == 0) ? cfgData[card].RdacVal(phyCnt, 0) : 
						((cfgData[card].RdacVal(phyCnt, 0) < lowLvl) ? 
						cfgData[card].RdacVal(phyCnt, 0) : lowLvl);
				}
			}
			lowestLvl = highLvl; // swap low high levels
			highextLvl = lowLvl;
		}


		//*******************************************************
		// Properties
		//*******************************************************
		public int MaxOutputLevel
		{
			get { return cfgData[0].MaxOutputLevel; }
		}

		public int MinOutputLevel
		{
			get { return cfgData[0].MinOutputLevel; }
		}


		private void LoadRdacCalVals()
		{
			int retVal = 0;
			int connNum = 0;
			int jj = 0;
			int indPt = 0;		// eeMem location
			int cardPhy1 = 0, cardPhy2 = 0;
            int drac_reg = 2;	// rdac register 2 transmit level control
			// initialize all ports
			for(connNum=1; connNum<=m_PortsToTest; connNum++)
			{
				indPt = 5;													// Register 5, eeMem location. 
				switch(connNum)
				{
					case 1:
						cardPhy1 = connNum;
						cardPhy2 = connNum + 1;
						break;
					case 2:
					case 3:
						cardPhy1 = connNum;
						cardPhy2 = connNum - 1;
						break;
				}

				// Read RDAC calibration values from SQT EEPROM
				for(jj=0; jj<5; jj++)
				{
					retVal=qSQT.qpSQT.SQT_RdEEMem(cardPhy1, indPt);
					cfgData[connNum-1].RdacCalSet(0, jj, (retVal <= 0) ? 0 : retVal);	// ((CurRDAC_Val for PHY_1 hardware))
                    retVal = qSQT.qpSQT.SQT_RdEEMem(cardPhy2, indPt);
                    cfgData[connNum-1].RdacCalSet(1, jj, (retVal <= 0) ? 0 : retVal);	// ((CurRDAC_Val for PHY_2 hardware))
					indPt += 2;
				}


				//  register 01 holds the test output level
				indPt = 1;													// Register 1, eeMem location. 
				retVal=qSQT.qpSQT.SQT_RdEEMem(cardPhy1, indPt);				// Read RDAC setting from EEPROM
				cfgData[connNum-1].RdacCalSet(0, jj, (retVal <= 0) ? 130 : retVal);
				// write test output voltage value to PHY
				qSQT.qpSQT.SQT_WrtRDAC(cardPhy1, drac_reg, (retVal <= 0) ? 130 : retVal);

				retVal=qSQT.qpSQT.SQT_RdEEMem(cardPhy2, indPt);				// Read RDAC setting from EEPROM
				cfgData[connNum-1].RdacCalSet(1, jj, (retVal <= 0) ? 130 : retVal);
				// write test output voltage value to PHY
				qSQT.qpSQT.SQT_WrtRDAC(cardPhy2, drac_reg, (retVal <= 0) ? 130 : retVal);
			}
		}

		// Config::GetOutputLevel - Method Definition
		private int GetOutputLevel(int sel, int cardNum, int phyNum)
		{
			int level = 0;
			switch(sel)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				{ 
					if (m_resetDefaults == false)
						level = (phyNum==0)? cfgData[cardNum-1].VoutLevel(0, sel) : 
							cfgData[cardNum-1].VoutLevel(1, sel);
					else
						switch(sel)
						{
							case 0:
								level = 752;
								break;
							case 1:
							case 5:
								level = 560;
								break;
							case 2:
								level = 430;
								break;
							case 3:
								level = 280;
								break;
							case 4:
								level = 67;
								break;
						}
					break;
				}
				default:
					break;
			}
			return level;
		}

		// Config::GetRDACLevel - Method Definition
		private	int GetRDACLevel(int sel, int cardNum, int phyNum)
		{
			int level = 0;
			switch(sel)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				{
					if (m_resetDefaults == false)
						level = (phyNum==0)? cfgData[cardNum-1].RdacCalGet(0, sel):
							cfgData[cardNum-1].RdacCalGet(1, sel);
					else
						switch(sel)
						{
							case 0:
								level = 10;
								break;
							case 1:
							case 5:
								level = 70;
								break;
							case 2:
								level = 130;
								break;
							case 3:
								level = 190;
								break;
							case 4:
								level = 250;
								break;
						}
					break;
				}
				default:
					break;
			}
			return level;
		}
	}
}
