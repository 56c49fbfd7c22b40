namespace Push.Data
{
    /// <summary>
    /// 语言文本
    /// </summary>
    public class LangText : INamedItem
	{
        /// <summary>
        /// 构建LangText
        /// </summary>
        /// <param name="langId">语言ID</param>
        /// <param name="text">文本</param>
        public LangText(string langId,string text)
        {
            LangID = langId;
            Text = text;
        }

        #region Value members

        /// <summary>
        /// 语言ID
        /// </summary>
        public string LangID
        {
            get;
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get;
        }

        /// <summary>
        /// 名字
        /// </summary>
        string INamedItem.Name => LangID;

        #endregion
    }
}
