namespace HttpTransport
{
    /// <summary>
    /// The object each screen binds into its page as obj_Common. Only the page calls it.
    /// </summary>
    public class VueCommonFunction
    {
    }
}
