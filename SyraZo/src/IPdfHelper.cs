/*
 * Declares a single conversion from PDF bytes to a list of text strings.
 */
using System.Collections.Generic;

namespace SyraZo
{
    public interface IPdfHelper
    {
        /// <summary>
        /// PDF转文本
        /// </summary>
        List<string> ConvertPdfToText(byte[] bytes);
    }
}
