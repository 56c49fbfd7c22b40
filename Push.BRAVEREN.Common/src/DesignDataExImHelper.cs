/*
 * Checks that an export request and its V0 payload are both present, and throws a distinct
 * WarnException naming the object for each missing part.
 */
using Push.Core;
using Push.Data;
using Push.Data.Mapping;

namespace Push.BRAVEREN.Common
{
    public class DesignDataExImHelper
	{
        public static void ValidateExportInfo<TInfo>(DesignDataExportInfo<TInfo> exportInfo,string objName) where TInfo:RecordInfo
        {
            if (exportInfo.IsNull())
            {
                throw new WarnException(1250118, string.Format(R.G(125058002, ""), objName));
            }
            if (exportInfo.V0.IsNull())
            {
                throw new WarnException(1250119, string.Format(R.G(125058003, ""), objName));
            }
        }
    }
}
