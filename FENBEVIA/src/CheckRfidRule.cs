/*
 * Decides whether an RFID tag string is well formed and also maps a tag's prefix to a numeric pack
 * type. CheckRfId wraps IsNormalRfid with debug logging. IsNormalRfid picks one of two regex
 * formats by the tag's two-digit prefix and then, for most prefixes, confirms the 16th character
 * with the check-digit routine IsElecBillInternal. GetPackTypeByTagIfid stands apart and is not
 * used by the validation path.
 */
using System;
using System.Text.RegularExpressions;
using NLog;

namespace FENBEVIA
{
    public class CheckRfidRule
    {
        /// <summary>
        /// Sixteen weights, one per position. IsElecBillInternal multiplies only the first fifteen
        /// positions by them.
        /// </summary>
        private static int[] FBillCheckCodesDB = new int[] { 8, 14, 7, 6, 13, 3, 1, 9, 11, 5, 15, 2, 10, 4, 12, 16 };
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 校验标签id 
        /// </summary>
        /// <param name="tagIfid">标签 </param>
        /// <returns></returns>
        public static bool CheckRfId(string tagIfid)
        {
            var isSuccess = IsNormalRfid(tagIfid);
            // Logs the tag and the outcome at debug level through NLog.
            logger.Debug(string.Format("校验rfid：{0}，结果{1}", tagIfid, isSuccess));
            return isSuccess;
        }

        public static bool IsNormalRfid(string tagIfid)
        {
            string pattern = "";
            // The prefix chooses the format. Note that StartsWith is tested on the raw string,
            // while the regex and the checksum see the trimmed one.
            if (tagIfid.StartsWith("95") || tagIfid.StartsWith("85") || tagIfid.StartsWith("94") ||
                tagIfid.StartsWith("86") || tagIfid.StartsWith("83"))
            {
                // This is a prefix, then a two-digit value from 20 to 30, then at least 12 digits.
                // With no end anchor, anything of 16 or more characters can match, and the
                // checksum reads only the first 16.
                pattern = @"^(95|85|94|86|83)(20|21|22|23|24|25|26|27|28|29|30)[0-9]{12}";
                if (!Regex.Match(tagIfid.Trim(), pattern).Success)
                {
                    return false;
                }

                return IsElecBillInternal(tagIfid.Trim());
            }
            else
            {
                // This is exactly 16 characters: a prefix, a year from 2018 to 2020, then ten
                // digits.
                pattern = @"^(97|98|87)(2018|2019|2020)[0-9]{10}$";
                if (!Regex.Match(tagIfid.Trim(), pattern).Success)
                {
                    return false;
                }

                // Tags starting with 97 pass on format alone. Tags starting with 98 or 87 also
                // need a matching check digit.
                return tagIfid.StartsWith("97") || IsElecBillInternal(tagIfid.Trim());
            }
        }

        public static int GetPackTypeByTagIfid(string tagIfid)
        {
            // Prefixes 87 and 85 share type 3. Any prefix not listed falls back to 1, the same as
            // 95, 97 and 98.
            if (tagIfid.StartsWith("87") || tagIfid.StartsWith("85"))
            {
                return 3;
            }
            else if (tagIfid.StartsWith("95") || tagIfid.StartsWith("97") || tagIfid.StartsWith("98"))
            {
                return 1;
            }
            else if (tagIfid.StartsWith("94"))
            {
                return 4;
            }
            else if (tagIfid.StartsWith("86"))
            {
                return 5;
            }
            else if (tagIfid.StartsWith("83"))
            {
                return 6;
            }
            else
            {
                return 1;
            }
        }


        /// <summary>
        /// 验证单据内码合法性
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool IsElecBillInternal(string code)
        {
            try
            {
                char[] chArrary = code.ToCharArray();
                int[] iRfidArray = new int[chArrary.Length];
                // Each character becomes a number. Digits give 0–9, and letters in either case
                // give 10–35; for example 'B' is 66 − 55 = 11.
                for (int i = 0; i < iRfidArray.Length; i++)
                {
                    if (chArrary[i] > '`')
                    {
                        iRfidArray[i] = chArrary[i] - 87;
                    }
                    else if (chArrary[i] > '@')
                    {
                        iRfidArray[i] = chArrary[i] - 55;
                    }
                    else
                    {
                        iRfidArray[i] = chArrary[i] - 48;
                    }
                }

                int[] iChecks = new int[4];
                // The check digit is 10 minus the weighted sum of positions 0–14 modulo 10. For
                // example, a sum of 123 gives 10 − 3 = 7.
                iChecks[0] = 10 - ((((((((((((((((iRfidArray[0] *
                                               FBillCheckCodesDB[0]) + (iRfidArray[1] * FBillCheckCodesDB[1])) +
                                              (iRfidArray[2] * FBillCheckCodesDB[2])) +
                                             (iRfidArray[3] * FBillCheckCodesDB[3])) +
                                            (iRfidArray[4] * FBillCheckCodesDB[4])) +
                                           (iRfidArray[5] * FBillCheckCodesDB[5])) +
                                          (iRfidArray[6] * FBillCheckCodesDB[6])) + (iRfidArray[7] * FBillCheckCodesDB[7])) +
                                        (iRfidArray[8] * FBillCheckCodesDB[8])) + (iRfidArray[9] * FBillCheckCodesDB[9])) +
                                       (iRfidArray[10] * FBillCheckCodesDB[10])) +
                                      (iRfidArray[11] * FBillCheckCodesDB[11])) +
                                     (iRfidArray[12] * FBillCheckCodesDB[12])) +
                                    (iRfidArray[13] * FBillCheckCodesDB[13])) + (iRfidArray[14] * FBillCheckCodesDB[14])) % 10);
                // A sum that is a multiple of 10 yields 10, so it is folded to 0 to stay a single
                // digit.
                if (iChecks[0] == 10)
                {
                    iChecks[0] = 0;
                }

                // The 16th character's value must equal the computed check digit.
                if (iRfidArray[15] == iChecks[0])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
