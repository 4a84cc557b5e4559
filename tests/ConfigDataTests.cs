using LantaVel;
using Xunit;

namespace SqtTests
{
    public class ConfigDataTests
    {
        // A table whose level falls by 2 for every RDAC step, from 500 at step 0.
        private static ConfigData Falling()
        {
            ConfigData data = new ConfigData(0);
            for (int pos = 0; pos < 256; pos++)
                data.RdacVal(0, pos, 500 - 2 * pos);
            return data;
        }

        [Fact]
        public void FindRdacValue_searches_the_table_above_240_and_returns_the_hardware_level()
        {
            ConfigData data = Falling();
            int level = 401;                      // between steps 49 (402) and 50 (400), a tie stays on 49
            Assert.Equal(49, data.FindRdacValue(0, ref level));
            Assert.Equal(402, level);

            level = 300;                          // exact entry
            Assert.Equal(100, data.FindRdacValue(0, ref level));
            Assert.Equal(300, level);

            level = 900;                          // above the highest level: step 0
            Assert.Equal(0, data.FindRdacValue(0, ref level));
            Assert.Equal(500, level);
        }

        [Fact]
        public void FindRdacValue_estimates_from_calibration_points_at_240_and_below()
        {
            ConfigData data = Falling();          // level at step 255 is -10
            data.VoutLevel(0, 3, 200);
            data.VoutLevel(0, 4, 170);
            int level = 190;                      // slope 0.5 from point 3, base 190
            Assert.Equal(210, data.FindRdacValue(0, ref level));
            level = 175;                          // below the midpoint: point 4, base 250
            Assert.Equal(240, data.FindRdacValue(0, ref level));
            level = 100;                          // far below: clamped to 255
            Assert.Equal(255, data.FindRdacValue(0, ref level));

            data.VoutLevel(1, 3, 230);            // the second phy's own points: slope 1
            data.VoutLevel(1, 4, 170);
            level = 190;                          // below its midpoint 200: point 4, base 250
            Assert.Equal(230, data.FindRdacValue(1, ref level));

            data.VoutLevel(0, 4, 200);            // equal points (no slope): the base step
            level = 190;
            Assert.Equal(250, data.FindRdacValue(0, ref level));
        }
    }
}
