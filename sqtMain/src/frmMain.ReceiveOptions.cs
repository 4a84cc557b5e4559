/*
 * Handlers for the receive-test options panel. The level radio buttons store a test level from 1
 * to 4 in m_UUTtestLevel and write it to the receive report, but only after initExcel returns
 * true. The "all ports" box sets the port range and locks the port boxes. Next swaps the options
 * panel for the start panel and fills txtPortSelect, and Stop flips doTestLoop and restores the
 * start buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace sqtMain
{
    public partial class frmMain
    {
        private void btnRcvOptsNext_Click(object sender, EventArgs e)
        {
            // The button is disabled while the panels are swapped and is enabled again as the last
            // step.
            btnRcvOptsNext.Enabled = false;
            lblBERTresult.BackColor = Color.Transparent;
            lblBERTresult.Text = "Click 'Start' to Begin Test";
            lblBERTresult.Font = setStatusLabelFont(14f);
            btnRcvNew.Visible = false; 
            btnStartPrevious.Enabled = true;
            btnStartPrevious.Visible = true;
            btnRcvOptsNext.Visible = true;
            setCurrentTestEnable(false);
            RcvOptions.Visible = false;
            btnPolling.Text = "Start";
            panelStart.Visible = true;
            btnPolling.Enabled = true;
  
            // For single ports, port 0 is chosen before port 1; if neither is checked the text
            // falls through to "2". With all ports, the start port "0" is used.
            if (!rcvChkAllPorts.Checked)
            {
                if (rcvChkPort0.Checked) txtPortSelect.Text = "0";
                else
                    if (rcvChkPort1.Checked) txtPortSelect.Text = "1";
                    else txtPortSelect.Text = "2";

            }
            else
                txtPortSelect.Text = (0).ToString();

            grpRcvTest.Text = "Receive Test Start...";
            btnRcvOptsNext.Enabled = true;
        }
        private void rdbtnPort0_CheckedChanged(object sender, EventArgs e)
        {

        }
        private void rdbtnLevDbg_CheckedChanged(object sender, EventArgs e)
        {
            // When initExcel returns false, neither the level nor the report changes.
            if (initExcel(true, m_SSIBmodeA)) {
                m_UUTtestLevel = 1;
                qSQT.repRx.poke(1, "Receive Results", "Target_level");
            }
        }
        private void txtRemainTime_TextChanged(object sender, EventArgs e)
        {

        }
        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }
        private void rdbtnLevAccept_CheckedChanged(object sender, EventArgs e)
        {
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 2;
                qSQT.repRx.poke(2, "Receive Results", "Target_level");
            }
        }
        private void rdbtnLevQual_CheckedChanged(object sender, EventArgs e)
        {
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 3;
                qSQT.repRx.poke(3, "Receive Results", "Target_level");
            }
        }
        private void chkContMode_Click(object sender, EventArgs e)
        {
            // The flag is the inverse of the box: checked gives false.
            m_Level4Mode = chkContMode.Checked ? false : true;
        }
        private void rdbtnContMode_CheckedChanged(object sender, EventArgs e)
        {
            // The flag follows the button before initExcel runs, so it changes even when the level
            // 4 write is skipped.
            m_Level4Mode = rdbtnContMode.Checked ? true : false;
            if (initExcel(true, m_SSIBmodeA))
            {
                m_UUTtestLevel = 4;
                qSQT.repRx.poke(4, "Receive Results", "Target_level");
            }
        }

        private void rcvChkAllPorts_Click(object sender, EventArgs e)
        {
            // Unchecking "all ports" enables the port boxes; the start of the test then sets the
            // port range from them.
            if (rcvChkAllPorts.Checked)
            {
                m_startPort = 0;
                // The end port is 2 on a three-port device and 1 otherwise, so on a two-port
                // device "all ports" covers ports 0 and 1.
                m_endPort = m_ThreePortDevice ? 2 : 1;
                rcvChkPort0.Checked = true;
                rcvChkPort1.Checked = true;
                rcvChkPort2.Checked = m_ThreePortDevice ? true : false;
                rcvChkPort0.Enabled = false;
                rcvChkPort1.Enabled = false;
                rcvChkPort2.Enabled = false;
            }
            else
            {
                rcvChkPort0.Enabled = true;
                rcvChkPort1.Enabled = true;
                // Port 2 can be picked only on a three-port device.
                rcvChkPort2.Enabled = m_ThreePortDevice;
            }
        }
        private void btnStop_Click(object sender, EventArgs e)
        {
            // doTestLoop is toggled rather than set, so its new value depends on its current one;
            // m_btnStop is set true in every case.
            doTestLoop = !doTestLoop;
            btnStop.Visible = false;
            btnPolling.Visible = true;
            btnStartPrevious.Visible = true;
            btnRcvNew.Visible = true;
            m_btnStop = true;
        }
    }
}
