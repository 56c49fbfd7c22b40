/*
 * Sends two queries to the gateway for one operation MAC. The type 1 query fills
 * ExceptionLitticeNo with the abnormal, non-conforming and contraband chute values. The type 2
 * query decides the out flag for special-shaped sorting. The second query runs whether or not the
 * first succeeded. Every path assigns the out flag, and failures leave it false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace HttpTransport.DataService
{
    /// <summary>
    /// 分拣结果具有特殊格口的分拣结果
    /// </summary>
    public class GetOffDataService
    {
        #region 获取异常格口，不合格格口、超大件格口、禁寄格口、超试点调整时效格口、安检拒件格口

        /// <summary>
        /// 获取异常格口，不合格格口、超大件格口、禁寄格口、超试点调整时效格口、安检拒件格口
        /// </summary>
        ///<param name="mac">格口所属番区</param>
        public static ExceptionLitticeNo GetExceptionLitticeNo(string mac, out bool isAllowIsAllowSpecialShapedSorting)
        {
            // Created before the try so that the outer catch can still return it with the error
            // filled in.
            var result = new ExceptionLitticeNo();
            try
            {
                var operationReq = new JObject()
                {
                    {"operationMac",mac},
                    {"type",1} //获取异常格口和不合格格口的标识
                };

                var path = "Norrarel_BusiGateway/client/query/newQueryLattice";
                // A reply that is not a JObject makes the cast throw into the outer catch; a null
                // reply simply fails the respcode check.
                var getResult = (JObject)HttpHelp.Post(HttpHelp.WcsServerHttpClient, path, operationReq, true);
                if ("000".Equals(getResult?.Value<string>("respcode")))
                {
                    result.bIsGetSuccess = true;
                    result.abnormal = getResult.Value<JObject>("data").Value<string>("abnormal");
                    // Only these three fields are copied from data. A missing data object throws
                    // into the outer catch, which also skips the second query.
                    result.nonLattice = getResult.Value<JObject>("data").Value<string>("nonLattice"); ;
                    result.anjjNgLattice = getResult.Value<JObject>("data").Value<string>("contrabandLattice");
                }
                else
                {
                    result.bIsGetSuccess = false;
                    // With a null reply, the message is just the fixed prefix.
                    result.ExMessage = "获取异常格口错误" + getResult?.Value<string>("respMessage");
                }

                // This nested try keeps a failing second query from discarding the type 1 result
                // already gathered.
                try
                {
                    var operationReq2 = new JObject()
                    {
                        {"operationMac",mac},
                        {"type",2} //获取是否允许异形件分拣的标识
                    };

                    path = "Norrarel_BusiGateway/client/query/newQueryLattice";
                    getResult = (JObject)HttpHelp.Post(HttpHelp.WcsServerHttpClient, path, operationReq2, true);
                    // Only respcode "100" forbids sorting; any other code, or a null reply, allows
                    // it.
                    if ("100".Equals(getResult?.Value<string>("respcode")))
                    {
                        isAllowIsAllowSpecialShapedSorting = false;  //禁止分拣
                    }
                    else
                    {
                        isAllowIsAllowSpecialShapedSorting = true;  //允许分拣
                    }
                }
                catch (Exception)
                {
                    isAllowIsAllowSpecialShapedSorting = false;  //禁止分拣
                }
                return result;
            }
            catch (Exception ex)
            {
                result.bIsGetSuccess = false;
                result.ExMessage = ex.Message;
                // Any throw before the inner try lands here, so the second query never runs and
                // sorting is forbidden.
                isAllowIsAllowSpecialShapedSorting = false;  //禁止分拣
                return result;
            }
        }
        #endregion

        public class ExceptionLitticeNo
        {
            /// <summary> 是否获取成功 </summary>
            public bool bIsGetSuccess { get; set; }
            /// <summary> 异常格口 </summary>
            public string abnormal { get; set; }
            /// <summary> 不合格格口 </summary>
            public string nonLattice { get; set; }
            /// <summary> 安检拒件格口 </summary>
            public string anjjNgLattice { get; set; }
            /// <summary> 异常信息 </summary>
            public string ExMessage { get; set; }
        }
    }
}
