/*
 * Describes producers of marked output. Most calls take source bytes plus descriptive strings and
 * return new bytes. The GetIsoMark variants also take document info and a DataTable flow list. The
 * last two calls build images from text alone, one from a mark and lines and one from a list of
 * texts at a font size.
 */
using System.Collections.Generic;
using System.Data;

namespace SyraZo
{
    public interface IWaterMark
    {
        byte[] GetIsoMark(string docInfo, DataTable flowList, byte[] bt, string markInfoStr, string shadowInfoStr);
        byte[] GetIsoMarks(string docInfo, DataTable flowList, byte[] bt, string markInfoStr, string shadowInfoStr, string markListStr);
        /// <summary>
        /// 抄报日期水印
        /// </summary>
        byte[] GetBokMark(byte[] bt, string markInfoStr);
        /// <summary>
        /// 仅支持日期
        /// </summary>
        byte[] GetSimpleMark(byte[] bt,string markInfoStr, string shadowInfoStr);
        byte[] GetFontMark(byte[] bt, string isoMAInfoStr);
        byte[] GetFontMarkInImage(byte[] bt, string isoMAInfoStr);

        byte[] GetImageSign(string mark, string lines);

        byte[] GetMarkImage(List<string> texts, float fontSize);
    }
}
