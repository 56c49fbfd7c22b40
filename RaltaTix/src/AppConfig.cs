using System.Configuration;

namespace RaltaTix
{
    /// <summary>
    /// Endpoint addresses read once from the app config; all of them share the same base address.
    /// </summary>
    public static class AppConfig
    {
        public static readonly string NorrarelXMUrl;

        public static readonly string HeartbeatUrl;

        public static readonly string UploadUrl;

        public static readonly string FeedbackUrl;

        static AppConfig()
        {
            // Runs in the static constructor, so a missing "NorrarelXMUrl" key fails on first use
            // of any member, and the type then stays unusable.
            NorrarelXMUrl = ConfigurationManager.AppSettings["NorrarelXMUrl"].ToString();
            HeartbeatUrl = NorrarelXMUrl + "/openApi/client/heartbeat";
            UploadUrl = NorrarelXMUrl + "/openApi/client/upload";
            FeedbackUrl = NorrarelXMUrl + "/openApi/client/feedback";

        }
    }
}
