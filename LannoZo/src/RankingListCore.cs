/*
 * Pushes ranking data to the page. DisPlayRankList sends the entity to one page callback and the
 * second string to another, each looked up by name when called, and logs any failure together with
 * both values.
 */
using CefSharp;
using common;
using Newtonsoft.Json;
using System;
using NORRAREL.Automation.Model.BusinessModel;

namespace LannoZo
{
    public class RankingListCore : WebCore
    {
        private IJavascriptCallback RankingListRefreshState
        {
            get
            {
                return GetJavascriptCallback("RankingListRefreshState");
            }
        }

        private IJavascriptCallback RankingListRefreshFieldValue
        {
            get
            {
                return GetJavascriptCallback("RankingListRefreshFieldValue");
            }
        }

        public void DisPlayRankList(RankingListEntity arg1, string arg2)
        {
            try
            {
                // Each callback is optional; a missing one is skipped without stopping the other.
                RankingListRefreshState?.ExecuteAsync(arg1);
                RankingListRefreshFieldValue?.ExecuteAsync(arg2);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("排行榜数据发送失败:{0},阈值是:{1},原因是:{2}", JsonConvert.SerializeObject(arg1), arg2, ex));
            }
        }
    }
}
