/*
 * Formatting functions: an upper-case that tolerates null, integer maxima, converters of amounts
 * and dates into Chinese uppercase, and a converter of amounts into English words.
 * TransToBigChinese turns the amount into a string of whole fen, walks its digits from left to
 * right, pairs each digit with a unit counted from the right end of chineseUnits, and applies zero
 * rules at each step. MoneyToWords splits the rounded amount into integer and cent parts and
 * spells each with NumberToWords.
 */
using System;
using Push.Core;

namespace SyraZo {
    public class PrintFunctions {

        public static string MyUpperCase(string s) {

            return s == null ? "" : s.ToUpper();
        }

        public static int MyMaximum(int val1, int val2) {
            return Math.Max(val1, val2);
        }

        public static long MyMaximum(long val1, long val2) {
            return Math.Max(val1, val2);
        }

        /// <summary>
        /// Non-numeric input returns an error text instead of throwing; a negative amount is
        /// converted from its absolute value, with a sign text put in front.
        /// </summary>
        public static string TransToBigChinese(object value) {
            decimal val;
            val = default(decimal);
            var sign = string.Empty;
            string result = null;

            try {
                decimal val1 = Convert.ToDecimal(value);
                
                if (val1 < 0m) {
                    sign = R.G(3510010, "金额小于零");
                }

                val = Math.Abs(val1);
            } catch {
                return R.G(3510011, "无效的数值");
            }

            if (val > 9999999999999.99M)
                return R.G(3510012, "数值的整数位数超过了支持的范围。");

            // Rounds to whole fen (midpoint to even) and takes the digits, so 10.50 gives "1050".
            // The limit above keeps this to 15 digits, and the unit index counts from the right,
            // so the last digit uses index 0.
            var str = Convert.ToInt64(val * 100).ToString();

            int startIndex = str.Length;

            int lroCount = 0;
            while (lroCount < startIndex) {
                var val1 = int.Parse(str.Substring(lroCount, 1));

                //拿到当前数字
                var cnum = chineseDigits.Substring(val1, 1);

                //从右向左递增单位
                var digit = chineseUnits.Substring(startIndex - lroCount - 1, 1);

                if (cnum != R.G(5015703, "零")) {
                    result += cnum + digit;
                } else {
                    // A zero at 元, 万 or 亿 first trims trailing zero characters, so no zero stands
                    // just before those units.
                    if (digit == R.G(5015704, "元") || digit == R.G(5015705, "万") || digit == R.G(5015706, "亿") || digit == R.G(5015703, "零")) {
                        while (result.EndsWith(R.G(5015703, "零"))) {
                            result = result.Substring(0, result.Length - 1);
                        }
                    }
                    // 元 and 亿 are written even for a zero digit, and 万 too unless the text ends in
                    // 亿. With the default texts, 100000000.00 gives 壹亿元, with no 万 after 亿.
                    if (digit == R.G(5015704, "元") || (digit == R.G(5015705, "万") && !result.EndsWith(R.G(5015706, "亿"))) || digit == R.G(5015706, "亿")) {
                        result += digit;
                    } else {
                        // Any other zero adds one zero character only when the text does not
                        // already end in one; if the text ends in 元, it adds one only when the
                        // last two characters start with a zero. With the default texts, 1005.00
                        // gives 壹仟零伍元: one zero for the empty hundreds and tens, and none for 角
                        // and 分.
                        var beforeIsZeroFlag = result != null && result.EndsWith(R.G(5015703, "零"));
                        var afterIsEndFlag = result != null && result.EndsWith(R.G(5015704, "元"));

                        // With fewer than two characters, including null when the amount is 0, the
                        // two-character check is skipped; the zero added for 0 is trimmed below,
                        // and the empty-result branch supplies the final text.
                        if (result != null && result.Length > 1) {
                            var cnum1 = result.Substring((result.Length - 2), 2);
                            var flagAndCheck = cnum1.StartsWith(R.G(5015703, "零"));
                            if (!beforeIsZeroFlag && (flagAndCheck || !afterIsEndFlag))
                                result += cnum;
                        } else {
                            if (!beforeIsZeroFlag && !afterIsEndFlag)
                                result += cnum;
                        }
                    }
                }
                lroCount++;
            }

            // A zero added for 分 is removed here, so 10.50 builds 壹拾元伍角零 and returns 壹拾元伍角.
            while (result.EndsWith(R.G(5015703, "零"))) {
                result = result.Substring(0, result.Length - 1);
            }

            while (result.EndsWith(R.G(5015706, "亿"))) {
                result += R.G(5015707, "整");
            }

            if (string.IsNullOrEmpty(result)) {
                result = R.G(5015708, "零元整");
            }

            return $"{sign}{result}";
        }


        private static readonly string chineseDigits = R.G(5019314, "零壹贰叁肆伍陆柒捌玖");
        private static readonly string chineseUnits = R.G(5019315, "分角元拾佰仟万拾佰仟亿拾佰仟万");

