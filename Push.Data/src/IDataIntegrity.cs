/*
 * Declares validation, which either throws or reports an error message, plus a recalculation step.
 */
namespace Push.Data
{
    public interface IDataIntegrity
    {
        void Validate();
        bool Validate(out string errMsg);
        void Calculate();
    }
}
