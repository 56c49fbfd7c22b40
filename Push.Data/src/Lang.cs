/*
 * Keeps one text per language identifier and resolves it for the thread's current culture or for
 * an explicit identifier. Texts live in a NamedCollection of LangText keyed by LangID, so lookups
 * ignore case and each identifier appears at most once. The indexer setter adds, replaces or
 * removes entries, and GetText falls back to a caller-supplied default when nothing matches.
 */
namespace Push.Data
{
    using System.Collections.Generic;
    using System.Threading;
    using Push.Utils;

    /// <summary>
    /// 语言资源
    /// </summary>
    public class Lang
    {
        /*
		 * de-DE 
		 * en-US 
		 * fr-FR 
		 * ja-JP 
		 * zh-CN 
		 * zh-TW 
		 */

        /// <summary>
        /// 德语(德国)
        /// </summary>
        public const string de_DE = "de-DE";

        /// <summary>
        /// 英语(美国)
        /// </summary>
        public const string en_US = "en-US";

        /// <summary>
        /// 法语(法国)
        /// </summary>
        public const string fr_FR = "fr-FR";

        /// <summary>
        /// 日语(日本)
        /// </summary>
        public const string ja_JP = "ja-JP";

        /// <summary>
        /// 简体中文(中国)
        /// </summary>
        public const string zh_CN = "zh-CN";

        /// <summary>
        /// 正体(繁体)中文(台湾)
        /// </summary>
        public const string zh_TW = "zh-TW";

        private NamedCollection<LangText> langTexts;

        /// <summary>
        /// 构建Lang
        /// </summary>
        public Lang()
		{
            langTexts = new NamedCollection<LangText>();
		}

        /// <summary>
        /// 文本内容
        /// </summary>
        /// <param name="langId">语言ID</param>
        public string this[string langId]
        {
            get
            {
                // The name indexer returns null for an absent identifier, so the getter yields
                // null as well.
                LangText theLangText = langTexts[langId];
                if (theLangText != null)
                {
                    return theLangText.Text;
                }
                return null;
            }
            set
            {
                int index = langTexts.MappingIndex(langId);
                // Assigning empty text removes the entry instead of storing it; removing an
                // identifier that is absent does nothing.
                if (!value.IsEmpty())
                {
                    LangText theLangText = new LangText(langId,value);
                    // Replacing keeps the entry's position; the new LangText has the same name, so
                    // the collection's duplicate check accepts it at this index.
                    if (index == -1)
                    {
                        langTexts.Add(theLangText);
                    }
                    else langTexts[index] = theLangText;
                }
                else
                {
                    if (index != -1)
                    {
                        langTexts.RemoveAt(index);
                    }
                }
            }
        }

        /// <summary>
        /// 获取枚举
        /// </summary>
        /// <returns>枚举</returns>
        public IEnumerator<LangText> GetEnumerator()
        {
            foreach (var lt in langTexts)
            {
                yield return lt;
            }
        }

        /// <summary>
        /// 获取当前的文本
        /// </summary>
        /// <param name="defText">默认文本</param>
        /// <returns>文本</returns>
        public string GetText(string defText)
		{
            // The culture's name, such as "zh-CN", is the lookup key, and because case is ignored
            // an entry stored as "ZH-cn" also matches.
            string langId = $"{Thread.CurrentThread.CurrentCulture}";
            return GetText(langId,defText);
		}

        /// <summary>
        /// 获取指定语言ID下的文本
        /// </summary>
        /// <param name="langId">语言ID</param>
        /// <param name="defText">默认文本</param>
        /// <returns>文本</returns>
        public string GetText(string langId, string defText)
        {
            // Unlike the indexer, a missing identifier yields defText; a stored text is never
            // empty because the setter removes empty values.
            int index = langTexts.MappingIndex(langId);
            if (index != -1)
            {
                return langTexts[index].Text;
            }
            return defText;
        }
    }
}