        /// <summary>
        /// Year digits are spelled one by one, so 2024 gives 贰零贰肆. Months 1, 2 and 10 get a leading
        /// 零 (零壹, 零壹拾), 11 and 12 become 壹拾壹 and 壹拾贰, and 3 to 9 stay a single digit.
        /// </summary>
        public static string DateToChinese(DateTime date, string format) {
            var temp1 = new string[] { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };

            int year = date.Year, month = date.Month, day = date.Day;

            string _year = temp1[year / 1000] + temp1[year / 100 % 10] + temp1[year / 10 % 10] + temp1[year % 10];
            string _month = string.Empty;
            if (month >= 10) {
                if (month == 10)
                    _month = "零壹拾";
                else
                    _month = $"壹拾{temp1[month % 10]}";
            } else {
                if (month == 1 || month == 2)
                    _month = $"零{temp1[month % 10]}";
                else _month = temp1[month % 10];
            }

            string _day = string.Empty;
            // Days 1 to 9 and the days 10, 20 and 30 get a leading 零 (零伍, 零贰拾); other days read
            // tens, 拾, units, so 21 gives 贰拾壹.
            if (day >= 10) {
                if (day == 10 || day == 20 || day == 30)
                    _day = $"零{temp1[day / 10]}拾";
                else
                    _day = $"{temp1[day / 10]}拾{temp1[day % 10]}";
            } else {
                _day = $"零{temp1[day % 10]}";
            }


            // Format codes match exactly and case-sensitively; anything else, including null,
            // returns the full year-month-day form.
            switch (format) {
                case "yyyymmdd":
                    return $"{_year}年{_month}月{_day}日";
                case "yyyy":
                    return $"{_year}年";
                case "mm":
                    return $"{_month}月";
                case "dd":
                    return $"{_day}日";
                default:
                    return $"{_year}年{_month}月{_day}日";
            }
        }

        /// <summary>
        /// 数字金额大写转换(英文币种)
        /// </summary>
        /// <param name="inputVal"></param>
        /// <param name="currencyName">币种代码：USD-美元、CAD-加拿大元、EUR-欧元、GBP-英镑</param>
        /// <returns></returns>
        public static string MoneyToWords(object inputVal, string currencyName) {
            var val = Convert.ToDecimal(inputVal);

            var CurrencyInfo = new System.Collections.Generic.Dictionary<string, string[]>();
            CurrencyInfo.Add("USD", new string[] { "dollar", "dollars", "cent", "cents" });
            CurrencyInfo.Add("CAD", new string[] { "dollar", "dollars", "cent", "cents" });
            CurrencyInfo.Add("EUR", new string[] { "euro", "euros", "cent", "cents" });
            CurrencyInfo.Add("GBP", new string[] { "pound", "pounds", "penny", "pence" });


            // Rounds to cents (midpoint to even), then the int cast truncates toward zero and
            // throws for amounts beyond int range. An unknown currency code throws
            // KeyNotFoundException at the lookup below.
            decimal amounttoconvert = Math.Round(val, 2);
            int integerPart = (int)amounttoconvert;
            int decimalPart = 0;
            string integerWords = string.Empty;
            string decimalWords = string.Empty;

            integerWords = NumberToWords(integerPart);
            if (amounttoconvert.ToString().Contains(".")) {
                // Cents come from the decimal's text: 1.5 prints as "1.5", and PadRight turns "5"
                // into "50". An input with no fraction digits, such as 5, leaves decimalWords
                // empty and drops the cents phrase.
                decimalPart = int.Parse(amounttoconvert.ToString().Split('.')[1].PadRight(2, '0'));
                decimalWords = NumberToWords(decimalPart);
            }
            int currencyIndex = 0;
            int centIndex = 2;
            // The plural name is used only above one, so 0 and 1 take the singular; cents are
            // plural unless exactly 1.
            if (integerPart > 1)
                currencyIndex = 1;
            if (decimalPart != 1)
                centIndex = 3;
            var finalAmountInWords = !string.IsNullOrEmpty(decimalWords) ? (decimalPart == 1 ? $"{integerWords} {CurrencyInfo[currencyName][currencyIndex]} and {decimalWords} {CurrencyInfo[currencyName][centIndex]} Only." : $"{integerWords} {CurrencyInfo[currencyName][currencyIndex]} and {decimalWords} {CurrencyInfo[currencyName][centIndex]} Only.") : $"{integerWords} {CurrencyInfo[currencyName][currencyIndex]} Only.";
            return finalAmountInWords;
        }

        /// <summary>
        /// Peels off millions, thousands and hundreds and recurses on each count, so 1234567 gives
        /// "One Million Two Hundred Thirty Four Thousand Five Hundred Sixty Seven". An input of 0
        /// alone gives lowercase "zero", and 2000 gives "Two Thousand " with a trailing space.
        /// </summary>
        private static string NumberToWords(int number) {
            if (number == 0)
                return "zero";

            if (number < 0)
                return "minus " + NumberToWords(Math.Abs(number));

            string words = "";

            if (number / 1000000 > 0) {
                words += NumberToWords(number / 1000000) + " Million ";
                number %= 1000000;
            }

            if (number / 1000 > 0) {
                words += NumberToWords(number / 1000) + " Thousand ";
                number %= 1000;
            }

            if (number / 100 > 0) {
                words += NumberToWords(number / 100) + " Hundred ";
                number %= 100;
            }

            if (number > 0) {
                string[] units = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven",
                                    "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
                string[] tens = { "Zero", "Ten", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };

                if (number < 20)
                    words += units[number];
                else {
                    words += tens[number / 10];
                    if (number % 10 > 0)
                        words += " " + units[number % 10];
                }
            }

            return words;
        }


    }
}
