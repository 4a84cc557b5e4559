/*
 * Handles the main form's receive-test options: connection speed, peak versus differential
 * amplitude display, default and per-connector output levels, port selection, GPIB commands, scope
 * calibration and the automatic level search. Values read back from connector config data are
 * multiplied by ampScale (2 for peak, 1 for diff) for display, and btnSetAllDflts_Click halves a
 * peak entry before using it. The flags m_doUpdate and m_BERTLvlChange are shared between the
 * text-change handlers and the default-level buttons. Calibration runs AutoCal, which steps RDAC
 * settings and reads the scope through TakeMeasurement, then VerifyCal. A Program entry point
 * starts the form, and portPolling updates an elapsed-time box every POLL_DELAY milliseconds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using NationalInstruments.VisaNS;
using System.Resources;
using lantaVel;

namespace sqtMain
{
    /// <summary>
    /// The frmMain form.
    /// </summary>
    public partial class frmMain : Form
	{

		/// <summary>
		/// Stores S200 as the receive connection speed for each of the first m_PortsToTest ports
		/// and checks its menu item. SetConnectionSpeed is called only when SQTModActive is set and
		/// UUTisConnected returns false; with SQTModActive clear, result stays true and no speed is
		/// sent. The wait cursor and update label bracket the work.
		/// </summary>
		private void rxConSpdS200_MouseUp(object sender, MouseEventArgs e)
		{
            bool result = true;
			Cursor = Cursors.WaitCursor;
			labelConnSpdUpdate.Visible = true;
            for (int index = 0; index < m_PortsToTest; index++)
                cfgData.RxConnectionSpeed(index, LantaVel.CONN_SPEEDK.SPEEDk_S200);

			tstSpdS200.Checked = true;
			// Set connection speed
            if (SQTModActive)
                result = UUTisConnected();
            if (!result)
            {
                SetConnectionSpeed(LantaVel.CONN_SPEEDK.SPEEDk_S200, true);
            }
			Cursor = Cursors.Default;
			labelConnSpdUpdate.Visible = false;
		}

		/// <summary>
		/// Same sequence as the S200 handler, with the S400 speed and menu item.
		/// </summary>
		private void rxConSpdS400_MouseUp(object sender, MouseEventArgs e)
		{
            bool result = true; 
			Cursor = Cursors.WaitCursor;
			labelConnSpdUpdate.Visible = true;
            for (int index = 0; index < m_PortsToTest; index++)
                cfgData.RxConnectionSpeed(index, LantaVel.CONN_SPEEDK.SPEEDk_S400);

			tstSpdS400.Checked = true;
			// Set connection speed
            if (SQTModActive)
                result = UUTisConnected();

            if (!result)
            {
                SetConnectionSpeed(LantaVel.CONN_SPEEDK.SPEEDk_S400, true);
            }
			labelConnSpdUpdate.Visible = false;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Same sequence as the S200 handler, with the S800 speed and menu item.
		/// </summary>
		private void rxConSpdS800_MouseUp(object sender, MouseEventArgs e)
		{
            bool result = true; 
			Cursor = Cursors.WaitCursor;
			labelConnSpdUpdate.Visible = true;
            for (int index = 0; index < m_PortsToTest; index++)
                cfgData.RxConnectionSpeed(index, LantaVel.CONN_SPEEDK.SPEEDk_S800);

			tstSpdS800.Checked = true;
			// Set connection speed
            if (SQTModActive)
                result = UUTisConnected();

            if (!result)
            {
                SetConnectionSpeed(LantaVel.CONN_SPEEDK.SPEEDk_S800, true);
            }

			labelConnSpdUpdate.Visible = false;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Switches the display to peak: ampScale 2 goes to cfgData, and each level box holding a
		/// whole number is doubled, e.g. 250 becomes 500.
		/// </summary>
		private void peakAmplitude_MouseUp(object sender, MouseEventArgs e)
		{
			ampScale = 2;
            cfgData.setAmplitudeMode(ampScale);
			// A box that holds no whole number is left as it is. The txtLvlConn boxes copy the
			// doubled results.
			int lvl;
			if (int.TryParse(txtBoxCon1MvLvl.Text, out lvl)) txtBoxCon1MvLvl.Text = (lvl * 2).ToString();
			if (int.TryParse(txtBoxCon2MvLvl.Text, out lvl)) txtBoxCon2MvLvl.Text = (lvl * 2).ToString();
			if (int.TryParse(txtBoxCon3MvLvl.Text, out lvl)) txtBoxCon3MvLvl.Text = (lvl * 2).ToString();
			if (int.TryParse(txtBoxDfltLevel.Text, out lvl)) txtBoxDfltLevel.Text = (lvl * 2).ToString();
			txtLvlConn1.Text = txtBoxCon1MvLvl.Text;
			txtLvlConn2.Text = txtBoxCon2MvLvl.Text;
			txtLvlConn3.Text = txtBoxCon3MvLvl.Text;
			qSQT.vtgAmp = String.Format("Peak");
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Integer division halves each box, so an odd value loses its remainder: 501 becomes 250,
		/// and a later switch back to peak shows 500.
		/// </summary>
		private void diffAmplitude_MouseUp(object sender, MouseEventArgs e)
		{
			// Update all RDAC settings to div by 2.
			ampScale = 1;
            cfgData.setAmplitudeMode(ampScale);
			int lvl;
			if (int.TryParse(txtBoxCon1MvLvl.Text, out lvl)) txtBoxCon1MvLvl.Text = (lvl / 2).ToString();
			if (int.TryParse(txtBoxCon2MvLvl.Text, out lvl)) txtBoxCon2MvLvl.Text = (lvl / 2).ToString();
			if (int.TryParse(txtBoxCon3MvLvl.Text, out lvl)) txtBoxCon3MvLvl.Text = (lvl / 2).ToString();
			if (int.TryParse(txtBoxDfltLevel.Text, out lvl)) txtBoxDfltLevel.Text = (lvl / 2).ToString();
			qSQT.vtgAmp = String.Format("Diff");
			txtLvlConn1.Text = txtBoxCon1MvLvl.Text;
			txtLvlConn2.Text = txtBoxCon2MvLvl.Text;
			txtLvlConn3.Text = txtBoxCon3MvLvl.Text;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Applies the default-level box to every tested connector. It runs only after
		/// txtBoxDfltLevel_TextChanged has set m_BERTLvlChange and only when the box holds a whole
		/// number. m_doUpdate is cleared first and set again at the end, so on either early return
		/// it stays false.
		/// </summary>
		private void btnSetAllDflts_Click(object sender, EventArgs e)
		{
			// Apply the default levels to all connector tabs.
			int origVoutLevel = 0;
			int level = 0;
			int rdacValue = 0;
			m_doUpdate = false;

			// See if the change should be ignored
			if(m_BERTLvlChange == false)
				return;

			if (!int.TryParse(txtBoxDfltLevel.Text, out level))
				return;
			// A peak entry is halved to the value that the clamp and RDAC search work with, e.g.
			// 600 in peak mode becomes 300. The result is then clamped to the range m_LowestLvl to
			// m_HighestLvl.
			if (rdoPeakAmplitude.Checked)
			{
				ampScale = 2;
				level /= 2;
			}
			else
			{
				ampScale = 1;
			}

			// Check for valid output level
			if(m_LowestLvl > level)
				level = m_LowestLvl;
			else if(m_HighestLvl < level)
				level = m_HighestLvl;

			// FindRdacValue takes origVoutLevel by ref and may overwrite it, so it is reset from
			// the clamped level on every pass. The RDAC setting it returns, and the possibly
			// adjusted level, are stored at index 5 for the one-based connector index + 1.
			for (int index = 0; index <= (m_PortsToTest - 1); index++)
			{
				origVoutLevel = level;
				rdacValue = PortConfigData(index).FindRdacValue(0, ref origVoutLevel);
				UpdateConnTestLevel(index + 1, 5, rdacValue, origVoutLevel);

				switch (index)
				{
					case 0:
						// Above 240 mV the box shows the RDAC table's voltage for the chosen
						// setting, not the requested level. Either value is multiplied by ampScale
						// for display.
						txtBoxCon1MvLvl.Text = ((origVoutLevel > 240) ? (ampScale * PortConfigData(0).RdacVal(0, rdacValue)) : (ampScale * origVoutLevel)).ToString();
						txtLvlConn1.Text = txtBoxCon1MvLvl.Text;
						trkBarCalConn1.Value = rdacValue;
						break;
					case 1:
						txtBoxCon2MvLvl.Text = ((origVoutLevel > 240) ? (ampScale * PortConfigData(1).RdacVal(0, rdacValue)) : (ampScale * origVoutLevel)).ToString();							txtLvlConn2.Text = txtBoxCon2MvLvl.Text;
						trkBarCalConn2.Value = rdacValue;
						break;
					case 2:
						txtBoxCon3MvLvl.Text = ((origVoutLevel > 240) ? (ampScale * PortConfigData(2).RdacVal(0, rdacValue)) : (ampScale * origVoutLevel)).ToString();
						txtLvlConn3.Text = txtBoxCon3MvLvl.Text;
						trkBarCalConn3.Value = rdacValue;
						break;
				}
			}
			// The default box is rewritten with the clamped level times ampScale. For example, if
			// m_HighestLvl were 400, a peak entry of 2000 would halve to 1000, clamp to 400 and
			// show as 800. The slider after this line is inverted against MAXRCVSLIDER and uses
			// the RDAC value found for the last port in the loop.
			txtBoxDfltLevel.Text = (ampScale * level).ToString();
			lblMV.Text = level.ToString() + "mV";
			// Update the scroll bar
			trackBarCustom.Value = MAXRCVSLIDER - rdacValue;
			m_doUpdate = true;
			// Writing txtBoxDfltLevel above raised its TextChanged handler, which set
			// m_BERTLvlChange. Clearing the flag here means the next click does nothing until the
			// box is edited again.
			m_BERTLvlChange = false;
		}

		/// <summary>
		/// Runs DoCalReset at index 5 (the slot btnSetAllDflts_Click writes) for the one-based
		/// connectors 1 to m_PortsToTest, with m_doUpdate held false meanwhile. The default box
		/// then copies connector 1's box, and the slider takes the selected config's index-5 RDAC
		/// value, inverted against MAXRCVSLIDER.
		/// </summary>
		private void btnResetAllDflts_Click(object sender, EventArgs e)
		{
			m_doUpdate = false;
			for (int index = 1; index <= m_PortsToTest; index++)
			{
				DoCalReset(index, 5);
			}
			// Update the amplitude text
			txtBoxDfltLevel.Text = txtBoxCon1MvLvl.Text;
			trackBarCustom.Value = MAXRCVSLIDER - GetConfigDataSel().RdacCalGet(0, 5);
			m_doUpdate = true;
		}

		private void txtBoxDfltLevel_TextChanged(object sender, EventArgs e)
		{
			// Empty text is replaced by "0", which raises this handler again and marks the level
			// as changed. Text that is not a whole number is not capped.
			if (txtBoxDfltLevel.Text != "")
			{
				int lvl;
				// The cap is the highest level in display units; e.g. with ampScale 2 and an
				// m_HighestLvl of 400, anything above 800 becomes 800. Rewriting the box raises
				// this handler again with the capped value.
				if (int.TryParse(txtBoxDfltLevel.Text, out lvl) && lvl > ampScale * m_HighestLvl)
					txtBoxDfltLevel.Text = (ampScale * m_HighestLvl).ToString();
				m_BERTLvlChange = true;
			}
			else
				txtBoxDfltLevel.Text = "0";
		}

		/// <summary>
		/// Sends txtGpibCmd through qSQT.viChannel in the mode of the checked radio button. Exec,
		/// Meas and Read return text, which goes to the debug output when not empty. Execpoke also
		/// passes repTx and the sheet and cell fields, and only its byte count is logged. Write
		/// returns nothing. With no radio checked, nothing is sent.
		/// </summary>
		private void btnGpibCmd_Click(object sender, EventArgs e)
		{
			string responceMessage = "";

            if (rdoGpibExe.Checked)
            {
                responceMessage = qSQT.viChannel.Exec(txtGpibCmd.Text);
            }
            else if (rdoGpibMeas.Checked)
            {
                responceMessage = qSQT.viChannel.Meas(txtGpibCmd.Text);
            }
            else if (rdoGpibExePoke.Checked)
            {
                int nbytes = qSQT.viChannel.Execpoke(txtGpibCmd.Text, qSQT.repTx, txtSheetName.Text, txtCellLoc.Text);
                Debug.WriteLine("Number of bytes returned: " + nbytes);
                return;
            }
            else if (rdoGpibWrt.Checked)
            {
                qSQT.viChannel.Write(txtGpibCmd.Text);
                return;
            }
            else if (rdoGpibRead.Checked)
            {
                responceMessage = qSQT.viChannel.Read();
            }

            if (responceMessage != "")
                Debug.WriteLine(responceMessage);
		}

		/// <summary>
		/// Only the poke mode uses the sheet and cell fields, so every other GPIB mode radio
		/// disables grpGpibParms.
		/// </summary>
		private void rdoGpibExe_Click(object sender, EventArgs e)
		{
			grpGpibParms.Enabled = false;
		}

		private void rdoGpibMeas_Click(object sender, EventArgs e)
		{
			grpGpibParms.Enabled = false;
		}

		private void rdoGpibExePoke_Click(object sender, EventArgs e)
		{
			grpGpibParms.Enabled = true;
		}

		private void rdoGpibWrt_Click(object sender, EventArgs e)
		{
			grpGpibParms.Enabled = false;
		}

		private void rdoGpibRead_Click(object sender, EventArgs e)
		{
			grpGpibParms.Enabled = false;
		}

		/// <summary>
		/// The change is kept only if TestForConnectedPorts still accepts the selection. The
		/// all-ports box is then cleared, the indicator turns green only when this port is checked
		/// and a UUT is connected, the receive box follows, and rcvChkAllPorts_Click is rerun with
		/// null arguments. A rejected uncheck is undone by rechecking, which raises this handler
		/// again.
		/// </summary>
		private void chkTstP0_CheckedChanged(object sender, EventArgs e)
		{
			if (TestForConnectedPorts())
			{
				// Handle the case where all ports were tested
				rcvChkAllPorts.Checked = false;
				pbConnD1.BackColor = (chkTstP0.Checked && m_UUTConnected) ? colorConnected : colorDisabled;
				rcvChkPort0.Checked = chkTstP0.Checked ? true : false;
				rcvChkAllPorts_Click(null, null);
			}
			else
				chkTstP0.Checked = true;	// Require at least 2 ports connected.
		}

		/// <summary>
		/// Same handling as chkTstP0_CheckedChanged, for port 1 and its indicator pbConnD2.
		/// </summary>
		private void chkTstP1_CheckedChanged(object sender, EventArgs e)
		{
			if (TestForConnectedPorts())
			{
				// Handle the case where all ports were tested
				rcvChkAllPorts.Checked = false;
				pbConnD2.BackColor = (chkTstP1.Checked && m_UUTConnected) ? colorConnected : colorDisabled;
				rcvChkPort1.Checked = chkTstP1.Checked ? true : false;
				rcvChkAllPorts_Click(null, null);
			}
			else
				chkTstP1.Checked = true;	// Require at least 2 ports connected.
		}

		/// <summary>
		/// Port 2 is handled only outside two-port mode. In two-port mode, or when the check fails,
		/// the box is forced to the opposite of rdbtn2Ports: unchecked for a two-port setup,
		/// checked otherwise.
		/// </summary>
		private void chkTstP2_CheckedChanged(object sender, EventArgs e)
		{
			if (!rdbtn2Ports.Checked && TestForConnectedPorts())
			{
				// Handle the case where all ports were tested
				rcvChkAllPorts.Checked = false;
				pbConnD3.BackColor = (chkTstP2.Checked && m_UUTConnected) ? colorConnected : colorDisabled;
				rcvChkPort2.Checked = chkTstP2.Checked ? true : false;
				rcvChkAllPorts_Click(null, null);
			}
			else
				chkTstP2.Checked = !rdbtn2Ports.Checked;	// Require at least 2 ports connected.
		}

		/// <summary>
		/// Keeps the transmit box in step with this receive box. Changing chkTstP0 runs its
		/// handler, which sets rcvChkPort0 to the value it already has, so no further event
		/// follows. If the selection check fails, the box is rechecked.
		/// </summary>
		private void rcvChkPort0_CheckedChanged(object sender, EventArgs e)
		{
			if (TestForConnectedPorts())
			{
				if (!chkTstP0.Checked && rcvChkPort0.Checked)
					chkTstP0.Checked = true; // Active the transmit port
				else if (chkTstP0.Checked && !rcvChkPort0.Checked)
				{
					chkTstP0.Checked = false; // Remove connection
				}

			}
			else
				rcvChkPort0.Checked = true;
		}

		/// <summary>
		/// Same pairing as rcvChkPort0_CheckedChanged, for port 1.
		/// </summary>
		private void rcvChkPort1_CheckedChanged(object sender, EventArgs e)
		{
			if (TestForConnectedPorts())
			{
				if (!chkTstP1.Checked && rcvChkPort1.Checked)
					chkTstP1.Checked = true;
				else if (chkTstP1.Checked && !rcvChkPort1.Checked)
				{
					chkTstP1.Checked = false;
				}
			}
			else
				rcvChkPort1.Checked = true;
		}

		/// <summary>
		/// Same pairing as rcvChkPort0_CheckedChanged, for port 2.
		/// </summary>
		private void rcvChkPort2_CheckedChanged(object sender, EventArgs e)
		{
			if (TestForConnectedPorts())
			{
				if (!chkTstP2.Checked && rcvChkPort2.Checked)
					chkTstP2.Checked = true;
				else if (chkTstP2.Checked && !rcvChkPort2.Checked)
				{
					chkTstP2.Checked = false;
				}
			}
			else
				rcvChkPort2.Checked = true;
		}

		
		/// <summary>
		/// Reads the boxes' current states, which in the CheckedChanged handlers already include
		/// the new value. The three pairwise ORs all hold only when at most one transmit box is
		/// clear. Example: P0 and P2 checked with P1 clear passes, while only P2 checked fails on
		/// P0 or P1 and shows the warning.
		/// </summary>
		private bool TestForConnectedPorts()
		{
			bool result = true;

			if (rcvChkAllPorts.Checked || (chkTstP0.Checked && chkTstP1.Checked && chkTstP2.Checked))
				return result;

            if (!(((chkTstP0.Checked || chkTstP1.Checked) && (chkTstP0.Checked || chkTstP2.Checked) &&
                (chkTstP1.Checked || chkTstP2.Checked))))
			{
				MessageBox.Show("Need two connected ports in order to test", "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Remove(14, 1) drops the character at position 14. Each rewrite raises this handler
		/// again, so a longer paste is trimmed one character per event until only the first 14
		/// characters remain.
		/// </summary>
		private void txtBERTUUT_TextChanged(object sender, EventArgs e)
		{

			// Don't allow more than 14 characters
			if (txtBERTUUT.Text.Length > 14)
			{
				// remove the added character
				string tmpStr = txtBERTUUT.Text.Remove(14, 1);
				txtBERTUUT.Text = tmpStr;
			}
		}

		/// <summary>
		/// Same 14-character limit and repeated trimming as txtBERTUUT_TextChanged.
		/// </summary>
		private void txtRunLabel_TextChanged(object sender, EventArgs e)
		{
			// Don't allow more than 14 characters
			if (txtRunLabel.Text.Length > 14)
			{
				// remove the added character
				string tmpStr = txtRunLabel.Text.Remove(14, 1);
				txtRunLabel.Text = tmpStr;
			}
		}


		/// <summary>
		/// Splits the scope's comma-separated measurement results and takes the fifth field; e.g.
		/// 0.6 gives 600 mV, returned as 300. A reply with fewer than five fields, or a non-numeric
		/// fifth field, throws; TakeMeasurement turns that into -1.
		/// </summary>
		private double ReadScopeMeasurement()
		{
			string qResult;
			qResult = qSQT.viChannel.mbSession.Query(":MEASure:RESults?");

			string s = qResult;
			string[] tmpArray;
			char[] delimiterChars = { ','};

			tmpArray = s.Split(delimiterChars);

			double amp = Convert.ToDouble(tmpArray[4]) * 1000;		// Coverting from volts to millivolts
			return amp / 2;
		}

		/// <summary>
		/// Takes each reading in two steps. A coarse read is made at 300 mV per division. The scale
		/// is then set to that reading divided by 2.5, but not below MAX_OUT_DELTA, and read again
		/// after POLL_DELAY ms. For example, a first reading of 400 gives a 160 mV scale for the
		/// second read.
		/// </summary>
		private double TakeMeasurement()
		{
			double dBuff;
			int vScale = 300;
			bool retry = false;
			int tries = 0;

			do
			{

				try
				{
					// Make initial query with a large measurement span.
					qSQT.viChannel.mbSession.Write(":CHANnel1:SCALe " + 300 + "E-3");
					Thread.Sleep(150);			// Delay for 150 miliseconds
					double dTemp = ReadScopeMeasurement();
					vScale = (int)(dTemp / 2.5);
					// Make sure scale isnt too small so AUTOSCALE has headroom to reduce noise sensitivity!
					if (vScale < MAX_OUT_DELTA)
					{
						vScale = MAX_OUT_DELTA;
					}
					// second measurement at same setting as poke.
					qSQT.viChannel.mbSession.Write(":CHANnel1:SCALe " + vScale + "E-3");
					Thread.Sleep(POLL_DELAY);
					dBuff = ReadScopeMeasurement();
					// Both reads repeat while the result is outside 0 to 1000 mV, at most
					// MAX_MEAS_TRIES times. A reading still outside it, or any exception, gives
					// -1, which callers check as the failure value.
					if (dBuff < 0 || dBuff > 1000)
						retry = true;
					else
						retry = false;
				}
				catch (Exception)
				{
					return -1;
				}
			} while (retry && ++tries < MAX_MEAS_TRIES);

			return retry ? -1 : dBuff;
		}

		/// <summary>
		/// Checks five target levels from 650 down to 200 mV. Each is turned into an RDAC setting,
		/// stored at index 5 and measured. connNum is one-based, hence connNum - 1 for
		/// PortConfigData. FindRdacValue may adjust the entry in vOut through ref, and the results
		/// list shows that adjusted target. The first -1 reading shows a message and returns false.
		/// </summary>
		private bool VerifyCal(int connNum)
		{
			int[] vOut = { Convert.ToUInt16(650), Convert.ToUInt16(500), Convert.ToUInt16(400), Convert.ToUInt16(300), Convert.ToUInt16(200) };
			int[] dscope = new int[vOut.Length];
			string resultMessage = "Results: \n\r";

			for (int index = 0; index < vOut.Length; index++)
			{
				// Set to current RDAC setting and then take measurement
				int rdacValue = PortConfigData(connNum - 1).FindRdacValue(0, ref vOut[index]);
				UpdateConnTestLevel(connNum, 5, rdacValue, vOut[index]);

				dscope[index] = (int)TakeMeasurement();
				// Check for an error
				if (dscope[index] == -1)
				{
					MessageBox.Show("Calibration failed! - Make sure cal setup is loaded and trigger level set correctly");
					return false;
				}
				else
				{
					// Update results message
					resultMessage += vOut[index] + "mv = " + dscope[index] + "mv\n\r";
				}
			}

			MessageBox.Show(resultMessage);
			return true;
		}

		/// <summary>
		/// Needs an open scope session. It selects channel 1 as the measurement source and requires
		/// the exact reply "CHAN1,CHAN1\n". For indexes 0 to 4, cfgData.setRDACLevel sets the level
		/// and returns a value, and UpdateConnTestLevel stores that value with the scope reading at
		/// the same index. Any -1 reading returns false; otherwise VerifyCal's result is returned.
		/// </summary>
		private bool AutoCal(int connNum)
		{
			if (qSQT.viChannel.mbSession != null)
			{
				// Make sure the Channel 1 is selected as the measurement source
				qSQT.viChannel.mbSession.Write(":MEASure:SOURce CHANnel1");
				string responce = qSQT.viChannel.mbSession.Query(":MEASure:SOURce?");

				if (responce != "CHAN1,CHAN1\n")
				{
					MessageBox.Show("Unable to select channel 1");
					return false;
				}

				int newVltVal = 0;
				int dscope;

				for (int index = 0; index < 5; index++)
				{
					newVltVal = cfgData.setRDACLevel(index, connNum);
					dscope = (int)TakeMeasurement();

					if (dscope == -1)
					{
						MessageBox.Show("Calibration failed! - Make sure cal setup is loaded and trigger level set correctly");
						return false;
					}
					UpdateConnTestLevel(connNum, index, newVltVal, dscope);
				}
			}
			else
			{
				MessageBox.Show("Scope not found! - Initialize scope first before attempting auto cal");
				return false;
			}
			return VerifyCal(connNum);
		}

		/// <summary>
		/// Opens the level-search dialog modally. Without all ports selected, InitFindLevelPorts
		/// chooses the active port; otherwise port 1 is used. sitTestState is 2 when port 1 is
		/// tested without port 2, and 3 otherwise. sitStart is true when port 1 is not tested.
		/// After the dialog closes, SetOutputLevels copies the found levels into the form.
		/// </summary>
		private void btnAutoFind_Click(object sender, EventArgs e)
		{
            int activePort = 0;
            int sitTestState = 0;
            bool sitStart = false;

            if (!rcvChkAllPorts.Checked)
            {
                activePort = InitFindLevelPorts();
            }
            else
                activePort = 1;

            // The Level object is created once and reused. Whichever of this handler and
            // btnAutoSet_Click runs first creates it, so its first constructor argument is null or
            // the form depending on that order.
            if (findLevel == null)
                findLevel = new LantaVel.Level(null, ref btnAutoSet, cfgData, 
                    m_PortsToTest, ref Connector1, ref Connector2, ref Connector3);

			if (findLevel != null)
			{
                findLevel.lvlfemAmpScale = ampScale;

                sitTestState = ((chkTstP1.Checked == true) && (chkTstP2.Checked == false)) ? 2 : 3;
                sitStart = (chkTstP1.Checked == false) ? true : false;
					
                findLevel.InitConnections(null, chkTstP0.Checked, chkTstP1.Checked, chkTstP2.Checked);
                findLevel.StartStopConns(activePort, sitTestState, sitStart);

                findLevel.ShowDialog();

                SetOutputLevels();
			}
		}

		/// <summary>
		/// Calls SetConnection for the first checked transmit box, in the order P0, P1, P2, and
		/// returns the one-based port number. When only P2 is checked, it sets connection 3 but
		/// returns 0. With none checked, it returns 0 and sets nothing.
		/// </summary>
		private int InitFindLevelPorts()
		{
			int activePort = 0;

			if (chkTstP0.Checked)
			{
				SetConnection(1);
                activePort = 1;
			}
			else if (chkTstP1.Checked)
			{
				SetConnection(2);
                activePort = 2;
			}
			else if (chkTstP2.Checked)
				SetConnection(3);

			return activePort;
		}

		/// <summary>
		/// Sets the select connector tabs output level text boxes
		/// </summary>
		private void SetOutputLevels()
		{
			// The default box takes the dialog's MarginLevel times ampScale. That raises
			// txtBoxDfltLevel_TextChanged and marks the level as changed. The margin box takes
			// TestMargin only while the dialog reports itself active. Connector 3 is shown and set
			// only for a three-port device with a Connector3 object, and DoEvents lets the form
			// repaint before returning.
			if (findLevel != null)
			{
                txtBoxDfltLevel.Text = (ampScale * findLevel.MarginLevel).ToString();
                if (findLevel.DialogActive == true)
                    txtMargin.Text = findLevel.TestMargin;
            }
			// Display the new levels
			txtBoxCon1MvLvl.Text = (ampScale * Connector1.configData.VoutLevel(0, 5)).ToString();
			txtLvlConn1.Text = txtBoxCon1MvLvl.Text;
			txtBoxCon2MvLvl.Text = (ampScale * Connector2.configData.VoutLevel(0, 5)).ToString();
			txtLvlConn2.Text = txtBoxCon2MvLvl.Text;

            Connector1.SetOutPutTestLevel();
            Connector2.SetOutPutTestLevel();

			if (m_ThreePortDevice && Connector3 != null)
			{
				txtBoxCon3MvLvl.Text = (ampScale * Connector3.configData.VoutLevel(0, 5)).ToString();
				txtLvlConn3.Text = txtBoxCon3MvLvl.Text;
                Connector3.SetOutPutTestLevel();
			}
            Application.DoEvents();
        }


		/// <summary>
		/// Runs the same port and state choices as btnAutoFind_Click, without the dialog. The form
		/// is passed to the Level object, the main controls are disabled, the phy buttons show
		/// "--", and onlyLevelsActive is set before the search is queued.
		/// </summary>
		private void btnAutoSet_Click(object sender, EventArgs e)
		{
            int activePort = 0;
            int sitTestState = 0;
            bool sitStart = false;

            if (!rcvChkAllPorts.Checked)
            {
                activePort = InitFindLevelPorts();
            }
            else
                activePort = 1;

            // Extra check
            if (findLevel == null)
                findLevel = new LantaVel.Level(this, ref btnAutoSet, cfgData,
                    m_PortsToTest, ref Connector1, ref Connector2, ref Connector3);

			if (findLevel != null)
			{
                findLevel.lvlfemAmpScale = ampScale;

                sitTestState = ((chkTstP1.Checked == true) && (chkTstP2.Checked == false)) ? 2 : 3;
                sitStart = (chkTstP1.Checked == false) ? true : false;
					
                findLevel.InitConnections(this, chkTstP0.Checked, chkTstP1.Checked, chkTstP2.Checked);

				// Disable the main ui while the thread is running
				btnConfigure.Enabled = false;
				FindLevelEnable(false);
				btnBERTphy1.Text = "--";
				btnBERTphy2.Text = "--";
				btnBERTphy3.Text = "--";

                findLevel.StartStopConns(activePort, sitTestState, sitStart);
                onlyLevelsActive = true;

                RunLevel levelRunner = new RunLevel(findLevel.FindLevels);
                // FindLevels is posted to the UI thread, where it touches the controls and keeps
                // them responsive through Application.DoEvents; FindComplete follows it there.
                BeginInvoke(new MethodInvoker(delegate { levelRunner(); FindComplete(null); }));
			}
		}

		private void FindLevelEnable(bool enable)
		{
			grpBERTOptions.Enabled = enable;
			groupBox6.Enabled = enable;
			txtMargin.ReadOnly = !enable;
			btnRcvOptsNext.Enabled = enable;
			btnRcvOptsPrevious.Enabled = enable;
		}

		/// <summary>
		/// Matches Level.FindLevels so btnAutoSet_Click can wrap it and queue it through
		/// BeginInvoke.
		/// </summary>
		public delegate void RunLevel();

		// Called when the RunLevel() search is complete
		public void FindComplete(IAsyncResult itfAR)
		{
            // The argument is not used, and btnAutoSet_Click passes null. Re-enabling is queued
            // through BeginInvoke, so it runs after the current message has finished.
            BeginInvoke(new MethodInvoker(delegate { FindLevelEnable(true); }));
		}

		/// <summary>
		/// Asks the running level search to stop. If no Level object has been created yet, nothing
		/// happens.
		/// </summary>
		private void btnAutoStop_Click(object sender, EventArgs e)
		{
			if (findLevel != null)
				findLevel.Stop();
		}

		/// <summary>
		/// Whole-number margins above 100 are capped, and rewriting the box with "100" raises this
		/// handler again with an in-range value. The margin is copied into MarginPercent of each
		/// tested connector's config, with index 0 to 2 mapping to Connector1 to Connector3.
		/// Negative numbers pass unchanged, and text that is not a number leaves the connectors as
		/// they were.
		/// </summary>
		private void txtMargin_TextChanged(object sender, EventArgs e)
		{
			int nMargin = 0;
			if (txtMargin.Text != "" && int.TryParse(txtMargin.Text, out nMargin))
			{
				// Check for illegal value for the text box
				if (nMargin > 100)
				{
					nMargin = 100;
					txtMargin.Text = "100";
				}

				for (int index = 0; index < m_PortsToTest; index++)
				{
					switch (index)
					{
						case 0:
							Connector1.configData.MarginPercent = nMargin;
							break;
						case 1:
							Connector2.configData.MarginPercent = nMargin;
							break;
						case 2:
							Connector3.configData.MarginPercent = nMargin;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the receive test to its connection step. The UUT is marked disconnected, the
		/// port and configure controls are enabled again, and InitBertConnMap rebuilds the
		/// connection map. The status label is reset, old totals and error counts are cleared, and
		/// focus moves to the file step's next button.
		/// </summary>
		private void btnConnectBack_Click(object sender, EventArgs e)
		{
			m_UUTConnected = false;
			btnConfigure.Enabled = true;
            chkTstP0.Enabled = true;
            chkTstP1.Enabled = true;
            chkTstP2.Enabled = true;
			InitBertConnMap();
			txSelSitBtn.Enabled = true;
			btnPolling.Enabled = true;
			btnStartPrevious.Enabled = true;
            grpRcvTest.Text = "Receive Test Setup - 1";
			lblBERTresult.BackColor = Color.Transparent;
			lblBERTresult.Text = "Connect UUT to SQT:             Error Rate connectors";
			lblBERTresult.Font = setStatusLabelFont(14);
			panelStart.Visible = false;
			// Clear old results
			txtPort0TotRecv.Text = "";
			txtPort1TotRecv.Text = "";
			txtPort2TotRecv.Text = "";
			txtPort0Errors.Text = "";
			txtPort1Errors.Text = "";
			txtPort2Errors.Text = "";
            RcvResultFileName.Visible = true;
            btnConnectBack.Visible = false;
            btnRcvNew.Enabled = true;
            btnRcvFileNext.Focus();

		}

		/// <summary>
		/// Releases the current instrument before a new one is chosen. SIT automation and the Excel
		/// status are reset, the VISA resource is closed and its name cleared in cfgData, and
		/// ActivateAutomation then sets m_SITAutomation anew.
		/// </summary>
		private void btnSelScope_Click(object sender, EventArgs e)
		{
            deleteCopyExcel(false);
			// Reset SIT param
			m_SITAutomation = false;
            TxInitExcel_status = false;

            qSQT.viChannel.CloseResource();
            cfgData.ResourceName = null;

            m_SITAutomation = ActivateAutomation(m_SSIBmodeA);
		}

		/// <summary>
		/// The MIL group is enabled, and sit.MilStdTest set, only when the MIL standard radio is
		/// chosen.
		/// </summary>
		private void rdbStdSTP_Click(object sender, EventArgs e)
		{
			grpBxMIL.Enabled = false;
            qSQT.sit.MilStdTest = false;
		}

		private void rdbStdMIL_Click(object sender, EventArgs e)
		{
			grpBxMIL.Enabled = true;
            qSQT.sit.MilStdTest = true;
		}

        /// <summary>
        /// Unlike the standard radios, the MIL sheet radios check qSQT.sit for null before setting
        /// it.
        /// </summary>
        private void rdoMILActive_Click(object sender, EventArgs e)
        {
            if (qSQT.sit != null)
                qSQT.sit.MilSheetNameActive = true;
        }

        private void rdoMILPassive_Click(object sender, EventArgs e)
        {
            if (qSQT.sit != null)
                qSQT.sit.MilSheetNameActive = false;
        }

        /// <summary>
        /// Single-port mode and the S800 tone speed each disable the per-port transmit boxes.
        /// Single-port mode also clears the hub box, and the hub handler clears single-port in
        /// turn, so only one of the two can stay checked.
        /// </summary>
        private void txChkSinglePort_CheckedChanged(object sender, EventArgs e)
        {
            m_SSIB_SinglePort = txChkSinglePort.Checked;
            txChkPort0.Enabled = !m_SSIB_SinglePort && !txToneSpdS800.Checked;
            txChkPort1.Enabled = !m_SSIB_SinglePort && !txToneSpdS800.Checked;
            txChkPort2.Enabled = !m_SSIB_SinglePort && !txToneSpdS800.Checked;
            txchkAllPorts.Enabled = !m_SSIB_SinglePort && !txToneSpdS800.Checked;
            if(txChkSinglePort.Checked)
                txChkHub.Checked = false;

        }

        private void txChkHub_CheckedChanged(object sender, EventArgs e)
        {
            if (txChkHub.Checked)
                txChkSinglePort.Checked = false;

        }

        /// <summary>
        /// Starts the SIT trigger test at its first step. The trigger flag is set, and the options
        /// tab is replaced by the step picture and retry button. Mode and last mode become SIT_TP0,
        /// with port, start and end port and speed all zero. SetupSitTestMode then prepares that
        /// step.
        /// </summary>
        private void btnSSIBtstTrg_Click(object sender, EventArgs e)
        {
            qSQT.sit.TestTrigger = true;
            m_PortInitComplete = false;
            btnTxOptsNext.Enabled = false;
            tabTxOptions.Visible = false;
            pbSITsteps.Visible = true;
            btnRtryStep.Visible = true;

            m_SITmode = SITstate.SIT_TP0;
            qSQT.sit.Port = 0;
            m_lastSITmode = m_SITmode;
            m_startPort = 0;
            m_endPort = 0;
            qSQT.sit.Speed = 0;
            btnTxOptsNext.Enabled = true;
            SetupSitTestMode(SITstate.SIT_TP0);     // Sets up the first case 
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Static, so every frmMain instance shares these initial selections and labels.
        /// </summary>
        private static int cmboConn1Sel_index = 5;
        private static int cmboConn2Sel_index = 5;
        private static int cmboConn3Sel_index = 5;
        private static int bertCustomSlider = 70;
        private static bool lastCustomChk = false;
        private static string lbl_FPGA = "----";
        private static string lbl_send = "SEND";
        private static string lbl_recv = "RECV";
        /// <summary>
        /// Status colours for indicators, group boxes and buttons. colorConnected and colorDisabled
        /// are the two that the chkTstP handlers above apply.
        /// </summary>
        private static Color colorConnected = Color.LimeGreen;
        private static Color colorDisabled = Color.Gray;
        private static Color colorLoopDisabled = Color.Purple;
        private static Color colorError = Color.Red;
        private static Color colorNA = Color.FromArgb(240, 209, 178);
        private static Color colorGroupGood = Color.FromArgb(180, 230, 180);
        private static Color colorGroupDone = Color.FromArgb(87, 199, 87);
        private static Color colorGroupBad = Color.FromArgb(240, 178, 178);
        private static Color colorBtnGood = Color.FromArgb(127, 230, 127);
        private static Color colorBtnBad = Color.FromArgb(230, 127, 127);
        private static Color colorBtnNA = Color.FromArgb(240, 240, 178);
        private static Color colorBtnActive = Color.MediumPurple;
        private static Color colorBtnDone = Color.FromArgb(34, 170, 34);
        private static Color colorBtnDarkRed = Color.FromArgb(170, 34, 34);
        private static Color colorBtnBrightRed = Color.FromArgb(230, 34, 34);

        /// <summary>
        /// Steps and conditions of the SIT sequence; btnSSIBtstTrg_Click begins at SIT_TP0.
        /// </summary>
        private enum SITstate
        {
            SIT_INACTIVE,
            SIT_READY,
            SIT_NO_UUT,
            SIT_UUT,
            SIT_CAL,
            SIT_TP0,
            SIT_TP1,
            SIT_TP2,
            SIT_TP2S4TH,
            SIT_DONE,
            SIT_RETRY,
            SIT_NO_SQTTRIGCONN,
            SIT_NO_SIACONN,
            SIT_UUT_OUT,
            SIT_SAVE_REPORT,
            SIT_SE_MEAS0,
            SIT_SE_MEAS1,
            SIT_SE_MEAS2,
            SIT_SE_MEAS3
        }

        private delegate void SetTextCallback(string text);

        public delegate void TestForSQT();

        private enum pBoxPci
        {
            CONN_GND,
            CONN_TP0,
            CONN_TP1,
            CONN_TP2,
            CONN_TRIG,
            CONN_SQT,
            CONN_SCOPE,
            CONN_UUT,
            CONN_SQTTRIG,
            CONN_SIA,
            CONN_UUTOUT,
            CONN_SE_MEAS1,
            CONN_SE_MEAS2,
            CONN_SQT_CAL,
            CONN_DIFF_REAQC,
            CONN_SE_REAQC,
            CONN_SSIB_MULTI
        }
    }

    /// <summary>
    /// Entry point: STAThread gives the UI thread the single-threaded apartment that Windows Forms
    /// needs for COM-based features such as the clipboard and common dialogs.
    /// </summary>
    public static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new frmMain());
        }
    }


    /// <summary>

    /// This class is instanciated by the main thread as a watchdog on the com port traffic

    /// </summary>

    class portPolling
    {
        /// <summary>
        /// Each poller serves one port number and updates boxes on the form it was given. startTime
        /// and lastTime give the elapsed time shown on each poll.
        /// </summary>
        private frmMain f_main;
        private LantaVel.QPSQT elsavex;
        private DateTime startTime;
        private DateTime lastTime;
        private TimeSpan elapsedTime;

        private int startBusGen;

        private int port;

        /// <summary>
        /// Public and static, so one delay applies to every poller and can be changed from outside.
        /// </summary>
        public static int POLL_DELAY = 200;

        public portPolling(LantaVel.QPSQT q, int portNum, frmMain f)
        {
            port = portNum;
            elsavex = q;
            f_main = f;
        }

        /// <summary>
        /// Records the start time, sets the three error boxes to "0", then calls poll every
        /// POLL_DELAY ms with no exit condition. The loop ends only through an exception. For a
        /// thread abort, ResetAbort cancels the automatic rethrow, so the thread ends quietly after
        /// the catch block.
        /// </summary>
        public void startPollThreaded()
        {
            startTime = DateTime.Now;

            f_main.txtPort0Errors.Text = "0";
            f_main.txtPort1Errors.Text = "0";
            f_main.txtPort2Errors.Text = "0";


            try
            {
                while (true)
                {
                    poll();
                    Thread.Sleep(POLL_DELAY);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("abort requested, exiting startPollThreaded");
                if (ex is ThreadAbortException)
                    Thread.ResetAbort();
            }
        }

        private void poll()
        {
            uint errors = UInt32.MaxValue;
            uint current;
            uint total;

            errors = 0;
            lastTime = DateTime.Now;

            if (errors != 0)
            {
                switch (port)
                {
                    case 0:
                        current = Convert.ToUInt32(f_main.txtPort0Errors.Text);
                        total = current + errors;
                        f_main.txtPort0Errors.Text = total.ToString();
                        break;
                    case 1:
                        current = Convert.ToUInt32(f_main.txtPort1Errors.Text);
                        total = current + errors;
                        f_main.txtPort1Errors.Text = total.ToString();
                        break;
                    case 2:
                        current = Convert.ToUInt32(f_main.txtPort2Errors.Text);
                        total = current + errors;
                        f_main.txtPort2Errors.Text = total.ToString();
                        break;
                }
            }
            else
            {
                lastTime = DateTime.Now;
            }
            // Elapsed time runs from the start of startPollThreaded and is formatted by
            // TimeSpan.ToString, e.g. 00:01:05.2000000. The text is taken into a local before
            // BeginInvoke, so the form's thread sets the box with the value computed here.
            elapsedTime = lastTime.Subtract(startTime);
            string elapsedText = elapsedTime.ToString();
            f_main.BeginInvoke(new MethodInvoker(delegate { f_main.txtElapsedTime.Text = elapsedText; }));
        }
    }
}
