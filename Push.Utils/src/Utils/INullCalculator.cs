namespace Push.Utils
{
    /// <summary>NULL值计算</summary>
    public interface INullCalculator
    {
        bool IsNull(string sL);

        bool IsNull(string sL, string sR, string sO);

        /// <summary>
        /// The result is an untyped object, unlike the bool-returning IsNull checks.
        /// </summary>
        object Calculate(string sL, string sR, string sO);
    }
}
