/*
 * Requires implementers to expose a scanTime string that can be read and written.
 */
namespace FENBEVIA.Vo
{
    public interface IScanDataItem
    {
        string scanTime { get; set; }
    }
}
