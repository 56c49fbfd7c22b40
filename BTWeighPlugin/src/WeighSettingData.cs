/*
 * Holds the frame settings that BTWeighForm passes to ManagerHelper.Parse, with Default supplying
 * starting values. WeighResult holds one parsed reading, which BTWeighForm displays and
 * BTWeighPlugin polls until Stable is true.
 */
using System;

namespace BTWeighPlugin
{
    public class WeighSettingData
    {

        public static WeighSettingData Default()
        {
            // Each call builds a new instance, so callers can change the returned object without
            // affecting other callers.
            WeighSettingData data = new WeighSettingData();
            data.StartChar = "3D";
            data.EndChar = "AA";
            data.NumStart = 2;
            data.NumEnd = 6;
            data.NumReverse = true;
            data.NumDot = 0;
            data.NumPositive = 7;
            data.PositiveChar = "66";
            data.NumStable = 8;
            data.StableChar = "44";
            data.ItmNumStart = 9;
            data.ItmNumEnd = 10;
            data.ItmNumReverse = false;
            return data;

        }

        public String StartChar { get; set; }

        public String EndChar { get; set; }

        public int NumStart { get; set; }
        public int NumEnd { get; set; }
        public Boolean NumReverse { get; set; }
        public int NumDot { get; set; }

        public int NumPositive { get; set; }
        public String PositiveChar { get; set; }

        public int NumStable { get; set; }
        public String StableChar { get; set; }

        public int ItmNumStart { get; set; }
        public int ItmNumEnd { get; set; }
        public Boolean ItmNumReverse { get; set; }
    }

    /// <summary>
    /// GetWeigh uses Weight zero and Stable false to mean no reading. BTWeighPlugin only logs and
    /// returns a weight that is stable and non-zero.
    /// </summary>
    public class WeighResult
    {

        public decimal Weight { get; set; }

        public String Name { get; set; }

        public Boolean Stable { get; set; }
    }
}
