/*
 * Maps an e-mail address to a registration or a login web page for its mail domain, using two
 * fixed tables of domains. Both methods validate and normalise the address the same way before the
 * lookup.
 */
using System;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 邮件助手
    /// </summary>
    public class MailHelper
    {
        /// <summary>
        /// 获取邮箱注册地址
        /// </summary>
        /// <param name="mailAddr">邮箱地址</param>
        /// <returns></returns>
        public static string GetRegURL(string mailAddr)
        {
            // Null or empty input throws before trimming. An address made only of spaces passes
            // this check and is left to IsEmail.
            if (string.IsNullOrEmpty(mailAddr))
            {
                throw new ArgumentException("邮箱地址不能为空");
            }

            // Trimming happens before validation, so surrounding spaces do not make an address
            // invalid.
            mailAddr = mailAddr.Trim();

            if (!ValidateHelper.IsEmail(mailAddr))
            {
                throw new ArgumentException("不是有效地邮箱地址");
            }

            string domain = mailAddr.Substring(mailAddr.IndexOf('@') + 1).ToLower();
            switch (domain)
            {
                case "126.com":
                case "163.com":
                case "yeah.net":
                    return @"http://reg.email.163.com/mailregAll/reg0.jsp";
                case "sohu.com":
                case "focus.cn":
                case "chinaren.com":
                case "sogou.com":
                    return @"https://passport.sohu.com/web/dispatchAction.action";
                case "sina.com":
                    return @"http://login.sina.com.cn/signup/signup.php";
                case "yahoo.cn":
                case "yahoo.com.cn":
                    return @"https://member.cn.yahoo.com/cnreg/reginfo.html";
                default:
                    // Unknown domains yield an empty string rather than null, so callers test for
                    // empty.
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取登录地址
        /// </summary>
        /// <param name="mailAddr"></param>
        /// <returns></returns>
        public static string GetLoginURL(string mailAddr)
        {
            if (string.IsNullOrEmpty(mailAddr))
            {
                throw new ArgumentException("邮箱地址不能为空");
            }

            mailAddr = mailAddr.Trim();

            if (!ValidateHelper.IsEmail(mailAddr))
            {
                throw new ArgumentException("不是有效地邮箱地址");
            }

            // Uses the same extraction as GetRegURL. The login table lists one domain that the
            // registration table lacks, and it gives several domains pages of their own where
            // registration shares one.
            string domain = mailAddr.Substring(mailAddr.IndexOf('@') + 1).ToLower();
            switch (domain)
            {
                case "126.com":
                    return @"http://mail.126.com";
                case "163.com":
                    return @"http://mail.163.com";
                case "yeah.net":
                    return @"http://mail.yeah.net/";
                case "sohu.com":
                case "focus.cn":
                case "chinaren.com":
                case "sogou.com":
                    return @"http://passport.sohu.com/indexAction.action";
                case "sina.cn":
                case "sina.com":
                    return @"http://mail.sina.com/";
                case "yahoo.cn":
                case "yahoo.com.cn":
                    return @"http://mail.cn.yahoo.com";
                default:
                    return string.Empty;
            }
        }
    }
}
