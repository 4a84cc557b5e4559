namespace LantaVel
{
	//We use an enumeration to move easily between the indexes
	//of the different lists
	public enum TEST_STAGE
	{
		/// <summary>
		/// Values run from 0 to 8 in declared order and serve as list indexes. Inserting a member
		/// shifts every later index.
		/// </summary>
		STAND_BY_STAGE,
		CONFIG_STAGE,
		ENTER_SERIAL_STAGE,
		CONNECT_UNIT_STAGE,
		VERIFY_CONN_STAGE,
		START_TEST_STAGE,
		RUN_TEST_STAGE,
		TEST_COMPLETE_STAGE,
      TEST_ABORTED		
	};
	public enum RDAC_LOC
	{
		RDAC1 = 0x00,
		RDAC2 = 0x01
	};
	public enum SQT_EEMEM_REG
	{			
		/// <summary>
		/// Derived from RDAC2, so USER_EE1 = 0x01 + 1 = 2 and USER_EE14 = 15. Changing RDAC2 moves
		/// this whole block.
		/// </summary>
		USER_EE1 = 0x01+(int)RDAC_LOC.RDAC2,
		USER_EE2,
		USER_EE3,
		USER_EE4,
		USER_EE5,
		USER_EE6,
		USER_EE7,
		USER_EE8,
		USER_EE9,
		USER_EE10,
		USER_EE11,
		USER_EE12,
		USER_EE13,
		USER_EE14		
	};
	public enum RDAC_REG
	{			
		/// <summary>
		/// These are 1-based (1, 2), while RDAC_LOC and RDAC_EEREGS count the same two registers
		/// from 0.
		/// </summary>
		RDAC_1 = 0x01,
		RDAC_2 = 0x02	
	};
	public enum RDAC_EEREGS
	{			
		RDAC_EE1 = 0x00,
		RDAC_EE2 = 0x01			
	};
	public enum OUT_LVL
	{			
		MAX_LVL = 0x00,
		HI_LVL  = 0x01,
		NOM_LVL = 0x02,
		LOW_LVL = 0x03,
		MIN_LVL = 0x04,
		TST_LVL = 0x05,
		TONE_LVL = 0x06		
	};
	internal enum PORT_NUM
	{
		PORT0 = 0,
		PORT2 = 2
	};
	#region Connector and payload enums

/// <summary>
/// Represents the physical connection numbers.
/// </summary>
    public enum CONN_NUM 
	{
		CONN1,
		CONN2,
		CONN3,
		CONN4,
		CONN5,
	}
/// <summary>
/// Represents the speed operation of the connection.
/// </summary>
	public enum CONN_SPEEDK
	{
		/// <summary>
		/// Values are multiples of the S100 rate: S800 = 8 means eight times S100. Unknown is 0.
		/// </summary>
		SPEEDk_S100  = 1,	
		SPEEDk_S200  = 2,
		SPEEDk_S400  = 4,
		SPEEDk_S800  = 8,
		SPEEDk_UNK   = 0	
	};
/// <summary>
/// Represents number of test cards present in the system.
/// </summary>
	public enum CARD_NUMBER
	{
		/// <summary>
		/// Counts start at 1, while CONN_NUM and PHY_NUM start at 0.
		/// </summary>
		NUM1 = 1,
		NUM2 = 2,
		NUM3 = 3,
		NUM4 = 4,
		NUM5 = 5,
	}
	public enum PHY_NUM
	{
		PHY1 = 0,
		PHY2,
	}
/// <summary>
/// The maximum packet size available for each standard.
/// </summary>
	public enum MAX_PKT_SIZE
	{
		/// <summary>
		/// Each limit is ten times the base size: S100 = 512 * 10 = 5120, S800 = 4096 * 10 = 40960.
		/// </summary>
		MAX_S100_PAYLOAD = 512*10,
		MAX_S200_PAYLOAD = 1024*10,
		MAX_S400_PAYLOAD = 2048*10,
		MAX_S800_PAYLOAD = 4096*10
	}
/// <summary>
/// Payload transmit levels
/// </summary>
	public enum DFLT_MV_LEVEL
	{
		OUT_DFLT_MIN_LVL = 67,
		OUT_DFLT_LOW_LVL = 280,
		OUT_DFLT_NOM_LVL = 430,
		OUT_DFLT_HI_LVL = 560,
		OUT_DFLT_MAX_LVL = 752,
	}
/// <summary>
/// Address locations of RDAC registers
/// </summary>
	public enum RDAC_ADDR_LOC
	{
		/// <summary>
		/// MAX_DAC_REGS and MAX_CONN_NUM share the value 5, so converting 5 back to a name may give
		/// either one.
		/// </summary>
		MAX_LOCATION = 0,
		MIN_LOCATION = 4,
		MAX_DAC_REGS = 5,
		MAX_CONN_NUM = 5,
	}
/// <summary>
/// Payload RDAC counts
/// </summary>
	public enum DFLT_RDAC_CNT
	{
		/// <summary>
		/// Counts go the opposite way to output level: MIN is 0xFA (250) and MAX is 0x0A (10).
		/// </summary>
		ZERO_RDAC_VAL   = 0x00,
		MIN_RDAC_LEVEL  = 0xFA,
		LOW_RDAC_LEVEL  = 0xBE,
		NOM_RDAC_LEVEL  = 0x82,
		HI_RDAC_LEVEL   = 0x46,
		MAX_RDAC_LEVEL  = 0x0A,
	}
   #endregion

	public delegate void DeviceChangeEventHandler(object sender, SQTEventArgs e);
}
