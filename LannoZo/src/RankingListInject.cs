/*
 * Extension methods that expose a RankingListCore as obj_RankingList_Core. One creates a new
 * instance and returns it so the host can push rankings; the other binds an existing instance.
 */
namespace LannoZo
{
    public static class RankingListInject
    {
        public static RankingListCore BindRankingListCore(this NorrarelWebView webView)
        {
            RankingListCore core = new RankingListCore();

            webView.BindObj("obj_RankingList_Core", core);
            return core;
        }

        public static void BindRankingListCore(this NorrarelWebView webView, RankingListCore core)
        {
            webView.BindObj("obj_RankingList_Core", core);
        }
    }
}
