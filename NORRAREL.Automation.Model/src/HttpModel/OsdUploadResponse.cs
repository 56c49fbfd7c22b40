namespace NORRAREL.Automation.Model.HttpModel
{
    /// <summary>
    /// Empty because only the envelope status is used.
    /// </summary>
    public class OsdUploadResponse
    {
    }
}
