using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using LantaVel;

namespace sqtMain
{
	/// <summary>
	/// Writes the Debug and Trace output into a text box (the Dbg Trace tab). Lines written from
	/// another thread are passed to the box's own thread.
	/// </summary>
	public class TraceOverride : TraceListener
	{
		private TextBox traceBox;

		public TraceOverride(TextBox box)
		{
			traceBox = box;
		}

		public override void Write(string message)
		{
			if (traceBox.IsDisposed)
				return;
			if (traceBox.InvokeRequired)
			{
				if (traceBox.IsHandleCreated)
					traceBox.BeginInvoke(new Action<string>(Write), message);
			}
			else
				traceBox.AppendText(message);
		}

		public override void WriteLine(string message)
		{
			Write(message + Environment.NewLine);
		}
	}

	public partial class frmMain
	{
		/// <summary>
		/// Pictures of the transmit test steps (LoadNewPictStep); the numbers follow pBoxPci.
		/// </summary>
		private enum SIT_FAULT_OPTS
		{
			SIT_STEP_PORT0 = 1,
			SIT_STEP_PORT1 = 2,
			SIT_STEP_PORT2 = 3,
			SIT_STEP_TRIGGER = 4,
			SIT_STEP_SQTCONN = 5,
			SIT_STEP_SCOPE = 6,
			SIT_UUTCONN = 7,
			SIT_STEP_GPIB = 8,
			SIT_STEP_PICKUP1 = 9,
			SIT_STEP_DISCONN = 10,
			SIT_STEP_CH1_SE = 11,
			SIT_STEP_CH2_SE = 12,
			SIT_MODE_SE_CAL_REACQ = 13,
			SIT_MODE_DIFF_REACQ = 14,
			SIT_MODE_SE_REACQ = 15,
			SIT_USE_SSIB_MULT = 16
		}

		/// <summary>
		/// Set while Auto Set searches the levels of the connections.
		/// </summary>
		private bool onlyLevelsActive = false;

