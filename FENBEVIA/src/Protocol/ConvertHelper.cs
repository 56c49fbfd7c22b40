using System;
using System.Text;

namespace FENBEVIA.Protocol
{
    public class ConvertHelper
    {
        public static String HexStr16(String str)
        {
            StringBuilder result = new StringBuilder();
            String[] arr = str.Split('.');
            for (int i = 0; i < arr.Length; i++)
            {
                // Throws on an empty or non-numeric part; a value above 255 gives more than two
                // digits.
                result.Append(int.Parse(arr[i]).ToString("X2"));
                if (i < arr.Length - 1)
                    result.Append("-");
            }
            return result.ToString().ToUpper();
        }
    }

}
