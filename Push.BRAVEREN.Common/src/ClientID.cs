/*
 * Client identifiers as string constants. Each value equals its member name except AndonH5 and
 * SrmH5, so code matching on strings must use the value, not the name.
 */
namespace Push.BRAVEREN.Common
{
  public class ClientID
  {
    public const string IM = "IM";
    public const string WebClient = "WebClient";
    public const string CefClient = "CefClient";
    public const string AppClient = "AppClient";
    public const string PadClient = "PadClient";
    public const string EmbedClient = "EmbedClient";
    /// <summary>
    /// PDA and PDAClient are two distinct identifiers with different values.
    /// </summary>
    public const string PDA = "PDA";
    public const string WorkClient = "WorkClient";
    public const string WorktopClient = "WorktopClient";
    public const string WcnClient = "WcnClient";
    public const string BIClient = "BIClient";
    public const string AuthClient = "AuthClient";
    public const string OpenIDClient = "OpenIDClient";
    public const string ExamClient = "ExamClient";
    public const string SrmClient = "SrmClient";
    public const string WMSAppClient = "WMSAppClient";
    public const string WMSWebClient = "WMSWebClient";
    public const string MesPdaClient = "MesPdaClient";
    public const string KanbanClient = "KanbanClient";
    public const string SsmClient = "SsmClient";
    public const string JobClient = "JobClient";
    public const string MesClient = "MesClient";
    public const string MeetingRoomClient = "MeetingRoomClient";
    public const string SpeakPlayClient = "SpeakPlayClient";
    public const string MeterConcentratorClient = "MeterConcentratorClient";
    public const string PushServiceCloud = "PushServiceCloud";
    public const string AIO8CloudInstaller = "AIO8CloudInstaller";
    public const string SATClient = "SATClient";
    /// <summary>
    /// The value carries a Client suffix the member name lacks, so the text "AndonH5" does not
    /// match it.
    /// </summary>
    public const string AndonH5 = "AndonH5Client";
    public const string PSOrderClient = "PSOrderClient";
    /// <summary>
    /// The value again adds a Client suffix to the member name.
    /// </summary>
    public const string SrmH5 = "SrmH5Client";
    public const string DrpClient = "DrpClient";
    public const string EFDClient = "EFDClient";
    public const string PDAClient = "PDAClient";
    public const string UBSrmClient = "UBSrmClient";
  }
}
