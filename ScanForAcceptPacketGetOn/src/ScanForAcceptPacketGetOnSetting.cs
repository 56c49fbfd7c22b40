[common.Norrarel_AutoSaveSetting]
public class ScanForAcceptPacketGetOnSetting
{
    private static ScanForAcceptPacketGetOnSetting _default;

    internal static ScanForAcceptPacketGetOnSetting Default
    {
        // Created on first read and never replaced afterwards, so every caller shares one
        // instance; the lazy check takes no lock, so two threads reading it first at the same
        // moment can each build one.
        get { return _default ?? (_default = new ScanForAcceptPacketGetOnSetting()); }
    }

    public string Url { get; set; }

    /// <summary>
    /// Static, with no reference to Default: whatever gets written is decided by
    /// common.NorrarelSetting.Instance.
    /// </summary>
    public static void Save()
    {
        common.NorrarelSetting.Instance.Save();
    }
}
