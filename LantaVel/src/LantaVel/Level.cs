/*
 * Searches, one connection at a time, for the RDAC settings at which a connection's two ports just
 * keep receiving a tone and then carry data without errors, and stores the results as that
 * connection's saved levels. StartFindLevel posts FindLevels to the form's own thread. FindLevels
 * walks the connections chosen by the combo box or by StartStopConns, calling ConfigConnection,
 * InitStartRdacLevel, FindToneLevel, FindDataLevel (which ends in SetRdacMarginValues) and
 * SetTestLevel in that order. The searches share the card tone/data index fields, the step memory
 * lastStep1/lastStep2 and the threshold m_TestFindLvl, and every search loop polls m_Stop. The
 * form either runs as its own dialog or, given a parent form, reports through the current
 * connection's TestStatusLabel and TestLevelMsgBox.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.VisaNS;

namespace LantaVel
{
	/// <summary>
	/// Finds connection levels automatically for one or all connections. 
	/// Levels are saved in the configuration file which is automatically updated.
	/// </summary>
	public class Level : System.Windows.Forms.Form
	{
		#region Enums
		/// <summary>
		/// SELECT mixes two roles: CARD_A and CARD_B pick a card for SetRDAC and PHYReset, while
		/// INIT_CNT, UP_CNT and DWN_CNT tell SetRdacTone and SetRdacData whether to seed, raise or
		/// lower the index.
		/// </summary>
		private enum SELECT
		{
			CARD_A,
			CARD_B,
			INIT_CNT,
			UP_CNT,
			DWN_CNT
		}
		/// <summary>
		/// STEP picks how far SetRdacTone and SetRdacData move relative to the remembered last
		/// step: the fractional members divide it, DOUBLE_STEP is a fixed 8, and NO_STEP and
		/// SINGLE_STEP fall to the default of 2 up or 1 down.
		/// </summary>
		private enum STEP
		{
			NO_STEP,		// Init
			HALF_STEP,		// Used in a blind search mode  
			QUARTER_STEP,	// Used for qualified search mode
			EIGHTH_STEP,	// Used for qualified search mode
			SINGLE_STEP,	// Used in a blind search mode
			DOUBLE_STEP
		}
		#endregion

		#region Constants

		/// <summary>
		/// Also used as a millisecond wait: PHYReset and the data down-loops pause this long after
		/// each change.
		/// </summary>
		private const int START_TEST_LVL = 200;
		private const int GOOD_TONE_LVL = 184;
		private const bool DO_CLEAR = true;
		private const bool NO_CLEAR = false;

		private const int Big_Step = 10;
		private const int Mid_Step = 5;
		private const int Quarter_Step = 2;
		private const int Little_Step = 1;

		private const int LEVEL_RUN_TIMER = 2;
		/// <summary>
		/// Number of consecutive passing checks, taken 2 s apart, that both qualify loops need
		/// before a level is accepted.
		/// </summary>
		private const int QUALIFY_LVL = 3;
		private const int STEP_PER_MV = 3;
		/// <summary>
		/// Used three ways: as the first remembered step size for both cards, as the 100 ms slice
		/// PauseRun sleeps in, and as the upper limit of the margin percent.
		/// </summary>
		private const int START_LEVEL = 100;
		/// <summary>
		/// Stored card levels below this are raised to it at the start of each connection's search.
		/// </summary>
		private const int LOW_END_LVL = 300;
		private const int HI_END_LVL = 400;


		private const int Default_Delay = 200;
		/// <summary>
		/// Settle time after most level changes, the gap between qualify checks, and the pause
		/// between connections in All mode.
		/// </summary>
		private const int Short_Run_Time = 2000;
		private const int Mid_Run_Time = 3000;
		private const int Long_Run_Time = 4000;
		#endregion

		#region Variables

		private Config configData;
		private Connection connection1;
		private Connection connection2;
		private Connection connection3;
		/// <summary>
		/// Connection that every search step acts on; set by ConfigConnection, SetConnection and,
		/// at start-up, to connection1.
		/// </summary>
		private Connection m_currentConn = null;

		/// <summary>
		/// Multiplier applied to card A's tone value and the margined level before they are shown.
		/// </summary>
		public int lvlfemAmpScale = 1;	

		/// <summary>
		/// Last 1-based connection number to search; also how many connections the margin box
		/// updates and Set All visits.
		/// </summary>
		private int m_ConnsToTest = 0;
		/// <summary>
		/// 1-based number of the connection being searched; FindLevels advances it.
		/// </summary>
		private int m_ConnsToStart = 1;

		/// <summary>
		/// Level in mV that Set All copies to the other connections and MarginLevel reports; after
		/// each connection it holds card A's saved level.
		/// </summary>
		private int m_testVLevel = 0;
		/// <summary>
		/// Lower of the two cards' good data indexes, recorded after each connection.
		/// </summary>
		private int m_testRDAClvl = 0;

		// FindTone/FindData
		private int lastStep1 = 0;
		/// <summary>
		/// lastStep1 and lastStep2 remember the previous step size for card A and card B so each
		/// fractional step is taken from the one before; they are seeded with START_LEVEL and, for
		/// data, with the starting index.
		/// </summary>
		private int lastStep2 = 0;
		/// <summary>
		/// Down-search threshold in mV: FindLevels sets 350 for tone and 450 for data, and the step
		/// methods raise it by half, to at most 650, each time a down step reaches it.
		/// </summary>
		private int m_TestFindLvl = 0;
		/// <summary>
		/// GoodData fields hold each card's final data index after the margin; LowPassData fields
		/// hold the index being tried during the search.
		/// </summary>
		private int card1GoodData = 0;
		private int card2GoodData = 0;
		private int card1LowPassData = 0;
		private int card2LowPassData = 0;
		/// <summary>
		/// GoodTone is the found tone index less 5 (never below 0); FindDataLevel keeps each card's
		/// data index from climbing past it. LowPassTone holds the tone index being tried.
		/// </summary>
		private int card1GoodTone = 0;
		private int card2GoodTone = 0;
		private int card1LowPassTone = 0;
		private int card2LowPassTone = 0;

		/// <summary>
		/// True when All Connections is selected, so FindLevels moves on to the next connection
		/// instead of ending after one.
		/// </summary>
		private bool m_testAll = true;
		/// <summary>
		/// Cancellation flag polled by every search loop and by PauseRun; set by Stop, the Stop
		/// button, a combo selection change, a cancelled retry prompt or an abort answer, and
		/// cleared when FindLevels finishes.
		/// </summary>
		private bool m_Stop = false;
		/// <summary>
		/// False from the start of a run until FindLevels has restored its controls; read through
		/// IsDone.
		/// </summary>
		private bool m_Done = true;
		/// <summary>
		/// Set by Set All; FindLevels ends after the current connection when it is true.
		/// </summary>
		private bool m_SetSame = false;
		private bool m_doBiDirectional = false;
		/// <summary>
		/// True when the form is its own dialog; false routes status and levels to the current
		/// connection instead of the text boxes.
		/// </summary>
		private bool m_doDialog = true;
		/// <summary>
		/// When true, FindLevels skips one connection number between searches.
		/// </summary>
		private bool m_skipConn = false;
		/// <summary>
		/// These receive-check flags choose how ConfigConnection pairs connections and, in scripted
		/// mode, whether the search starts at connection 1 or 2.
		/// </summary>
		private bool m_rcvChkAllPorts = true;
		private bool m_rcvChkPort0 = true;
		private bool m_rcvChkPort1 = true;
		private bool m_rcvChkPort2 = true;

		/// <summary>
		/// Caller's auto-set button, held disabled while a scripted search runs.
		/// </summary>
		private System.Windows.Forms.Button noDlgStart;
		/// <summary>
		/// Owner for the retry prompt; this form itself when no parent is given.
		/// </summary>
		private System.Windows.Forms.Form m_Parent;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Controls

		private System.Windows.Forms.GroupBox GrpConnCtrl;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.GroupBox grpTstLvlMrgn;
		private System.Windows.Forms.TextBox testLvlMargin;
		private System.Windows.Forms.GroupBox grpConnSel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnSetAll;
		private System.Windows.Forms.ComboBox cmboStrtConn;
		private System.Windows.Forms.RadioButton rdoBtnSingle;
		private System.Windows.Forms.RadioButton rdoBtnAll;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtBoxConn;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtBoxMrgLvl;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtBoxState;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtBoxDataB;
		private System.Windows.Forms.TextBox txtBoxDataA;
		private System.Windows.Forms.TextBox txtBoxToneB;
		private System.Windows.Forms.TextBox txtBoxToneA;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label mVportBData;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label mVportBTone;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label lblPortB;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnLvlExit;
		private System.Windows.Forms.CheckBox doBiDirection;
		private System.Windows.Forms.GroupBox groupBox1;
		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Creates the level finder. With no parent form it runs as a dialog,
		/// otherwise it reports through the connections and the auto set button.
		/// </summary>
		public Level(System.Windows.Forms.Form parent, ref System.Windows.Forms.Button btnAutoSet, 
			Config cfgData, int conns, ref Connection conn1, ref Connection conn2, ref Connection conn3)
		{
			noDlgStart = btnAutoSet;
			InitializeComponent();

			// Without a parent the form owns its own prompts and uses its text boxes; with one,
			// status goes to the connections.
			m_Parent = this;
			m_doDialog = true;
			if (parent != null) 
			{
				m_doDialog = false;
				m_Parent = parent;
			}
		
			// Runs after InitializeComponent because it fills cmboStrtConn and writes the text
			// boxes.
			ConstructLevel(cfgData, conns, conn1, conn2, conn3);
		}

		/// <summary>
		/// Stores the config and connections, fills the start combo with "1" up to conns and
		/// selects the first entry; with conns of 0 the combo stays empty and no connection is
		/// prepared.
		/// </summary>
		private void ConstructLevel(Config cfgData, int conns, Connection conn1, Connection conn2, Connection conn3)
		{
			configData = cfgData;
			m_ConnsToTest = conns;
			connection1 = conn1;
			connection2 = conn2;
			connection3 = conn3;
			m_currentConn = connection1;

			// setup starting connection, can change later. 
			for(int i = 1; i <= conns; i++)
			{
				string data = i.ToString();
				cmboStrtConn.Items.Add(data);
			}
			if (conns > 0)
			{
				// m_rcvChkPort0 still holds its initial true here, so index 0 is chosen; in dialog
				// mode the change event runs UpdateSelection and Initialize for connection 1 and
				// also sets m_Stop.
				cmboStrtConn.SelectedIndex = m_rcvChkPort0 ? 0 : 1;
				Initialize();
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Port B fields are only shown in bidirectional mode, where card B is driven with its own
		/// value.
		/// </summary>
		public bool Bidirectional 
		{
			get { return m_doBiDirectional;}
			set
			{
				m_doBiDirectional = value;
				lblPortB.Visible = value;
				txtBoxToneB.Visible = value;
				mVportBTone.Visible = value;
				txtBoxDataB.Visible = value;
				mVportBData.Visible = value;
			}
		}

		public bool DialogActive
		{
			get { return m_doDialog; }
			set { m_doDialog = value;}
		}
		/// <summary>
		/// Null falls back to this form so the retry prompt still has an owner.
		/// </summary>
		public Form myParentForm
		{
			set
			{
				if (value == null)
					m_Parent = this;
				else
					m_Parent = value;
			}
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Set Receive check buttons.
		/// </summary>
		public void InitConnections(Form dlgFrm, bool port0, bool port1, bool port2)
		{
			m_rcvChkPort0 = port0;
			m_rcvChkPort1 = port1;
			m_rcvChkPort2 = port2;

			rdoBtnAll.Checked = true;
			// All-ports mode needs all three flags; ConfigConnection then uses its first pairing
			// for every connection.
			m_rcvChkAllPorts = port0 && port1 && port2 ? true : false; 
			// A form passed in means scripted mode, so the dialog is inactive and that form owns
			// the prompts.
			DialogActive = dlgFrm != null ? false : true;
			myParentForm = dlgFrm;
		}

		/// <summary>
		/// Use this to set the start and stop connections from a script.
		/// cannot use the dialog controls when scripting.
		/// use count is needed to increment properly when skipping connections
		/// </summary>
		public void StartStopConns(int start, int stop, bool skip)
		{
			// start is 1-based and must name an existing combo entry. Setting the index raises the
			// selection handler, which sets m_Stop, so the flag is cleared again below.
			cmboStrtConn.SelectedIndex = start - 1;
			m_ConnsToTest = stop;
			m_skipConn = skip;
			m_Stop = false;
			// Sets the port pairing and current connection before Initialize reads that
			// connection's stored levels.
			ConfigConnection(start);
			Initialize();
		}

		/// <summary>
		/// Resets the displays and, for the current connection, shows the stored card A level and
		/// margin percent and seeds the data and tone indexes from stored calibration slot 5.
		/// </summary>
		private void Initialize()
		{
			txtBoxState.Text = "No connection set";
			txtBoxToneA.Text = "--";
			txtBoxToneB.Text = "--";
			txtBoxDataA.Text = "--"; 
			txtBoxDataB.Text = "--";
			if (m_currentConn != null)
			{
				if (m_doDialog == false)
					m_currentConn.TestLevelMsgBox = "--";
				StatusMessage("Initialize...");
				txtBoxConn.Text = m_currentConn.ConnNum.ToString();

				txtBoxMrgLvl.Text = (lvlfemAmpScale * m_currentConn.configData.VoutLevel(0, 5)).ToString();
				testLvlMargin.Text = m_currentConn.configData.marginPercent.ToString();

				card1GoodData = m_currentConn.configData.RdacCalGet(0, 5);
				card2GoodData = m_currentConn.configData.RdacCalGet(0, 5);
				card1LowPassData = card1GoodData;
				card2LowPassData = card2GoodData;

				card1LowPassTone = card1LowPassData;
				card2LowPassTone = card2LowPassData;
				// m_testVLevel becomes the larger stored level of the two cards, e.g. 320 and 310
				// give 320.
				m_testVLevel = m_currentConn.configData.VoutLevel(0, 5) > m_currentConn.configData.VoutLevel(1, 5)
					? m_currentConn.configData.VoutLevel(0, 5) : m_currentConn.configData.VoutLevel(1, 5); 
				StatusMessage("Ready...");
			}

		}
		/// <summary>
		/// Manual set by user, no margins applied, 
		/// </summary>
		public string SetMarginValueSelection()
		{
			string ret;
			ret = m_currentConn.configData.VoutLevel(0, 5).ToString();
			if (m_doDialog)
				txtBoxMrgLvl.Text = ret;
			else
				m_currentConn.TestLevelMsgBox = ret;
			return ret ;
		}

		private void cmboStrtConn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int itemSelected = -1;
			// Any selection change cancels a running search before the target changes.
			m_Stop = true;
			if (m_doDialog == true)
			{
				// UpdateSelection returns SelectedIndex + 1, so this test also passes with no
				// selection (0).
				if ((itemSelected = UpdateSelection()) >= 0)
				{
					Initialize();
				}
			}
		}
		
		
		/// <summary>
		/// Converts the 0-based combo index to the 1-based connection number and prepares that
		/// connection.
		/// </summary>
		private int UpdateSelection()
		{
			m_ConnsToStart = cmboStrtConn.SelectedIndex + 1;
			ConfigConnection(m_ConnsToStart);
			txtBoxConn.Text = m_ConnsToStart.ToString();
			return m_ConnsToStart;
		}
		/// <summary>
		/// Pairs connection conn with its peers through ConfigurePortConnections(own, A source, B
		/// source), configures the partner with the matching order and makes conn current. The
		/// second branch is used only when the first branch's port flag is off and all-ports mode
		/// is off. If neither applies, or conn is not 1 to 3, nothing changes. Example: conn 1 with
		/// port 1 off and port 2 on gives connection1 (1, 3, 2) and connection3 (3, 1, 2).
		/// </summary>
		private void ConfigConnection(int conn)
		{
			switch (conn)
			{
				case 1:
					// Connection 1 receives A from 2 and B from 3
					if (m_rcvChkAllPorts || m_rcvChkPort1)
					{
						connection1.ConfigurePortConnections(1, 2, 3);
						connection2.ConfigurePortConnections(2, 1, 3);
						m_currentConn = connection1;
					}
					else if (m_rcvChkPort2)
					{
						connection1.ConfigurePortConnections(1, 3, 2);
						connection3.ConfigurePortConnections(3, 1, 2);
						m_currentConn = connection1;
					}
					break;
				case 2:
					// Connection 2 receives A from 1 and B from 3
					if (m_rcvChkAllPorts || m_rcvChkPort0)
					{
						connection2.ConfigurePortConnections(2, 1, 3);
						connection1.ConfigurePortConnections(1, 2, 3);
						m_currentConn = connection2;
					}
					else if (m_rcvChkPort2)
					{
						connection2.ConfigurePortConnections(2, 3, 1);
						connection3.ConfigurePortConnections(3, 2, 1);
						m_currentConn = connection2;
					}
					break;
				case 3:
					// Connection 3 receives A from 2 and B from 1
					if (m_rcvChkAllPorts || m_rcvChkPort1)
					{
						connection3.ConfigurePortConnections(3, 2, 1);
						connection2.ConfigurePortConnections(2, 3, 1);
						m_currentConn = connection3;
					}
					else if (m_rcvChkPort0)
					{
						connection3.ConfigurePortConnections(3, 1, 2);
						connection1.ConfigurePortConnections(1, 3, 2);
						m_currentConn = connection3;
					}
					break;
			}
		}
		/// <summary>
		/// Maps a 0-based index to a connection and returns it, or -1 with the current connection
		/// kept for any other value; unlike ConfigConnection it leaves port pairing alone.
		/// </summary>
		private int SetConnection(int item)
		{
			int conn = item;
			switch (conn)
			{
				case 0:
					m_currentConn = connection1;
					break;
				case 1:
					m_currentConn = connection2;
					break;
				case 2:
					m_currentConn = connection3;
					break;
				default:
					conn = -1;
					break;
			}
			return conn;
		}

		/// <summary>
		/// Set manually, no margins
		/// </summary>
		private void SetTestLevel(bool setSame, int conn)
		{
			// Indexes outside 0 to 2 do nothing.
			if (SetConnection(conn) >= 0)
			{
				// After a search: writes each card's good data index and its RdacVal level into
				// slot 5, saves the config file and shows card A's level.
				if (setSame == false)
				{
					// Save the tone margin level for future use
					m_currentConn.configData.VoutLevel(0, 5, m_currentConn.configData.RdacVal(0, card1GoodData));
					m_currentConn.configData.RdacCalSet(0, 5, card1GoodData);
					m_currentConn.configData.VoutLevel(1, 5, m_currentConn.configData.RdacVal(1, card2GoodData));
					m_currentConn.configData.RdacCalSet(1, 5, card2GoodData);
					configData.SaveCfgOptions();
					SetMarginValueSelection();
				}
				else 
				{	// Use the levels that were found.
					// Set All: each connection other than the combo selection gets the index whose
					// level matches m_testVLevel; the caller saves.
					int level = m_testVLevel;
					int idx = 0;
				
					if (m_currentConn.ConnNum != (cmboStrtConn.SelectedIndex + 1))
					{
						// FindRdacValue takes the level by ref, so the level written back is what
						// it left there, and level is reloaded before card B's lookup.
						idx = m_currentConn.configData.FindRdacValue(0, ref level);
						m_currentConn.configData.VoutLevel(0, 5, level);
						m_currentConn.configData.RdacCalSet(0, 5, idx);
						level = m_testVLevel;
						idx = m_currentConn.configData.FindRdacValue(1, ref level);
						m_currentConn.configData.VoutLevel(1, 5, level);
						m_currentConn.configData.RdacCalSet(1, 5, idx);
					}
				}
			}
		}

		/// <summary>
		/// Amount of adjust to do to levels for margin.
		/// </summary>
		public int MarginLevel
		{
			get { return m_testVLevel;}
		}
		public string TestMargin
		{
			get { return testLvlMargin.Text; }
		}
		/// <summary>
		/// Returns true if FindLevels() is done.
		/// </summary>
		public bool IsDone
		{
			get { return m_Done; }
		}

		/// <summary>
		/// Find the best data/tone level for the selected connection.
		/// </summary>
		public void FindLevels()
		{
			// CheckForIllegalCrossThreadCalls = true by default; it is off while the search runs
			CheckForIllegalCrossThreadCalls = false;

			
			int cnt;

			// The caller's button stays disabled until the search ends.
			if (m_doDialog == false)
				noDlgStart.Enabled = false;
			
			// Flags are reset here too, since FindLevels is public and can be called directly as
			// well as through StartFindLevel.
			m_Stop = false;
			m_Done = false;
			m_SetSame = false;
			m_testVLevel = 0;
			btnStart.Enabled = false;
				
			// Enable/Disable controls during the test
			grpConnSel.Enabled = false;
			grpTstLvlMrgn.Enabled = false;
			btnLvlExit.Enabled = false;

			// Dialog mode starts at the combo selection; scripted mode starts at 1, or at 2 when
			// port 0 is not checked.
			if (m_doDialog == true)
				m_ConnsToStart = cmboStrtConn.SelectedIndex + 1;
			else
			{
				m_ConnsToStart = m_rcvChkPort0 ? 1 : 2;
			}
			ConfigConnection(m_ConnsToStart);

			// Ends after m_ConnsToTest, on cancellation, or when ConfigConnection left no current
			// connection.
			while (m_ConnsToStart <= m_ConnsToTest && !m_Stop && m_currentConn != null)
			{
				#region Level Setup
				// DoEvents lets the Stop button and other clicks run, since the search occupies
				// the form's own thread.
				Application.DoEvents();

				// Both cards' PHYs are reset, and transmit and counters turned off, before levels
				// change.
				ResetConnection(false, false);
				EnableTransmit(false);

				// If Either level is less than 300, force them all to start at 300
				if ((m_currentConn.configData.VoutLevel(0, 5) < LOW_END_LVL) | (m_currentConn.configData.VoutLevel(1, 5) < LOW_END_LVL))
				{
					// If either card's stored level is below 300, both become 300 with the index
					// from slot 3; e.g. 280 and 350 both become 300.
					cnt = m_currentConn.configData.RdacCalGet(0, 3); 
					m_currentConn.configData.VoutLevel(0, 5, LOW_END_LVL);
					m_currentConn.configData.RdacCalSet(0, 5, cnt);

					cnt = m_currentConn.configData.RdacCalGet(1, 3); 
					m_currentConn.configData.VoutLevel(1, 5, LOW_END_LVL);
					m_currentConn.configData.RdacCalSet(1, 5, cnt);
				}
				// Card B's RDAC is loaded from slot 0 before the tone seed; in bidirectional mode
				// SetRdacTone then overwrites it.
				cnt = m_currentConn.configData.RdacCalGet(1, 0);
				SetRDAC(Level.SELECT.CARD_B, cnt);
				// All at the same RDAC level, start below test level, 
				// increment up to qualify test level
				SetRdacTone(SELECT.INIT_CNT, STEP.NO_STEP);

				m_currentConn.EnablePorts();
				m_currentConn.ClearCounters();
				#endregion

				do
				{
					StatusMessage("Verify Connection...");
					Application.DoEvents();
					
					// This verification step will check for both port's rx.
					if (m_currentConn.VerifyConnection(true, true))
					{
						// Seeds all tone and data indexes from the stored card levels before the
						// searches.
						InitStartRdacLevel();
						if (m_Stop == false)
						{
							// The tone search begins with a 350 mV down threshold; the data search
							// below starts at 450.
							m_TestFindLvl = 350;
							FindToneLevel();
							if (m_Stop == false)
								m_currentConn.SaveToneLevel(card1LowPassTone);
						}
						else
							break;
						if (m_Stop == false)
						{
							m_TestFindLvl = 450;
							FindDataLevel();
						}
						else
							break;
						// SetTest level, did not SetSame
						SetTestLevel(false, m_ConnsToStart - 1);
						// m_testRDAClvl keeps the lower card index, and m_testVLevel takes card
						// A's level as just saved.
						m_testRDAClvl = card1GoodData < card2GoodData ? card1GoodData : card2GoodData ;
						m_testVLevel = m_currentConn.configData.VoutLevel(0, 5);
						// In All mode a 2 s pause separates connections.
						if (m_testAll == true) 
							PauseRun(Short_Run_Time);
						break;
					}
					else if (m_Stop == false)
					{
						// A failed check asks Retry or Cancel: Cancel stops the whole run, Retry
						// resets the ports, reseeds the tone level and checks again.
						if(MessageBox.Show(m_Parent, string.Format("Connection number {0} failed. Verify connection, Replace unit, Retry...", m_ConnsToStart), "Find Level",  MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop) != DialogResult.Retry)
						{
							m_Stop = true;
							Application.DoEvents();
							break;
						}
						else
						{
							Application.DoEvents();
							// Reset and set to fresh starting point, test level
							ResetConnection(false, false);
							EnableTransmit(false);
							SetRdacTone(SELECT.INIT_CNT, STEP.NO_STEP);

							m_currentConn.EnablePorts();
							m_currentConn.ClearCounters();
						}
					}
				} while (m_Stop == false);
				
				// Exit if the levels were set the same or the start option was not "All"
				if (m_SetSame == true || m_testAll == false)
				{
					// Single mode or Set All ends the outer loop after this connection.
					m_ConnsToStart = m_ConnsToTest;
					break;
				}
				// counting++ is a reminder for next connection;
				if (m_skipConn)
					m_ConnsToStart++;
				// With skip on the number advances by two, e.g. StartStopConns(1, 3, true)
				// searches 1 and then 3.
				if(++m_ConnsToStart <= m_ConnsToTest && !m_Stop)
				{
					ConfigConnection(m_ConnsToStart);
					txtBoxConn.Text = m_ConnsToStart.ToString();
					Initialize();
				}
			}
			if(m_Stop == false)
				StatusMessage("Done");
			else
				StatusMessage("Stop");
			
			// Set test level outputs, but no margins. 
			if (m_doDialog == false)
			{
				// Scripted runs finish by setting the output test level on connections 1 and 2,
				// and on 3 when three are tested.
				connection1.SetOutPutTestLevel();
				connection2.SetOutPutTestLevel();
				if (m_ConnsToTest == 3)
					connection3.SetOutPutTestLevel();
				noDlgStart.Enabled = true;
			}
			btnStart.Enabled = true;
			// Enable/Disable controls during the test
			grpConnSel.Enabled = true;
			grpTstLvlMrgn.Enabled = true;
			btnLvlExit.Enabled = true;
			// m_Stop is cleared so the next run is not cancelled at once; m_Done is set last so a
			// poller sees completion only after the controls are restored.
			m_Stop = false;
			m_Done = true;

			// CheckForIllegalCrossThreadCalls = false is NOT default, restore it
			CheckForIllegalCrossThreadCalls = true;

		}
		/// <summary>
		/// Shows msg in the state box or, in scripted mode, on the current connection's status
		/// label, e.g. "Conn: 2 Ready..."; DoEvents repaints and handles pending clicks.
		/// </summary>
		private void StatusMessage(string msg)
		{
			if (m_doDialog == true)
				txtBoxState.Text = msg;
			else
				m_currentConn.TestStatusLabel = "Conn: " + m_currentConn.ConnNum.ToString() + " " + msg;

			Application.DoEvents();
		}
		/// <summary>
		/// Coarse-to-fine search for the tone index: it lowers the index until both ports receive,
		/// raises it until one stops, and repeats with the step shrinking from half to quarter,
		/// eighth and single. A true result from SetRdacTone (a limit) ends an up-loop early and
		/// switches the next down-loop to its fallback step. The level is then qualified, and on
		/// success each GoodTone is set 5 below its tone index. Returns true only when not stopped.
		/// </summary>
		private bool FindToneLevel()
		{
			int qualify = 0;
			int tryCount = 0;
			bool doHalf = false;
			bool found = false;
			bool port0Good = false;
			bool port1Good = false;
			bool portGood = false;
			
			StatusMessage("Finding Tone Level...");
			m_currentConn.StopTest(true);
			m_currentConn.EnablePorts();
			Application.DoEvents();
			// Both ports are read; a port that already receives is left alone by ResetConnection
			// in the loops below.
			portGood = TestPortRxOK(out port0Good, out port1Good);

			if (portGood == false && m_Stop == false)
			{
				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					// The first down step is half the previous; once a limit is hit, later steps
					// in this loop use 8.
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.DOUBLE_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
				Application.DoEvents();
				// Raising stops when either port loses the tone; a clamp above 255 forces portGood
				// false so the next down-loop runs.
				while (portGood == true && m_Stop == false)
				{
					doHalf = SetRdacTone(SELECT.UP_CNT, STEP.HALF_STEP);
					Application.DoEvents();
					if (doHalf == true)
					{	// set rdac values too high,
						doHalf = false;
						portGood = false;
						break;
					}
					portGood = TestPortRxOK(out port0Good, out port1Good);
				}
				Application.DoEvents();

				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.QUARTER_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
				Application.DoEvents();
				while (portGood == true && m_Stop == false)
				{
					doHalf = SetRdacTone(SELECT.UP_CNT, STEP.QUARTER_STEP);
					Application.DoEvents();
					if (doHalf == true)
					{	// set rdac values too high,
						doHalf = false;
						portGood = false;
						break;
					}
					portGood = TestPortRxOK(out port0Good, out port1Good);
				}
				Application.DoEvents();

				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.QUARTER_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
				Application.DoEvents();
				while (portGood == true && m_Stop == false)
				{
					doHalf = SetRdacTone(SELECT.UP_CNT, STEP.EIGHTH_STEP);
					Application.DoEvents();
					if (doHalf == true)
					{	// set rdac values too high,
						doHalf = false;
						portGood = false;
						break;
					}
					portGood = TestPortRxOK(out port0Good, out port1Good);
				}
				Application.DoEvents();

				// One eighth step down before the final single-step down-loop.
				m_currentConn.StopTest(true);
				SetRdacTone(SELECT.DWN_CNT, STEP.EIGHTH_STEP);
				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.SINGLE_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
			}
			else
			{
				// Both ports already receive, so the search starts by raising instead of lowering.
				while (portGood == true && m_Stop == false)
				{
					doHalf = SetRdacTone(SELECT.UP_CNT, STEP.HALF_STEP);
					Application.DoEvents();
					if (doHalf == true)
					{	// set rdac values too high,
						doHalf = false;
						portGood = false;
						break;
					}
					portGood = TestPortRxOK(out port0Good, out port1Good);
				}
				Application.DoEvents();

				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.DOUBLE_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
				Application.DoEvents();
				while (portGood == true && m_Stop == false)
				{
					doHalf = SetRdacTone(SELECT.UP_CNT, STEP.QUARTER_STEP);
					Application.DoEvents();
					if (doHalf == true)
					{	// set rdac values too high,
						doHalf = false;
						portGood = false;
						break;
					}
					portGood = TestPortRxOK(out port0Good, out port1Good);
				}
				Application.DoEvents();

				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.QUARTER_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
				Application.DoEvents();
				while (portGood == true && m_Stop == false)
				{
					doHalf = SetRdacTone(SELECT.UP_CNT, STEP.EIGHTH_STEP);
					Application.DoEvents();
					if (doHalf == true)
					{	// set rdac values too high,
						doHalf = false;
						portGood = false;
						break;
					}
					portGood = TestPortRxOK(out port0Good, out port1Good);
				}
				Application.DoEvents();

				while (portGood == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(port0Good, port1Good);
					if (doHalf == false)
						doHalf = SetRdacTone(SELECT.DWN_CNT, STEP.SINGLE_STEP);
					else
						SetRdacTone(SELECT.DWN_CNT, STEP.HALF_STEP);

					m_currentConn.StartTest(false);
					m_currentConn.EnablePorts();
					portGood = TestPortRxOK(out port0Good, out port1Good);
					Application.DoEvents();
				}
			}
			// One final single step down before qualifying.
			SetRdacTone(SELECT.DWN_CNT, STEP.SINGLE_STEP);
			StatusMessage("Qualify Tone Level...");
			Application.DoEvents();
			// Three RxOK checks 2 s apart must all pass; a failure drops the index one step and
			// restarts the count. tryCount 0, 1 and 2 allow retries; the fourth failure tells the
			// user and stops the run.
			while (qualify < Level.QUALIFY_LVL &&  m_Stop == false)
			{
				qualify = 0;
				if (RxOK() && m_Stop == false)
				{
					qualify++;
					PauseRun(Short_Run_Time);
					Application.DoEvents();
					if (RxOK() && m_Stop == false)
					{	
						qualify++;
						PauseRun(Short_Run_Time);
						Application.DoEvents();
						if (RxOK() && m_Stop == false)
						{
							qualify++;
						}
					}
				}
				if (qualify != Level.QUALIFY_LVL && m_Stop == false)
				{
					if (tryCount++ < 3)
					{
						m_currentConn.StopTest(true);
						ResetConnection(false, false);
						SetRdacTone(SELECT.DWN_CNT, STEP.SINGLE_STEP);

						m_currentConn.StartTest(false);
						m_currentConn.EnablePorts();
						Application.DoEvents();
					}
					else
					{
						MessageBox.Show("Unable to qualify level" , "Find Level",  MessageBoxButtons.OK, MessageBoxIcon.Stop);
						m_Stop = true;
						break;
					}
				}

			}
			if (m_Stop == false)
			{
				// Example: tone index 120 gives GoodTone 115; 4 gives 0.
				card1GoodTone = card1LowPassTone > 5 ? card1LowPassTone - 5 : 0;
				card2GoodTone = card2LowPassTone > 5 ? card2LowPassTone - 5 : 0;

				found = true;
			}
			return found;
		}

		/// <summary>
		/// Each port is read by its own TestRxOk call; true only when both receive.
		/// </summary>
		private bool TestPortRxOK(out bool rxAOK, out bool rxBOK)
		{
			rxAOK = PortRxOK(true);
			rxBOK = PortRxOK(false);
			return rxAOK == true && rxBOK == true ? true : false;
		}
		/// <summary>
		/// Sleeps in 100 ms slices, checking m_Stop between them, so a stop cuts the wait short.
		/// Example: 2000 gives 20 slices, 200 gives 2, and anything under 100 still sleeps once.
		/// </summary>
		private void PauseRun(int mSec)
		{
			int intrvl = mSec / Level.START_LEVEL;

			if(intrvl == 0)
				intrvl = 1;
			
			while (intrvl > 0 && m_Stop == false)
			{
				System.Threading.Thread.Sleep(Level.START_LEVEL);
				intrvl--;
			}
			Application.DoEvents();

		}
		/// <summary>
		/// Same coarse-to-fine pattern as the tone search, judged by HasErrors over a data run
		/// instead of reception and starting at the larger tone index. On errors only card B's PHY
		/// is reset. After three error-free 2 s windows the margin is applied with
		/// SetRdacMarginValues.
		/// </summary>
		private void FindDataLevel()
		{
			int tryCount = 0;
			int qualified = 0;
			bool lastStep = false;

			StatusMessage("Finding Data Level...");
			m_currentConn.StopTest(true);
			SetRdacData(SELECT.INIT_CNT, STEP.NO_STEP);
			// SetTxTestRunLevel is reapplied after every index change, always with card A's data
			// index.
			m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
			m_currentConn.StartTest(true);
			PauseRun(Short_Run_Time);

			// Errors at the start mean the index is lowered first, in steps of 8.
			if (HasErrors() == true && m_Stop == false)
			{
				Application.DoEvents();
				while (HasErrors() == true && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(true, false);
					SetRdacData(SELECT.DWN_CNT, STEP.DOUBLE_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(START_TEST_LVL);
				}
				Application.DoEvents();
				while (HasErrors() == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					// Raising stops at the first errors, or at once when the step method signals a
					// limit.
					lastStep = SetRdacData(SELECT.UP_CNT, STEP.HALF_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(Short_Run_Time);

					if (lastStep == true)
					{
						lastStep = false;
						break;
					}
				}
				Application.DoEvents();

				while (HasErrors() == true && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(true, false);
					if (lastStep == false)
						lastStep = SetRdacData(SELECT.DWN_CNT, STEP.HALF_STEP);
					else
						SetRdacData(SELECT.DWN_CNT, STEP.DOUBLE_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(START_TEST_LVL);
				}
				Application.DoEvents();
				while (HasErrors() == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					lastStep = SetRdacData(SELECT.UP_CNT, STEP.HALF_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(Short_Run_Time);

					if (lastStep == true)
					{
						lastStep = false;
						break;
					}
				}
				Application.DoEvents();

				while (HasErrors() == true && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(true, false);
					if (lastStep == false)
						lastStep = SetRdacData(SELECT.DWN_CNT, STEP.SINGLE_STEP);
					else
						SetRdacData(SELECT.DWN_CNT, STEP.HALF_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(START_TEST_LVL);
				}
			}
			else
			{
				// No errors at the start, so the index is raised in steps of 8 until errors
				// appear.
				while (HasErrors() == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					lastStep = SetRdacData(SELECT.UP_CNT, STEP.DOUBLE_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(Short_Run_Time);

					if (lastStep == true)
					{
						lastStep = false;
						break;
					}
				}
				Application.DoEvents();

				while (HasErrors() == true && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(true, false);
					if (lastStep == false)
						lastStep = SetRdacData(SELECT.DWN_CNT, STEP.HALF_STEP);
					else
						SetRdacData(SELECT.DWN_CNT, STEP.DOUBLE_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(START_TEST_LVL);
				}
				Application.DoEvents();
				while (HasErrors() == false && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					lastStep = SetRdacData(SELECT.UP_CNT, STEP.HALF_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(Short_Run_Time);

					if (lastStep == true)
					{
						lastStep = false;
						break;
					}
				}
				Application.DoEvents();

				while (HasErrors() == true && m_Stop == false)
				{
					m_currentConn.StopTest(true);
					ResetConnection(true, false);
					if (lastStep == false)
						lastStep = SetRdacData(SELECT.DWN_CNT, STEP.SINGLE_STEP);
					else
						SetRdacData(SELECT.DWN_CNT, STEP.HALF_STEP);
					m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
					m_currentConn.StartTest(true);
					PauseRun(START_TEST_LVL);
				}
			}
			// One more single step down before the three-window qualification.
			SetRdacData(SELECT.DWN_CNT, STEP.SINGLE_STEP);
			if (m_Stop == false)
				StatusMessage("Qualify Data Level...");
			// Qualifying needs three error-free checks 2 s apart, with up to three one-step-down
			// retries as in the tone search.
			while (qualified < Level.QUALIFY_LVL && m_Stop == false)
			{
				qualified = 0;
				PauseRun(Short_Run_Time);
				if (HasErrors() == false && m_Stop == false)
				{
					qualified++;
					PauseRun(Short_Run_Time);
					if (HasErrors() == false && m_Stop == false)
					{
						qualified++;
						PauseRun(Short_Run_Time);
						if (HasErrors() == false && m_Stop == false)
						{
							qualified++;
							// This is the value we want, since this is the low pass value
						}
					}
				}
				if (qualified != Level.QUALIFY_LVL && m_Stop == false)
				{
					if (tryCount++ < 3)
					{
						m_currentConn.StopTest(true);
						ResetConnection(true, false);
						SetRdacData(SELECT.DWN_CNT, STEP.SINGLE_STEP);
						m_currentConn.SetTxTestRunLevel(true, true, true, card1LowPassData);
						m_currentConn.StartTest(true);
					}
					else
					{
						MessageBox.Show("Unable to qualigy level" , "Find Level",  MessageBoxButtons.OK, MessageBoxIcon.Stop);
						m_Stop = true;
						break;
					}
				}
			}
			// Do a margin qualify.
			if (m_Stop == false)
				SetRdacMarginValues();
			// The test is stopped on every exit, including a cancelled run.
			m_currentConn.StopTest(true);
		}
		/// <summary>
		/// Maps the card to the bool SetRDAC takes: true for card B.
		/// </summary>
		private void SetRDAC(SELECT card, int dacCnt)
		{
			bool B_card = card == SELECT.CARD_B;
			m_currentConn.SetRDAC(B_card, dacCnt);
		}
		/// <summary>
		/// Call after the Tone/Data levels are found. This method will adjust the
		/// data levels with the margin for use with this selected connection.
		/// </summary>
		private void SetRdacMarginValues()
		{
			int idx;
			double volLevel;
			// The margin box holds a whole percent, so 10 becomes 0.10 and a 300 mV low-pass level
			// becomes 330 mV. Empty or non-numeric text counts as 0%.
			double margin;
			if (!double.TryParse(testLvlMargin.Text, out margin))
				margin = 0;
			margin = margin/100.0;
			volLevel = m_currentConn.configData.RdacVal(0, card1LowPassData);
			volLevel = volLevel + volLevel * margin;
			// A margined level above the card's index-0 level cannot be reached, so the good index
			// falls to 0.
			if (volLevel <= m_currentConn.configData.RdacVal(0, 0))
			{
				// Rounded up before the lookup, e.g. 329.4 becomes 330.
				idx = (int)Math.Ceiling(volLevel);
				card1GoodData =  m_currentConn.configData.FindRdacValue(0, ref idx);
			}
			else
				card1GoodData = 0;
			volLevel = m_currentConn.configData.RdacVal(1, card2LowPassData);
			volLevel = volLevel + volLevel * margin;
			if (volLevel <= m_currentConn.configData.RdacVal(1, 0))
			{
				idx = (int)Math.Ceiling(volLevel);
				card2GoodData =  m_currentConn.configData.FindRdacValue(1, ref idx);
			}
			else
				card2GoodData = 0;

			// The search fields now hold the margined indexes that SetTestLevel later saves from
			// the GoodData fields.
			card1LowPassData = card1GoodData;
			card2LowPassData = card2GoodData;
			// Don't save until after the test levels are found.
		}
		/// <summary>
		/// Reports a failing data run when either port has error counts, either reset count is
		/// non-zero, the received count is zero, or RxOK fails.
		/// </summary>
		private bool HasErrors()
		{
			bool ret;
			int cnt0 = 0;
			int cnt1 = 0;
			uint intTotal = 0;
			uint extTotal = 0;

			m_currentConn.TestPortErrs(out cnt0, out cnt1);
			ret = cnt0 > 0 || cnt1 > 0 ? true : false;
			m_currentConn.TestResetCntErrs(out cnt0, out cnt1);
			ret = ret || cnt0 > 0 || cnt1 > 0 ? true : false;

			intTotal = 1;
			extTotal = m_currentConn.GetRxCount();
			ret = ret || intTotal == 0 || 0 == extTotal;

			// The non-short-circuit | means RxOK is queried even when errors were already found.
			ret = ret | !RxOK() ? true : false;

			return ret;
		}

		/// <summary>
		/// True only when both ports report receiving.
		/// </summary>
		private bool RxOK()
		{
			bool ret = false;
			bool rxA = false;
			bool rxB = false;
			m_currentConn.TestRxOk(out rxA, out rxB);
			ret = rxA == true && rxB == true ? true : false;
			return ret;
		}
		private bool PortRxOK(bool testA)
		{
			bool ret = false;
			bool rxA = false;
			bool rxB = false;
			m_currentConn.TestRxOk(out rxA, out rxB);
			ret = testA == true ? rxA : rxB;
			return ret;
		}

		/// <summary>
		/// Each card whose flag is false is first held in reset, then released and its port
		/// disabled; cards passed true are untouched. All holds happen before any release, and each
		/// reset call waits 200 ms. Example: (true, false) resets only card B.
		/// </summary>
		private void ResetConnection(bool goodA, bool goodB)
		{
			if (goodA == false)
				PHYReset(SELECT.CARD_A, true);
			if (goodB == false)
				PHYReset(SELECT.CARD_B, true);

			// The above resets take care of the counts, these
			// resets clear the problem ports.
			if (goodA == false)
			{
				PHYReset(SELECT.CARD_A, false);
				m_currentConn.DisablePort(0);
			}
			if (goodB == false)
			{
				PHYReset(SELECT.CARD_B, false);
				m_currentConn.DisablePort(1);
			}
		}

		/// <summary>
		/// Counters and transmit are switched together.
		/// </summary>
		private void EnableTransmit(bool enable)
		{
			m_currentConn.EnableCounters(enable);
			m_currentConn.EnableTransmit(enable);
		}
		
		private void ClearCounts()
		{
			m_currentConn.ClearCounters();
		}
		
		/// <summary>
		/// Resets the card's port, This method will hold the port in reset if
		/// set is true.
		/// </summary>
		private void PHYReset(SELECT card, bool set)
		{
			// Writes 4 to hold the reset or 0 to release it into register 2 of card A or B, then
			// waits 200 ms.
			int cmd = set == true ? 4 : 0;
			int reg = 2;

			m_currentConn.WrtRegister(card == SELECT.CARD_A, reg, cmd);
			PauseRun(START_TEST_LVL);
		}

		/// <summary>
		/// Moves both cards' tone indexes one step and writes them to the hardware, returning true
		/// when a limit is hit. INIT_CNT reloads the stored slot 5 indexes and resets the step
		/// memory to 100.
		/// </summary>
		private bool SetRdacTone(SELECT dir, STEP step)
		{
			bool retVal = false;
			int stepA, stepB, lvlA, lvlB;
			

			if (dir != SELECT.INIT_CNT)
			{
				stepA = 0; stepB = 0;
				switch (step)
				{
					case STEP.DOUBLE_STEP:
						stepA = 8;
						stepB = stepA;
						break;
					// Half the previous step, or the previous plus 2 when that would be 0; from
					// 100 the steps run 50, 25, 12, 6, 3, 1, then 3.
					case STEP.HALF_STEP:
						stepA = lastStep1/2;
						if (stepA == 0) 
							stepA = lastStep1 + Quarter_Step;
						stepB = lastStep2/2;
						if (stepB == 0) 
							stepB = lastStep2 + Quarter_Step;
						break;
					// A quarter of the previous step, or 4 when that would be 0; e.g. 50 gives 12.
					case STEP.QUARTER_STEP:
						stepA = lastStep1/4;
						if (stepA == 0)
							stepA = Little_Step * 4;
						stepB = lastStep2/4;
						if (stepB == 0)
							stepB = Little_Step * 4;
						break;
					// An eighth of the previous step, or 2 when that would be 0; e.g. 12 gives 1.
					case STEP.EIGHTH_STEP:
						stepA = lastStep1/8;
						if (stepA == 0)
							stepA = Quarter_Step;
						stepB = lastStep2/8;
						if (stepB == 0)
							stepB =Quarter_Step;
						break;
					default:
						stepA = dir == SELECT.UP_CNT ? Quarter_Step : Little_Step ;
						stepB = stepA;
						break;
				}
				// Remembered so the next fractional step is taken from this one.
				lastStep1 = stepA;
				lastStep2 = stepB;
			
				if (dir == SELECT.UP_CNT)
				{
					lvlA = card1LowPassTone + stepA;
					// Over 255 is clamped to 250 and signalled to the caller.
					if (lvlA > 255)
					{
						retVal = true;
						lvlA = 250;	// just some damp valid value, will never land here, just in case.
					}
					card1LowPassTone = lvlA;

					lvlB = card2LowPassTone + stepB;
					if (lvlB > 255)
					{
						retVal = true;
						lvlB = 250; // just some damp valid value, will never land here, just in case.
					}
					card2LowPassTone = lvlB;
				}
				else
				{	// Go back down until the user wants to stop.
					int tvlA;

					// Just check one port for TestFindLvl, known start point
					tvlA = m_currentConn.configData.RdacVal(0, card1LowPassTone);
					// When card A's level reaches m_TestFindLvl or either index sits at the floor
					// of 3, the user is asked whether to abort. Yes stops; No returns true without
					// moving and raises the threshold by half, e.g. 350, 525, then 650 (capped);
					// No at 650 stops the run.
					if ((tvlA >= m_TestFindLvl) || (card1LowPassTone == 3) || (card2LowPassTone == 3)) 
					{
						// Let the user know we can't find the level and that this
						// connection will be skipped.
						if (MessageBox.Show("Unable to find Tone levels, abort the search", "Tone Level",  MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
						{
							m_Stop = true;
							return true;
						}
						else if (m_TestFindLvl == 650)
						{
							MessageBox.Show("Unable to find level" , "Tone Level",  MessageBoxButtons.OK, MessageBoxIcon.Stop);
							m_Stop = true;
							return true;
						}
						retVal = true;
						m_TestFindLvl = m_TestFindLvl + m_TestFindLvl/2;
						if (m_TestFindLvl >= 650)
							m_TestFindLvl = 650;// another reasonable number, when both dac levels are below this we are done.
					}
					else
					{
						// A step at or above the index sets it to 3 and signals the limit; e.g.
						// index 5 with step 8 becomes 3.
						if (card1LowPassTone > stepA)
							card1LowPassTone = card1LowPassTone - stepA;
						else
						{
							retVal = true;
							card1LowPassTone = 3;
						}

						if (card2LowPassTone > stepB)
							card2LowPassTone = card2LowPassTone - stepB;
						else
						{
							retVal = true;
							card2LowPassTone = 3;
						}
					}
				}
			}
			else
			{	// initialize counters/levels
				lastStep1 = Level.START_LEVEL;
				lastStep2 = Level.START_LEVEL;
				
				card1LowPassTone = m_currentConn.configData.RdacCalGet(0, 5);
				card2LowPassTone = m_currentConn.configData.RdacCalGet(1, 5);
				SetRdacTone();
			}
			// In bidirectional mode card B is matched to card A's level before the write.
			if (m_doBiDirectional == true)
				SetSameRdacVal(false);
			if (dir != SELECT.INIT_CNT)
				SetRdacTone();
			return retVal;
		}
		/// <summary>
		/// Writes card A always, card B only in bidirectional mode, then updates the display.
		/// </summary>
		private void SetRdacTone()
		{
			// Set The RDAC's
			SetRDAC(Level.SELECT.CARD_A, card1LowPassTone);
			if (m_doBiDirectional == true)
				SetRDAC(Level.SELECT.CARD_B, card2LowPassTone);
			UpdateControlToneLvl();
		}

		/// <summary>
		/// Finds card B's index for card A's current level in mV, for either the data or the tone
		/// index.
		/// </summary>
		private void SetSameRdacVal(bool doDataLvl)
		{
			int lvl = m_currentConn.configData.RdacVal(0, doDataLvl == true ? card1LowPassData : card1LowPassTone);
			int rdacval = m_currentConn.configData.FindRdacValue(1, ref lvl);
			if (doDataLvl == true)
				card2LowPassData = rdacval;
			else
				card2LowPassTone = rdacval;
		}

		/// <summary>
		/// Same stepping as SetRdacTone for the data indexes, except half and eighth steps that
		/// would be 0 keep the previous step, quarter falls to 2, and raising is capped by
		/// GoodTone. INIT_CNT starts both cards and the step memory at the larger tone index.
		/// </summary>
		private bool SetRdacData(SELECT dir, STEP step)
		{
			bool retVal = false;
			int stepA, stepB, lvlA, lvlB;

			if (dir != SELECT.INIT_CNT)
			{
				int hold0 = 0;
				int hold1 = 0;

				stepA = 0; stepB = 0;
				switch (step)
				{
					// e.g. a previous step of 1 stays 1 here, where the tone search would give 3.
					case STEP.HALF_STEP:
						stepA = lastStep1/2;
						if (stepA == 0) 
							stepA = lastStep1;
						stepB = lastStep2/2;
						if (stepB == 0) 
							stepB = lastStep2;
						break;
					case STEP.QUARTER_STEP:
						stepA = lastStep1/4;
						if (stepA == 0) 
							stepA = Quarter_Step;;
						stepB = lastStep2/4;
						if (stepB == 0)
							stepB = Quarter_Step;
						break;
					case STEP.EIGHTH_STEP:
						stepA = lastStep1/8;
						if (stepA == 0) 
							stepA = lastStep1;
						stepB = lastStep2/8;
						if (stepB == 0) 
							stepB = lastStep2;
						break;
					case STEP.DOUBLE_STEP:
						stepA = 8;
						stepB = stepA;
						break;
					default:
						stepA = dir == SELECT.UP_CNT ? Quarter_Step : Little_Step ;
						stepB = stepA;
						break;
				}
				lastStep1 = stepA;
				lastStep2 = stepB;
			
				if (dir == SELECT.UP_CNT)
				{
					lvlA = card1LowPassData + stepA;
					if (lvlA > 255)
					{
						retVal = true;
						lvlA = 250;	// just some damp valid value, will never land here, just in case.
					}
					// The old index is kept because a raised index that passes the card's GoodTone
					// is set one above it instead; e.g. 110 with step 10 and GoodTone 115 gives
					// 111.
					hold0 = card1LowPassData;
					card1LowPassData = lvlA;

					lvlB = card2LowPassData + stepB;
					if (lvlB > 255)
					{
						retVal = true;
						lvlB = 250; // just some damp valid value, will never land here, just in case.
					}
					hold1 = card2LowPassData;
					card2LowPassData = lvlB;

					// Make sure there is a pass
					// Max is 250, will stop way before that
					if (card1LowPassData > card1GoodTone )
						card1LowPassData = hold0 + 1;
					if (card2LowPassData > card2GoodTone)
						card2LowPassData = hold1 + 1;

				}
				else
				{	// Go back down until the user wants to stop.
					int tvlA;

					// Just check one port for TestFindLvl, known start point
					tvlA = m_currentConn.configData.RdacVal(0, card1LowPassData);
					// Same limit handling as the tone search, starting from 450: No gives 650 at
					// once (450 + 225 capped).
					if ((tvlA >= m_TestFindLvl) || (card1LowPassData == 3) || (card2LowPassData == 3)) 
					{
						// Let the user know we can't find the level and that this
						// connection will be skipped.
						if (MessageBox.Show("Unable to find Data levels, abort the search", "Data Level",  MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
						{
							m_Stop = true;
							return true;
						}
						else if (m_TestFindLvl == 650)
						{
							MessageBox.Show("Unable to find Data levels" , "Data Level",  MessageBoxButtons.OK, MessageBoxIcon.Stop);
							m_Stop = true;
							return true;
						}
						retVal = true;
						m_TestFindLvl = m_TestFindLvl + m_TestFindLvl/2;
						if (m_TestFindLvl >= 650)
							m_TestFindLvl = 650;// another reasonable number, when both dac levels are below this we are done.
					}
					else
					{
						if (card1LowPassData > stepA)
							card1LowPassData = card1LowPassData - stepA;
						else
						{
							retVal = true;
							card1LowPassData = 3;
						}

						if (card2LowPassData > stepB)
							card2LowPassData = card2LowPassData - stepB;
						else
						{
							retVal = true;
							card2LowPassData = 3;
						}
					}
				}
			}
			else
			{	// initialize counters/levels
				// Example: tone indexes 120 and 118 start both data indexes at 120, and the first
				// half step is 60.
				int data = card1LowPassTone > card2LowPassTone ? card1LowPassTone : card2LowPassTone;
				
				// start both with the same value, use the largest of the tone levels
				lastStep1 = data;
				lastStep2 = data;
				card1LowPassData = data;
				card2LowPassData = data;

				SetRdacData();
			}
			if (m_doBiDirectional == true)
				SetSameRdacVal(true);
			if (dir != SELECT.INIT_CNT)
				SetRdacData();
			return retVal;
		}
		private void SetRdacData()
		{
			// Set The RDAC's
			SetRDAC(Level.SELECT.CARD_A, card1LowPassData);
			if (m_doBiDirectional == true)
				SetRDAC(Level.SELECT.CARD_B, card2LowPassData);
			UpdateControlDataLvl();
		}

		/// <summary>
		/// Shows card A's data level in mV and, in bidirectional mode, card B's; scripted mode
		/// sends card A's only.
		/// </summary>
		private void UpdateControlDataLvl()
		{
			int mVolt = m_currentConn.configData.RdacVal(0, card1LowPassData);
			
			if (m_doDialog == true)
			{
				txtBoxDataA.Text = mVolt.ToString();
				if (m_doBiDirectional == true)
				{
					mVolt = m_currentConn.configData.RdacVal(1, card2LowPassData);
					txtBoxDataB.Text = mVolt.ToString();
				}
			}
			else
				m_currentConn.TestLevelMsgBox = mVolt.ToString();
		}
		
		/// <summary>
		/// Seeds every tone and data field of each card from the index matching its stored slot 5
		/// level, resets the step memory to 100, and blanks the margined level box until a new
		/// level is saved.
		/// </summary>
		private int InitStartRdacLevel()
		{
			txtBoxMrgLvl.Text = "---";

			int rdac0;
			int rdac1 = -1;
			int volLevel = m_currentConn.configData.VoutLevel(0, 5);
			
			rdac0 = m_currentConn.configData.FindRdacValue(0, ref volLevel);
			card1GoodData = rdac0;
			card1LowPassData = rdac0;
			card1GoodTone = rdac0;
			card1LowPassTone = rdac0;

			if (m_doBiDirectional == false)
			{
				volLevel = m_currentConn.configData.VoutLevel(1, 5);
				rdac1 = m_currentConn.configData.FindRdacValue(1, ref volLevel);
			}
			else
			{	
				// Set both to the same to start. card2 matches.
				SetSameRdacVal(false);
				rdac1 = card1LowPassTone;
			}
			card2GoodData = rdac1;
			card2LowPassData = rdac1;
			card2GoodTone = rdac1;
			card2LowPassTone = rdac1;

			lastStep1 = Level.START_LEVEL;
			lastStep2 = Level.START_LEVEL;

			return m_doBiDirectional == false ? rdac0 : rdac0 < rdac1 ? rdac0 : rdac1;
		}
		/// <summary>
		/// Tone display: card A's level times lvlfemAmpScale, card B's unscaled.
		/// </summary>
		private void UpdateControlToneLvl()
		{
			int mVolt = m_currentConn.configData.RdacVal(0, card1LowPassTone);

			if (m_doDialog)
			{
				txtBoxToneA.Text = (this.lvlfemAmpScale * mVolt).ToString();
				if (m_doBiDirectional == true)
				{
					mVolt = m_currentConn.configData.RdacVal(1, card2LowPassTone);
					txtBoxToneB.Text = mVolt.ToString();
				}
			}
			else
				m_currentConn.TestLevelMsgBox = (this.lvlfemAmpScale * mVolt).ToString();
		}
		/// <summary>
		/// Only sets the flag; the running search leaves at its next check, and the stored card A
		/// level is shown meanwhile.
		/// </summary>
		public void Stop()
		{
			m_Stop = true;
			SetMarginValueSelection();
		}
		#endregion

		#region Event Handlers
		private void rdoBtnSingle_Click(object sender, System.EventArgs e)
		{
			m_testAll = false;
		}

		/// <summary>
		/// Same as Stop, and re-enables Exit at once.
		/// </summary>
		private void btnStop_Click(object sender, System.EventArgs e)
		{
			m_Stop = true;
			SetMarginValueSelection();

			btnLvlExit.Enabled = true;
		}

		private void rdoBtnAll_CheckedChanged(object sender, System.EventArgs e)
		{
			m_testAll = true;
		}

		/// <summary>
		/// Accepts integer text only: empty counts as 0 and other text is ignored. Values above 100
		/// are clamped and the text rewritten, which raises this handler again with "100". The
		/// value goes to the first m_ConnsToTest connections.
		/// </summary>
		private void testLvlMargin_TextChanged(object sender, System.EventArgs e)
		{
			int value = 0;

			if (testLvlMargin.Text != "" && !int.TryParse(testLvlMargin.Text, out value))
				return;

			if (value > Level.START_LEVEL)
			{
				value = Level.START_LEVEL;
				testLvlMargin.Text = "100";
			}
			for (int idx = 0; idx < m_ConnsToTest; idx++)
			{
				switch (idx)
				{
					case 0:
						connection1.configData.MarginPercent = value;
						break;
					case 1:
						connection2.configData.MarginPercent = value;
						break;
					case 2:
						connection3.configData.MarginPercent = value;
						break;
				} 
			}
		}

		/// <summary>
		/// After the user confirms, copies the combo-selected connection's stored card A level to
		/// every other tested connection, sets m_SetSame and saves once.
		/// </summary>
		private void btnSetAll_Click(object sender, System.EventArgs e)
		{
			int set = 0;
			
			// SetConnection returns the index , sort of an error checker
			SetConnection(cmboStrtConn.SelectedIndex);
			// Sets the same value on all connections
			m_testVLevel = m_currentConn.configData.VoutLevel(0, 5);
			if (MessageBox.Show(string.Format("Use margined data level of {0} mV for all connectgions", m_testVLevel), "Margin Level",  MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				m_SetSame = true;
				// The selected connection skips itself inside SetTestLevel, and m_currentConn ends
				// on the last connection visited.
				for (set = 0; set < m_ConnsToTest; set++)
					SetTestLevel(true, set);
				configData.SaveCfgOptions();
			}
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			StartFindLevel();
		}
		public void StartFindLevel()
		{
			// Reset here so IsDone reads false as soon as this returns, before the posted
			// FindLevels runs.
			m_Stop = false;
			m_Done = false;
			m_SetSame = false;
			m_testVLevel = 0;
			txtBoxToneA.Text = "---";
			txtBoxToneB.Text = "---";
			txtBoxDataA.Text = "---"; 
			txtBoxDataB.Text = "---";

			// The search is posted to the dialog's own thread, where it touches its controls, and
			// keeps the UI responsive through Application.DoEvents. The caller polls IsDone.
			RunLevel findLvl = new RunLevel(FindLevels);
			BeginInvoke(findLvl);
		}
		/// <summary>
		/// Signature of FindLevels, used to post it with BeginInvoke.
		/// </summary>
		public delegate void RunLevel();

		/// <summary>
		/// Exit is disabled while a search runs.
		/// </summary>
		private void btnLvlExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Mirrors the checkbox into Bidirectional, which also shows or hides the port B fields.
		/// </summary>
		private void doBiDirection_CheckStateChanged(object sender, System.EventArgs e)
		{
			Bidirectional = doBiDirection.Checked;
		}

		#endregion

		#region Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose, not from the finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Level));
			this.GrpConnCtrl = new System.Windows.Forms.GroupBox();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnStart = new System.Windows.Forms.Button();
			this.grpTstLvlMrgn = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.testLvlMargin = new System.Windows.Forms.TextBox();
			this.grpConnSel = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnSetAll = new System.Windows.Forms.Button();
			this.cmboStrtConn = new System.Windows.Forms.ComboBox();
			this.rdoBtnSingle = new System.Windows.Forms.RadioButton();
			this.rdoBtnAll = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.doBiDirection = new System.Windows.Forms.CheckBox();
			this.label14 = new System.Windows.Forms.Label();
			this.mVportBData = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.mVportBTone = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.txtBoxDataB = new System.Windows.Forms.TextBox();
			this.txtBoxDataA = new System.Windows.Forms.TextBox();
			this.txtBoxToneB = new System.Windows.Forms.TextBox();
			this.txtBoxToneA = new System.Windows.Forms.TextBox();
			this.lblPortB = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtBoxMrgLvl = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtBoxState = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtBoxConn = new System.Windows.Forms.TextBox();
			this.btnLvlExit = new System.Windows.Forms.Button();
			this.GrpConnCtrl.SuspendLayout();
			this.grpTstLvlMrgn.SuspendLayout();
			this.grpConnSel.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// GrpConnCtrl
			// 
			this.GrpConnCtrl.Controls.Add(this.btnStop);
			this.GrpConnCtrl.Controls.Add(this.btnStart);
			this.GrpConnCtrl.Controls.Add(this.grpTstLvlMrgn);
			this.GrpConnCtrl.Controls.Add(this.grpConnSel);
			this.GrpConnCtrl.Location = new System.Drawing.Point(22, 9);
			this.GrpConnCtrl.Name = "GrpConnCtrl";
			this.GrpConnCtrl.Size = new System.Drawing.Size(187, 253);
			this.GrpConnCtrl.TabIndex = 0;
			this.GrpConnCtrl.TabStop = false;
			this.GrpConnCtrl.Text = "Connection Control";
			// 
			// btnStop
			// 
			this.btnStop.Location = new System.Drawing.Point(107, 217);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(50, 26);
			this.btnStop.TabIndex = 3;
			this.btnStop.Text = "Stop";
			this.btnStop.UseVisualStyleBackColor = true;
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(31, 217);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(50, 26);
			this.btnStart.TabIndex = 2;
			this.btnStart.Text = "Start";
			this.btnStart.UseVisualStyleBackColor = true;
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// grpTstLvlMrgn
			// 
			this.grpTstLvlMrgn.Controls.Add(this.label1);
			this.grpTstLvlMrgn.Controls.Add(this.testLvlMargin);
			this.grpTstLvlMrgn.Location = new System.Drawing.Point(18, 150);
			this.grpTstLvlMrgn.Name = "grpTstLvlMrgn";
			this.grpTstLvlMrgn.Size = new System.Drawing.Size(154, 55);
			this.grpTstLvlMrgn.TabIndex = 1;
			this.grpTstLvlMrgn.TabStop = false;
			this.grpTstLvlMrgn.Text = "Test Level Margin";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(75, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(15, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "%";
			// 
			// testLvlMargin
			// 
			this.testLvlMargin.Location = new System.Drawing.Point(34, 22);
			this.testLvlMargin.Name = "testLvlMargin";
			this.testLvlMargin.Size = new System.Drawing.Size(37, 20);
			this.testLvlMargin.TabIndex = 0;
			this.testLvlMargin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.testLvlMargin.TextChanged += new System.EventHandler(this.testLvlMargin_TextChanged);
			// 
			// grpConnSel
			// 
			this.grpConnSel.Controls.Add(this.label2);
			this.grpConnSel.Controls.Add(this.btnSetAll);
			this.grpConnSel.Controls.Add(this.cmboStrtConn);
			this.grpConnSel.Controls.Add(this.rdoBtnSingle);
			this.grpConnSel.Controls.Add(this.rdoBtnAll);
			this.grpConnSel.Location = new System.Drawing.Point(18, 19);
			this.grpConnSel.Name = "grpConnSel";
			this.grpConnSel.Size = new System.Drawing.Size(154, 125);
			this.grpConnSel.TabIndex = 0;
			this.grpConnSel.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(11, 70);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(86, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Start Connection";
			// 
			// btnSetAll
			// 
			this.btnSetAll.Location = new System.Drawing.Point(90, 91);
			this.btnSetAll.Name = "btnSetAll";
			this.btnSetAll.Size = new System.Drawing.Size(50, 23);
			this.btnSetAll.TabIndex = 3;
			this.btnSetAll.Text = "Set All";
			this.btnSetAll.UseVisualStyleBackColor = true;
			this.btnSetAll.Click += new System.EventHandler(this.btnSetAll_Click);
			// 
			// cmboStrtConn
			// 
			this.cmboStrtConn.FormattingEnabled = true;
			this.cmboStrtConn.Location = new System.Drawing.Point(14, 93);
			this.cmboStrtConn.Name = "cmboStrtConn";
			this.cmboStrtConn.Size = new System.Drawing.Size(57, 21);
			this.cmboStrtConn.TabIndex = 2;
			this.cmboStrtConn.SelectedIndexChanged += new System.EventHandler(this.cmboStrtConn_SelectedIndexChanged);
			// 
			// rdoBtnSingle
			// 
			this.rdoBtnSingle.AutoSize = true;
			this.rdoBtnSingle.Location = new System.Drawing.Point(14, 42);
			this.rdoBtnSingle.Name = "rdoBtnSingle";
			this.rdoBtnSingle.Size = new System.Drawing.Size(111, 17);
			this.rdoBtnSingle.TabIndex = 1;
			this.rdoBtnSingle.Text = "Single Connection";
			this.rdoBtnSingle.UseVisualStyleBackColor = true;
			this.rdoBtnSingle.Click += new System.EventHandler(this.rdoBtnSingle_Click);
			// 
			// rdoBtnAll
			// 
			this.rdoBtnAll.AutoSize = true;
			this.rdoBtnAll.Checked = true;
			this.rdoBtnAll.Location = new System.Drawing.Point(13, 19);
			this.rdoBtnAll.Name = "rdoBtnAll";
			this.rdoBtnAll.Size = new System.Drawing.Size(98, 17);
			this.rdoBtnAll.TabIndex = 0;
			this.rdoBtnAll.TabStop = true;
			this.rdoBtnAll.Text = "All Connections";
			this.rdoBtnAll.UseVisualStyleBackColor = true;
			this.rdoBtnAll.CheckedChanged += new System.EventHandler(this.rdoBtnAll_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.groupBox1);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.txtBoxMrgLvl);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.txtBoxState);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.txtBoxConn);
			this.groupBox2.Location = new System.Drawing.Point(216, 9);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(259, 252);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Find Level Status";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.doBiDirection);
			this.groupBox1.Controls.Add(this.label14);
			this.groupBox1.Controls.Add(this.mVportBData);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.mVportBTone);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.txtBoxDataB);
			this.groupBox1.Controls.Add(this.txtBoxDataA);
			this.groupBox1.Controls.Add(this.txtBoxToneB);
			this.groupBox1.Controls.Add(this.txtBoxToneA);
			this.groupBox1.Controls.Add(this.lblPortB);
			this.groupBox1.Location = new System.Drawing.Point(14, 101);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(233, 142);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Find Level Outputs";
			// 
			// doBiDirection
			// 
			this.doBiDirection.AutoSize = true;
			this.doBiDirection.Enabled = false;
			this.doBiDirection.Location = new System.Drawing.Point(108, 19);
			this.doBiDirection.Name = "doBiDirection";
			this.doBiDirection.Size = new System.Drawing.Size(88, 17);
			this.doBiDirection.TabIndex = 8;
			this.doBiDirection.Text = "Bi-Directional";
			this.doBiDirection.UseVisualStyleBackColor = true;
			this.doBiDirection.CheckStateChanged += new System.EventHandler(this.doBiDirection_CheckStateChanged);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(190, 71);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(22, 13);
			this.label14.TabIndex = 11;
			this.label14.Text = "mV";
			// 
			// mVportBData
			// 
			this.mVportBData.AutoSize = true;
			this.mVportBData.Location = new System.Drawing.Point(190, 105);
			this.mVportBData.Name = "mVportBData";
			this.mVportBData.Size = new System.Drawing.Size(22, 13);
			this.mVportBData.TabIndex = 12;
			this.mVportBData.Text = "mV";
			this.mVportBData.Visible = false;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(105, 71);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(22, 13);
			this.label12.TabIndex = 9;
			this.label12.Text = "mV";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(140, 49);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(30, 13);
			this.label9.TabIndex = 6;
			this.label9.Text = "Data";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(22, 71);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(14, 13);
			this.label10.TabIndex = 7;
			this.label10.Text = "A";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(59, 49);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(32, 13);
			this.label8.TabIndex = 5;
			this.label8.Text = "Tone";
			// 
			// mVportBTone
			// 
			this.mVportBTone.AutoSize = true;
			this.mVportBTone.Location = new System.Drawing.Point(105, 105);
			this.mVportBTone.Name = "mVportBTone";
			this.mVportBTone.Size = new System.Drawing.Size(22, 13);
			this.mVportBTone.TabIndex = 10;
			this.mVportBTone.Text = "mV";
			this.mVportBTone.Visible = false;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(17, 49);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(26, 13);
			this.label7.TabIndex = 4;
			this.label7.Text = "Port";
			// 
			// txtBoxDataB
			// 
			this.txtBoxDataB.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxDataB.Location = new System.Drawing.Point(133, 102);
			this.txtBoxDataB.Name = "txtBoxDataB";
			this.txtBoxDataB.ReadOnly = true;
			this.txtBoxDataB.Size = new System.Drawing.Size(53, 20);
			this.txtBoxDataB.TabIndex = 3;
			this.txtBoxDataB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtBoxDataB.Visible = false;
			// 
			// txtBoxDataA
			// 
			this.txtBoxDataA.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxDataA.Location = new System.Drawing.Point(133, 67);
			this.txtBoxDataA.Name = "txtBoxDataA";
			this.txtBoxDataA.ReadOnly = true;
			this.txtBoxDataA.Size = new System.Drawing.Size(53, 20);
			this.txtBoxDataA.TabIndex = 2;
			this.txtBoxDataA.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// txtBoxToneB
			// 
			this.txtBoxToneB.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxToneB.Location = new System.Drawing.Point(49, 102);
			this.txtBoxToneB.Name = "txtBoxToneB";
			this.txtBoxToneB.ReadOnly = true;
			this.txtBoxToneB.Size = new System.Drawing.Size(53, 20);
			this.txtBoxToneB.TabIndex = 1;
			this.txtBoxToneB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtBoxToneB.Visible = false;
			// 
			// txtBoxToneA
			// 
			this.txtBoxToneA.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxToneA.Location = new System.Drawing.Point(49, 68);
			this.txtBoxToneA.Name = "txtBoxToneA";
			this.txtBoxToneA.ReadOnly = true;
			this.txtBoxToneA.Size = new System.Drawing.Size(53, 20);
			this.txtBoxToneA.TabIndex = 0;
			this.txtBoxToneA.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// lblPortB
			// 
			this.lblPortB.AutoSize = true;
			this.lblPortB.Location = new System.Drawing.Point(22, 105);
			this.lblPortB.Name = "lblPortB";
			this.lblPortB.Size = new System.Drawing.Size(14, 13);
			this.lblPortB.TabIndex = 8;
			this.lblPortB.Text = "B";
			this.lblPortB.Visible = false;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(128, 73);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(22, 13);
			this.label6.TabIndex = 6;
			this.label6.Text = "mV";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(11, 66);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(59, 32);
			this.label5.TabIndex = 5;
			this.label5.Text = "Margined Test Level";
			// 
			// txtBoxMrgLvl
			// 
			this.txtBoxMrgLvl.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxMrgLvl.Location = new System.Drawing.Point(76, 70);
			this.txtBoxMrgLvl.Name = "txtBoxMrgLvl";
			this.txtBoxMrgLvl.ReadOnly = true;
			this.txtBoxMrgLvl.Size = new System.Drawing.Size(48, 20);
			this.txtBoxMrgLvl.TabIndex = 4;
			this.txtBoxMrgLvl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(81, 21);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(32, 13);
			this.label4.TabIndex = 3;
			this.label4.Text = "State";
			// 
			// txtBoxState
			// 
			this.txtBoxState.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxState.Location = new System.Drawing.Point(75, 38);
			this.txtBoxState.Name = "txtBoxState";
			this.txtBoxState.ReadOnly = true;
			this.txtBoxState.Size = new System.Drawing.Size(121, 20);
			this.txtBoxState.TabIndex = 2;
			this.txtBoxState.Text = "--";
			this.txtBoxState.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(11, 20);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(61, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "Connection";
			// 
			// txtBoxConn
			// 
			this.txtBoxConn.BackColor = System.Drawing.SystemColors.Window;
			this.txtBoxConn.Location = new System.Drawing.Point(14, 38);
			this.txtBoxConn.Name = "txtBoxConn";
			this.txtBoxConn.ReadOnly = true;
			this.txtBoxConn.Size = new System.Drawing.Size(45, 20);
			this.txtBoxConn.TabIndex = 0;
			this.txtBoxConn.Text = "1";
			this.txtBoxConn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// btnLvlExit
			// 
			this.btnLvlExit.Location = new System.Drawing.Point(223, 269);
			this.btnLvlExit.Name = "btnLvlExit";
			this.btnLvlExit.Size = new System.Drawing.Size(50, 26);
			this.btnLvlExit.TabIndex = 3;
			this.btnLvlExit.Text = "Exit";
			this.btnLvlExit.UseVisualStyleBackColor = true;
			this.btnLvlExit.Click += new System.EventHandler(this.btnLvlExit_Click);
			// 
			// Level
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(494, 301);
			this.ControlBox = false;
			this.Controls.Add(this.btnLvlExit);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.GrpConnCtrl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Level";
			this.Text = "Auto Find Test Level(s)";
			this.GrpConnCtrl.ResumeLayout(false);
			this.grpTstLvlMrgn.ResumeLayout(false);
			this.grpTstLvlMrgn.PerformLayout();
			this.grpConnSel.ResumeLayout(false);
			this.grpConnSel.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

	}
}
