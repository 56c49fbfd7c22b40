/*
 * Static wrappers that pass each call unchanged to PrintFunctions and return its result, giving
 * FastReport a plain public class whose methods PrintHelper.Init can look up by name and register
 * as report functions.
 */
using System;
using Push.Data;
using FastReport;

namespace SyraZo.Windows
{
	public static class CustomFunctions
	{
		public static string MyUpperCase(string s)
		{
		    return PrintFunctions.MyUpperCase(s);
		}
		
        /// <summary>
        /// MyMaximum has two overloads, so Type.GetMethod cannot find it by name alone; Init
        /// registers only methods that have a single overload.
        /// </summary>
        public static int MyMaximum(int val1, int val2)
        {
            return PrintFunctions.MyMaximum(val1, val2);
        }

        public static long MyMaximum(long val1, long val2)
        {
            return PrintFunctions.MyMaximum(val1, val2);
        }

        public static string TransToBigChinese(object value)
        {
            return PrintFunctions.TransToBigChinese(value);
        }
        
        public static string DateToChinese(DateTime date, string format)
        {
            return PrintFunctions.DateToChinese(date, format);
        }

        public static string MoneyToWords(object inputVal, string currencyName)
        {
            return PrintFunctions.MoneyToWords(inputVal, currencyName);
        }
	}
}
