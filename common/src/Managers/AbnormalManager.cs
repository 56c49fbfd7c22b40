using common.Models;
using System.Collections.Generic;

namespace common.Managers
{
    /// <summary>
    /// Abnormal parcels waiting to be reported; callers lock AbnormalList while they touch it.
    /// </summary>
    public static class AbnormalManager
    {
        public static List<AbnormalItem> AbnormalList = new List<AbnormalItem>();

        /// <summary>
        /// Attaches the parcel data the device measured to the waiting item of that code.
        /// </summary>
        public static void SetNorrarelPackageInfo(string norrarelCode, PackageData packageData)
        {
            lock (AbnormalList)
            {
                foreach (var item in AbnormalList)
                {
                    if (item.NorrarelCode == norrarelCode)
                    {
                        item.PackageInfo = packageData;
                    }
                }
            }
        }
    }
}
