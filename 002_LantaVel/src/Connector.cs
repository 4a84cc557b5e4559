/*
 * Recolors a set of parent-form buttons to show the current test stage. The constructor stores the
 * Tx, Rx and NA buttons. SetConnStage then sets their BackColor from a fixed static palette. The
 * three port buttons are stored separately through TxPort, RxPort and NaPort, and SetConnStage
 * never touches them. In the Connection class, the constructor builds this object and TestStage
 * forwards each stage change to SetConnStage.
 */
using System.Windows.Forms;
using System.Drawing;

using QuantumDataQPSAPI;

namespace LantaVel
{
    public class Connector : System.Windows.Forms.Form
    {
        /// <summary>
        /// The buttons are kept as references, not copies. A later BackColor change therefore shows
        /// on the parent's controls. SetConnStage dereferences all three buttons, so none may be
        /// null once a stage is set.
        /// </summary>
        public Connector(Button tx, Button rx, Button na)
        {
            btnTx = tx;
            btnRx = rx;
            btnNA = na;
        }

        // 12.23.13 - attach pointer to the control panel buttons so we can inform the
        //            connection user of our current container port
        public void TxPort(Button Txport)
        {
            // This can be replaced at any time through SetPortConnectionUI. The last button passed
            // in wins.
            bPortTx = Txport;
        }

        public void RxPort(Button Rxport)
        {
            bPortRx = Rxport;
        }

        public void NaPort(Button NAport)
        {
            bPortNA = NAport;
        }

        public void SetConnStage(TEST_STAGE tstStage)
        {
            // Only the config and connect-unit stages change the NA button; every other stage
            // leaves its last color in place. Any stage without a case falls to default and keeps
            // all colors unchanged.
            switch(tstStage)
            {
                case TEST_STAGE.CONFIG_STAGE:
                {
                    btnTx.BackColor = colorBtnActive;
                    btnRx.BackColor = colorBtnActive;

                    // A hidden NA button still gets a color, the pale NA shade rather than the
                    // active one. So its color differs from Tx and Rx even while it cannot be
                    // seen.
                    if (btnNA.Visible)
                        btnNA.BackColor = colorBtnActive;
                    else
                        btnNA.BackColor = colorBtnNA;
                    break;
                }
                case TEST_STAGE.CONNECT_UNIT_STAGE:
                {
                    btnTx.BackColor = colorDisabled;
                    btnRx.BackColor = colorDisabled;
                    // Unlike the config stage, a hidden NA button is not recolored here. It keeps
                    // whatever color it had before.
                    if (btnNA.Visible)
                        btnNA.BackColor = colorDisabled;
                    break;
                }
                // Start and run fall through to one case and get the same color. The buttons alone
                // therefore cannot tell these two stages apart.
                case TEST_STAGE.START_TEST_STAGE:
                case TEST_STAGE.RUN_TEST_STAGE:
                {
                    btnTx.BackColor = colorRunActive;
                    btnRx.BackColor = colorRunActive;
                    break;
                }
                case TEST_STAGE.STAND_BY_STAGE:
                {
                    btnTx.BackColor = colorDisabled;
                    btnRx.BackColor = colorDisabled;
                    break;
                }
                case TEST_STAGE.TEST_ABORTED:
                {
                    btnTx.BackColor = colorBtnBrightRed;
                    btnRx.BackColor = colorBtnBrightRed;
                    break;
                }
                case TEST_STAGE.VERIFY_CONN_STAGE:
                {
                    btnTx.BackColor = colorLoopDisabled;
                    btnRx.BackColor = colorLoopDisabled;
                    break;
                }
                case TEST_STAGE.TEST_COMPLETE_STAGE:
                {
                    btnTx.BackColor = colorBtnDone;
                    btnRx.BackColor = colorBtnDone;
                    break;
                }

                default:
                { 
                    break;
                }
            }
        }

        // 8.28.13 - attributes
        private static Color colorConnected     = Color.PaleGreen;
        private static Color colorRunActive     = Color.LimeGreen;
        private static Color colorDisabled      = Color.Gray;
        private static Color colorLoopDisabled  = Color.Purple;
        private static Color colorError         = Color.Red;
        /// <summary>
        /// FromArgb with three values gives a fully opaque color. The values are red, green and
        /// blue, each from 0 to 255.
        /// </summary>
        private static Color colorNA            = Color.FromArgb(240, 209, 178);
        private static Color colorGroupGood     = Color.FromArgb(180, 230, 180);
        private static Color colorGroupDone     = Color.FromArgb(87,  199,  87);
        private static Color colorGroupBad      = Color.FromArgb(240, 178, 178);

        // used for labels with colors
        private static Color colorBtnGood       = Color.FromArgb(127, 230, 127);
        private static Color colorBtnBad        = Color.FromArgb(230, 127, 127);
        private static Color colorBtnNA         = Color.FromArgb(240, 240, 178);
        private static Color colorBtnActive     = Color.MediumPurple;
        private static Color colorBtnDone       = Color.FromArgb(34, 170, 34);
        private static Color colorBtnDarkRed    = Color.FromArgb(170, 34, 34);
        private static Color colorBtnBrightRed  = Color.FromArgb(230, 34, 34);

        //
        // new button set - 10.26.13 new colros
        //
        public Button btnTx, btnRx, btnNA;    // reference to controls at the parent/application so we can adjust colors

        //
        // 12.23.13 - reference to the port numbers for the container
        //
        public Button bPortTx, bPortRx, bPortNA;
    }
}
