/*
 * Enumerates Default, In and Out, which get the implicit values 0, 1 and 2.
 */
namespace FENBEVIA.View.Vo
{
    public enum ScanTypeInOut
    {
        Default, In, Out
    }
}