		private Font setStatusLabelFont(float size)
		{
			return new Font("Arial Black", size, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		}

		/// <summary>
		/// The receive test setup (result file and options) can be changed only while enabled.
		/// </summary>
		private void setCurrentTestEnable(bool enable)
		{
			RcvResultFileName.Enabled = enable;
			RcvOptions.Enabled = enable;
		}

		/// <summary>
		/// Configuration of a port, 0 to 2.
		/// </summary>
		private ConfigData PortConfigData(int port)
		{
			return cfgData.GetConnCfgData((CONN_NUM)port);
		}

		/// <summary>
		/// Configuration of the connection selected to send, or of port 0 before one is chosen.
		/// </summary>
		private ConfigData GetConfigDataSel()
		{
			return (sendNode != null) ? sendNode.configData : PortConfigData(0);
		}

		/// <summary>
		/// Makes the receive connections again after the number of device ports changed, sending
		/// from port conn (0 to 2).
		/// </summary>
		private void ChangeConnection(int conn)
		{
			if (Connector1 == null || Connector2 == null)
				return;
			if (!m_ThreePortDevice && Connector3 != null)
				Connector3.DisableConn();
			SetConnection(conn + 1);
		}

		#region receive test screens
		private void btnRcvFileNext_Click(object sender, EventArgs e)
		{
			if (txtBERTUUT.Text.Trim() == "")
			{
				MessageBox.Show("Enter the UUT name for the result file", "QP-SQT", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				txtBERTUUT.Focus();
				return;
			}
			if (tbRxPath.Text == "") SetDefaultDir(true);
			RcvResultFileName.Visible = false;
			RcvOptions.Visible = true;
			btnRcvOptsNext.Visible = true;
			btnRcvOptsPrevious.Enabled = true;
			grpRcvTest.Text = "Receive Test Setup - 2";
			btnRcvOptsNext.Focus();
		}

		private void btnRcvOptsPrevious_Click(object sender, EventArgs e)
		{
			RcvOptions.Visible = false;
			RcvResultFileName.Visible = true;
			grpRcvTest.Text = "Receive Test Setup - 1";
			btnRcvFileNext.Focus();
		}

		private void btnStartPrevious_Click(object sender, EventArgs e)
		{
			panelStart.Visible = false;
			setCurrentTestEnable(true);
			RcvOptions.Visible = true;
			grpRcvTest.Text = "Receive Test Setup - 2";
			lblBERTresult.BackColor = Color.Transparent;
			lblBERTresult.Text = "Select options, then 'Next'";
			lblBERTresult.Font = setStatusLabelFont(14f);
			btnRcvOptsNext.Focus();
		}

		/// <summary>
		/// A new UUT: the results of the last one are saved, its report is closed, and the result
		/// file screen comes back with the results cleared.
		/// </summary>
		private void btnRcvNew_Click(object sender, EventArgs e)
		{
			if (RxInitExcel_status)
			{
				if (!bertResultsSaved) SaveRXResults();
				qSQT.repRx.closeFile();
				RxInitExcel_status = false;
				deleteCopyExcel(true);
			}
			txtBERTUUT.Text = "";
			btnPolling.Text = "Start";
			setCurrentTestEnable(true);
			RcvOptions.Visible = false;
			btnRcvNew.Visible = false;
			btnConnectBack_Click(sender, e);
		}

		private void bertOption_CheckedChanged(object sender, EventArgs e)
		{
			trackBarCustom.Enabled = rdoCustom.Checked;
			lblMV.Visible = rdoCustom.Checked;
			lastCustomChk = rdoCustom.Checked;
		}

		/// <summary>
		/// The slider is inverted against the RDAC setting; the label shows the level it gives.
		/// </summary>
		private void trackBarCustom_ValueChanged(object sender, EventArgs e)
		{
			bertCustomSlider = trackBarCustom.Value;
			if (cfgData != null)
				lblMV.Text = (ampScale * GetConfigDataSel().RdacVal(0, MAXRCVSLIDER - trackBarCustom.Value)).ToString() + "mV";
		}

		/// <summary>
		/// The status line tells whether the SQT is connected; a double click checks again.
		/// </summary>
		private void txtStatus_DoubleClick(object sender, EventArgs e)
		{
			if (m_SQTInitialized && !doTestLoop)
				qActive();
		}
		#endregion

		#region receive test run
		/// <summary>
		/// Runs the receive test on each port from m_startPort to m_endPort that is checked: the
		/// port sends, the others receive, for the configured time or, in continuous mode, until
		/// Stop. The counts go on the screen and into the receive report.
		/// </summary>
		private void BertTestLoop()
		{
			ConfigData cfg = PortConfigData(0);
			TimeSpan duration = new TimeSpan(cfg.HrsToRun, cfg.MinsToRun, cfg.SecsToRun);
			TextBox[] errBox = { txtPort0Errors, txtPort1Errors, txtPort2Errors };
			TextBox[] recvBox = { txtPort0TotRecv, txtPort1TotRecv, txtPort2TotRecv };
			CheckBox[] portChk = { rcvChkPort0, rcvChkPort1, rcvChkPort2 };
			bool pass = true;
			bool tested = false;
			DateTime testStart = DateTime.Now;

			m_btnStop = false;
			bertResultsSaved = false;
			if (initExcel(true, m_SSIBmodeA))
			{
				qSQT.repRx.poke(txtBERTUUT.Text, "Receive Results", "UUT_name");
				qSQT.repRx.poke(testStart.ToString("yyyy-MM-dd HH:mm:ss"), "Receive Results", "Test_date");
				qSQT.repRx.poke(m_UUTtestLevel, "Receive Results", "Target_level");
			}

			for (int port = m_startPort; port <= m_endPort && doTestLoop; port++)
			{
				if (!rcvChkAllPorts.Checked && !portChk[port].Checked)
					continue;
				SetConnection(port + 1);
				lblBERTresult.Text = "Testing port " + port + "...";
				txtPortSelect.Text = port.ToString();
				txtTgtLvl.Text = m_UUTtestLevel.ToString();
				Application.DoEvents();

				int errors = 0, resets = 0;
				uint packets = 0;
				if (!sendNode.InitializeTestRun(port + 1, rdoCustom.Checked))
				{
					Debug.WriteLine("BertTestLoop: no connection on port " + port);
					pass = false;
				}
				sendNode.StartTest(true);
				DateTime portStart = DateTime.Now;
				TimeSpan elapsed = TimeSpan.Zero;
				while (doTestLoop)
				{
					Thread.Sleep(200);
					Application.DoEvents();
					errors = sendNode.GetErrorCount();
					resets = sendNode.GetResetCount();
					packets = sendNode.GetRxCount();
					elapsed = DateTime.Now - portStart;
					errBox[port].Text = (errors + resets).ToString();
					recvBox[port].Text = (packets * 8L * sendNode.RatePayload).ToString();
					txtElapsedTime.Text = (DateTime.Now - testStart).ToString(@"hh\:mm\:ss\.f");
					txtRemainTime.Text = m_Level4Mode ? "--:--:--.-" : (elapsed < duration ? duration - elapsed : TimeSpan.Zero).ToString(@"hh\:mm\:ss\.f");
					if (packets > 0)
						txtTgtBer.Text = String.Format("{0:0.0E+0}", (errors + resets) / (packets * 8.0 * sendNode.RatePayload));
					if (elapsed.TotalSeconds > 0)
						txtPacketRate.Text = String.Format("{0:0.0} Mb/s", packets * 8.0 * sendNode.RatePayload / elapsed.TotalSeconds / 1.0e6);
					if (!m_Level4Mode && elapsed >= duration)
						break;
				}
				sendNode.StopTest(true);
				tested = true;
				bool portPass = (errors == 0 && resets == 0 && packets > 0);
				pass &= portPass;
				Debug.WriteLine(String.Format("BertTestLoop: port {0} errors {1} resets {2} packets {3}", port, errors, resets, packets));
				if (RxInitExcel_status)
				{
					qSQT.repRx.poke(errors, "Receive Results", "Port" + port + "_errors");
					qSQT.repRx.poke(resets, "Receive Results", "Port" + port + "_resets");
					qSQT.repRx.poke(packets, "Receive Results", "Port" + port + "_packets");
					qSQT.repRx.poke(portPass ? "PASS" : "FAIL", "Receive Results", "Port" + port + "_result");
				}
			}

			pass &= tested;
			doTestLoop = false;
			lblBERTresult.Text = m_btnStop ? (pass ? "PASS (stopped)" : "FAIL (stopped)") : (pass ? "PASS" : "FAIL");
			lblBERTresult.BackColor = pass ? colorBtnGood : colorBtnBad;
			lblBERTresult.Font = setStatusLabelFont(18f);
			btnStop.Visible = false;
			btnPolling.Visible = true;
			btnStartPrevious.Visible = true;
			btnRcvNew.Visible = true;
			if (RxInitExcel_status)
			{
				qSQT.repRx.poke(txtElapsedTime.Text, "Receive Results", "Elapsed_time");
				qSQT.repRx.poke(lblBERTresult.Text, "Receive Results", "Result");
				SaveRXResults();
			}
		}

		/// <summary>
		/// Saves the receive report as receiveResults_&lt;UUT&gt; in the receive result folder, with a
		/// timestamp when it is asked for.
		/// </summary>
		private void SaveRXResults()
		{
			if (tbRxPath.Text == "") SetDefaultDir(true);
			if (!Directory.Exists(tbRxPath.Text))
			{
				try
				{
					Directory.CreateDirectory(tbRxPath.Text);
				}
				catch (Exception)
				{
					MessageBox.Show("Unable to access directory: " + tbRxPath.Text);
				}
			}

			if (chkTimestampBERT.Checked)
				qSQT.repRx.saveFile(tbRxPath.Text + "\\" + "receiveResults_" + txtBERTUUT.Text + "_"
					+ DateTime.Now.ToString("yyyyMMddHHmmss") + (m_bXLsmSupport ? ".xlsm" : ".xls"));
			else
				qSQT.repRx.saveFile(tbRxPath.Text + "\\" + "receiveResults_" + txtBERTUUT.Text + (m_bXLsmSupport ? ".xlsm" : ".xls"));

			bertResultsSaved = true;
		}
		#endregion
	}
}
