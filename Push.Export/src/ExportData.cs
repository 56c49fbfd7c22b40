/*
 * Request payload for an export: API endpoint and agent, session and user identity, and the
 * DoExportInfo to run.
 */
namespace Push.Export
{
    public class ExportData
    {
        public string ApiUrl { get; set; }
        public string ApiAgent { get; set; }
        public string SessionID { get; set; }
        public string UserSign { get; set; }
        public string UserName { get; set; }
        public DoExportInfo DoExport { get; set; }
    }
}
