/*
 * Carries one export request: its GUID, description, export type, target database name, output
 * file name and parameters.
 */
namespace Push.Export
{
    public class DoExportInfo
    {
        public string ExportGuid { get; set; }
        public string ExportDesc { get; set; }
        public string ExportType { get; set; }
        public string DbName { get; set; }
        public string FileName { get; set; }
        public DoExportParamInfo[] Params { get; set; }
    }
}
