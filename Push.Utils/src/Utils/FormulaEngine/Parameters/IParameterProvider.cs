using Push.Utils.FormulaEngine.Evaluation;

namespace Push.Utils.FormulaEngine.Parameters
{
    /// <summary>
    /// 参数提供者
    /// </summary>
    public interface IParameterProvider
    {
        /// <summary>
        /// The result is used directly, so returning null instead of Value.Null breaks later IsNull
        /// checks.
        /// </summary>
        Value GetParameter(string name);
    }
}
