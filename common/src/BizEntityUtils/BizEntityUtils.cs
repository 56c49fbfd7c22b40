using System.Linq;
using NORRAREL.Automation.Model.BusinessModel;

namespace common.BizEntityUtils
{
    public static class BizEntityUtils
    {
        /// <summary>
        /// The text overlaid on the camera image for one scan: operation, waybill, operator, next
        /// outlet, chute, destination mark and time, the blank ones left out; only the waybill in easy
        /// mode; cut to the camera's character limit when one is known.
        /// </summary>
        public static string GetOsdPrintText(CameraPrintCodeEntity entity)
        {
            var parts = entity.EasyMode
                ? new[] { entity.WayBillNo }
                : new[] { entity.OpName, entity.WayBillNo, entity.UserName, entity.NextOrgCode, entity.LatticeNo ?? entity.Extend1, entity.Extend3, entity.OptTime };
            string text = string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
            return entity.MaxTextSize > 0 && text.Length > entity.MaxTextSize ? text.Substring(0, entity.MaxTextSize) : text;
        }
    }
}
