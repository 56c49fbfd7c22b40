/*
 * Plain holder of the three tenant ids, producing the same upper-cased, colon-joined unique id as
 * Env.
 */
using System;

namespace Push.Core
{
    public class EnvInfo
    {
        public string CompanyID { get; set; }

        public string AccountID { get; set; }

        public string CorpID { get; set; }

        /// <summary>
        /// 计算唯一ID
        /// </summary>
        public string CalcUniqueID()
        {
            return (CompanyID + ":" + AccountID + ":" + CorpID).ToUpper();
        }
    }
}
