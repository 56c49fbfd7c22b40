// Stand-in for the ERP's export API (the server side of 037's IApiDoExport): the service as the 039 server declares it.
using System.Collections.Generic;
using Push.Api2.Core;
using Push.Api2.Server;
using Push.Export;

namespace ExportApi
{
    [ApiService("IApiDoExport", "1.0")]
    [ApiImpl("DoExportService", "ExportApi")]
    public interface IDoExportService
    {
        [ApiGet]
        DoExportTblInfo[] GetTbls(DoExportInfo doExport);

        [ApiGet]
        string GetSplit(DoExportInfo doExport);

        [ApiGet]
        string GetData(DoExportInfo doExport, string table);

        [ApiGet]
        string GetPartData(DoExportInfo doExport, string table, Dictionary<string, object> splits);

        [ApiPost]
        void WriteLog(DoExportInfo doExport, bool success, string log, double seconds);
    }
}
