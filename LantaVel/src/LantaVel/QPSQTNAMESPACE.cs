namespace QPSQTNAMESPACE
{
	// PHY port registers that Connection reads and writes (numbers as the 002 Connection writes them)
	public enum PHY_PORT_REG
	{
		P_SIZE    = 0x09,		// negotiated speed in bits 5-7
		P_OPTIONS = 0x0D
	};
	public enum PHY_OPTIONS_REG_VALUE
	{
		OPTION_S800 = 0x00
	};
	// calibration level of card B while card A sends (RdacCalGet(1, 0) in the 002 Connection)
	public enum OPENFIBER_LVL
	{
		OPEN_FIBER_LTS100 = 0
	};
}
