/*
 * Holds the options a calculator is configured with: extra functions, a null-handling strategy,
 * the MapVars and MapValues string arrays and a divide-by-zero mode. Default builds a new instance
 * on every read, so changes made to it never carry over to the next read.
 */
namespace Push.Utils
{
    public class CalculatorSettings
    {
        public CalculatorSettings()
        {
            Functions = new IFunction[] { };
            NullCalculator = new StrongNullCalculator();
            MapVars = new string[] { };
            MapValues = new string[] { };
            DevideByZero = DevideByZeroMode.ThrowError;
        }

        public IFunction[] Functions { get; set; }

        public INullCalculator NullCalculator { get; set; }

        public string[] MapVars { get; set; }

        public string[] MapValues { get; set; }

        public DevideByZeroMode DevideByZero { get; set; }

        public static CalculatorSettings Default
        {
            get { return new CalculatorSettings(); }
        }
    }
}
