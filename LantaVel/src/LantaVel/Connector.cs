using System.Windows.Forms;
using System.Drawing;

namespace LantaVel
{
    /// <summary>
    /// Colours the transmit, receive and unused-port buttons by test stage; it holds the buttons
    /// only and does not talk to the hardware.
    /// </summary>
    public class Connector : Form
    {
        // used to report the state of the test connections to the Nodes
        // we start with a connected state. Test must start with a connect
        // state to acquire a testing situation. After attaining initial
        // connecting the other connection stages are along the progress.
        public Button btnTx;                // the button to display the based on button color scheme
        public Button btnRx;                // the button to display the based on button color scheme
        public Button btnNA;                // the button to display the based on button color scheme

        /// <summary>
        /// Set through TxPort, RxPort and NaPort; SetConnStage colours only the btn* buttons.
        /// </summary>
        public Button bPortTx;                // the button to display the based on button color scheme
        public Button bPortRx;                // the button to display the based on button color scheme
        public Button bPortNA;                // the button to display the based on button color scheme

        //--------------------------------------------
        private static System.Drawing.Color colorConnected = System.Drawing.Color.PaleGreen;
        private static System.Drawing.Color colorRunActive = System.Drawing.Color.LimeGreen;
        private static System.Drawing.Color colorDisabled = System.Drawing.Color.Gray;
        private static System.Drawing.Color colorLoopDisabled = System.Drawing.Color.Purple;
        private static System.Drawing.Color colorError = System.Drawing.Color.Red;
        /// <summary>
        /// The group and button shades are fixed ARGB values used to tell stages apart at a glance.
        /// </summary>
        private static System.Drawing.Color colorNA = System.Drawing.Color.FromArgb(240,209,178);
        private static System.Drawing.Color colorGroupGood = System.Drawing.Color.FromArgb(180,230,180);
        private static System.Drawing.Color colorGroupDone = System.Drawing.Color.FromArgb(87,199,87);
        private static System.Drawing.Color colorGroupBad = System.Drawing.Color.FromArgb( 240,178,178);
        private static System.Drawing.Color colorBtnGood = System.Drawing.Color.FromArgb( 127,230,127);
        private static System.Drawing.Color colorBtnBad = System.Drawing.Color.FromArgb( 230,127,127);
        private static System.Drawing.Color colorBtnNA = System.Drawing.Color.FromArgb( 240,240,178);
        private static System.Drawing.Color colorBtnActive = System.Drawing.Color.MediumPurple;
        private static System.Drawing.Color colorBtnDone = System.Drawing.Color.FromArgb(34,170,34);
        private static System.Drawing.Color colorBtnDarkRed = System.Drawing.Color.FromArgb(170,34,34);
        private static System.Drawing.Color colorBtnBrightRed = System.Drawing.Color.FromArgb(230,34,34);
        //--------------------------------------------



        public Connector(Button tx, Button rx, Button na)
        {
            btnTx = tx;
            btnRx = rx;
            btnNA = na;
        }
        public void TxPort(Button Txport)
        {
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

        /// <summary>
        /// Only the config and connect stages touch the unused-port button, and only when it is
        /// visible in the connect stage; all other stages leave it as it was.
        /// </summary>
        public void SetConnStage(TEST_STAGE tstStage)
        {
            switch (tstStage)
            {
                case TEST_STAGE.CONFIG_STAGE:
                    btnTx.BackColor = colorBtnActive;
                    btnRx.BackColor = colorBtnActive;
                    // A hidden unused-port button still gets a colour, so it shows correctly once
                    // it is made visible.
                    if (btnNA.Visible==true)
                        btnNA.BackColor = colorBtnActive;
                    else
                        btnNA.BackColor = colorBtnNA;
                    
                    break;
                case TEST_STAGE.CONNECT_UNIT_STAGE:
                    btnTx.BackColor = colorDisabled;
                    btnRx.BackColor = colorDisabled;
                    if (btnNA.Visible==true)
                        btnNA.BackColor = colorDisabled;
                    break;
                case TEST_STAGE.START_TEST_STAGE:
                case TEST_STAGE.RUN_TEST_STAGE:
                    btnTx.BackColor = colorRunActive;
                    btnRx.BackColor = colorRunActive;
                    break;
                case TEST_STAGE.STAND_BY_STAGE:
                    btnTx.BackColor = colorDisabled;
                    btnRx.BackColor = colorDisabled;
                    break;
                case TEST_STAGE.TEST_ABORTED:
                    btnTx.BackColor = colorBtnBrightRed;
                    btnRx.BackColor = colorBtnBrightRed;
                    break;
                case TEST_STAGE.VERIFY_CONN_STAGE:
                    btnTx.BackColor = colorLoopDisabled;
                    btnRx.BackColor = colorLoopDisabled;
                    break;
                case TEST_STAGE.TEST_COMPLETE_STAGE:
                    btnTx.BackColor = colorBtnDone;
                    btnRx.BackColor = colorBtnDone;
                    break;
                // ENTER_SERIAL_STAGE and any unlisted stage leave all colours unchanged.
                default:
                    break;
            }


        }



    }
}
