namespace Gallevio.Base.Util
{
    /// <summary>
    /// 自定义数据类型处理类
    /// </summary>
    public class CustomString
    {
        public CustomString()
        {

        }

        /// <summary>
        /// 指定字符开始位置及要返回部分的分割字符串
        /// </summary>
        /// <param name="theString">被处理字符串</param>
        /// <param name="theChar">指定字符</param>
        /// <param name="startFrom">开始位置(L为左边第一个,R为右边第一个)</param>
        /// <param name="returnPart">返回部分(L为指定字符左面)</param>
        /// <returns></returns>
        public static string SplitString(string theString, char theChar, string startFrom, string returnPart)
        {
            char theCharCheck;
            int j;
            string returnString;

            int i = theString.Length;

            if (startFrom == "R")       //查找字符从右边开始
            {
                j = i - 1;
                while (j >= 0)
                {
                    theCharCheck = theString[j];
                    if (theCharCheck == theChar) break;
                    j--;
                }

                if (returnPart == "R")        //分割字符右边部分
                {
                    returnString = theString.Substring(j + 1);
                }
                else
                {
                    // A missing character leaves j at -1, before the string: nothing is left of it.
                    returnString = theString.Substring(0, System.Math.Max(j, 0));
                }
            }
            else
            {
                j = 0;
                while (j < i)
                {
                    theCharCheck = theString[j];
                    if (theCharCheck == theChar) break;
                    j++;
                }

                if (returnPart == "R")
                {
                    // A missing character leaves j at the length, after the string: nothing is right
                    // of it.
                    returnString = theString.Substring(System.Math.Min(j + 1, i));
                }
                else
                {
                    returnString = theString.Substring(0, j);
                }
            }

            return returnString;
        }

        /// <summary>
        /// 指定字符开始位置及要返回部分的分割字符串
        /// </summary>
        /// <param name="theString">被处理字符串</param>
        /// <param name="theChar">指定字符</param>
        /// <returns></returns>
        public static string SplitString(string theString, char theChar)
        {
            // Returns the text after the last occurrence, e.g. a file extension without the dot.
            return SplitString(theString, theChar, "R", "R");
        }
    }
}
