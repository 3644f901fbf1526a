/*
 * Static checks that a string fits a pattern: mobile number, integer, email address or IPv4
 * address. Each returns false for null or empty input before running its regular expression. Each
 * pattern is anchored at both ends, so the whole string must match.
 */
using System.Text.RegularExpressions;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 验证相关操作类
    /// </summary>
    public sealed class ValidateHelper
    {
        /// <summary> 
        /// 验证是否为手机号码　　 
        /// </summary> 
        /// <param name="mobile">手机号</param> 
        public static bool IsMobile(string mobile)
        {
            if (string.IsNullOrEmpty(mobile))
            {
                return false;
            }
            // Exactly eleven digits: a 1, then 3, 5 or 8, then nine more.
            return Regex.IsMatch(mobile, @"^1[358]\d{9}$");
        }

        /// <summary> 
        /// 验证是否为数字 
        /// </summary> 
        /// <param name="num">数字</param> 
        /// <param name="flag"> 
        /// <para>为true时：判断是否为整数（可带负号） </para>
        /// <para>为false：判断是否为非负整数</para>
        /// </param> 
        public static bool IsNumber(string num, bool flag)
        {
            if (string.IsNullOrEmpty(num))
            {
                return false;
            }
            if (flag)
            {
                // Allows only an optional leading minus sign; a plus sign, spaces or a decimal
                // point fail.
                return Regex.IsMatch(num, @"^\-?\d+$");
            }
            return Regex.IsMatch(num, @"^\d+$");
        }

        /// <summary> 
        /// 验证是否为邮箱地址 
        /// </summary> 
        /// <param name="email">邮箱地址</param> 
        public static bool IsEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return false;
            }

            // The local part is letters, digits, underscores, hyphens and dots. The domain is
            // either dotted labels or the bracketed start of a numeric address, ending in two to
            // four letters or one to three digits.
            return Regex.IsMatch(email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }

        /// <summary> 
        /// 验证是否为ip地址 
        /// </summary> 
        /// <param name="ip">ip地址</param> 
        public static bool IsIPAddress(string ip)
        {
            // The first octet must be 1 to 223 and the other three 0 to 255, none with a leading
            // zero, so "01" fails in any position.
            if (string.IsNullOrEmpty(ip)) { return false; }
            //1~9 1~99 1~149 1~199 1~223 (1|[1-9]\d|1\d{2}|2[0-1]\d|22[0-3])
            //第二段可使用  \d|[1-9]\d|1\d{2}|2[0-4]\d|25[0-5] => (\d|[1-9]\d|1\d{2}|2[0-4]\d|25[0-5])
            return Regex.IsMatch(ip, @"^([1-9]|[1-9]\d|1\d{2}|2[0-1]\d|22[0-3])(\.(\d|[1-9]\d|1\d{2}|2[0-4]\d|25[0-5])){3}$");


        }

    }
}
