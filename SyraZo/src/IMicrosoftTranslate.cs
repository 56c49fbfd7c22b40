using System.Net.Http;

namespace SyraZo
{
    /// <summary>
    /// Machine translation between culture codes.
    /// </summary>
    public interface IMicrosoftTranslate
    {
        /// <summary>
        /// 使用微软翻译机器翻译
        /// </summary>
        /// <param name="text">原文</param>
        /// <param name="fromCulture">原语言类型</param>
        /// <param name="toCulture">翻译之后的文字类型</param>
        /// <returns>返回翻译的结果</returns>
        string Translate(string text, string fromCulture, string toCulture);
    }
}
