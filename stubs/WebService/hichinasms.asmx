<%@ WebService Language="C#" Class="SmsGateway" %>
// Stand-in for the HiChina SMS gateway that Gallevio.Base.Web.SMS.MessageHiChinaBLL sends through
// (the real gateway is a remote server that cannot be had here). It checks the account carried in
// the SecuritySoapHeader against this site's web.config (HiChinaAccount, HiChinaPassword), accepts
// or refuses each number and says why, and appends every accepted message as a line
// "send time <TAB> number <TAB> text" to the file named by web.config's HiChinaSentFile.
using System;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Services;
using System.Web.Services.Protocols;

public class SmsResult
{
    public string Mobile;
    public bool Accepted;
    public string Message;
}

[WebService(Namespace = "http://tempuri.org/")]
public class SmsGateway : WebService
{
    private static readonly object FileLock = new object();

    public SecuritySoapHeader SecuritySoapHeaderValue;

    [WebMethod]
    [SoapHeader("SecuritySoapHeaderValue")]
    public SmsResult[] SendMessage(string[] mobiles, string msg, DateTime sendTime)
    {
        bool accountOk = SecuritySoapHeaderValue != null
            && SecuritySoapHeaderValue.UserName == ConfigurationManager.AppSettings["HiChinaAccount"]
            && SecuritySoapHeaderValue.Password == ConfigurationManager.AppSettings["HiChinaPassword"];
        SmsResult[] results = new SmsResult[mobiles == null ? 0 : mobiles.Length];
        for (int i = 0; i < results.Length; i++)
        {
            SmsResult r = new SmsResult();
            r.Mobile = mobiles[i];
            if (!accountOk) r.Message = "wrong account or password";
            else if (string.IsNullOrEmpty(msg)) r.Message = "empty message";
            else if (mobiles[i] == null || !Regex.IsMatch(mobiles[i], @"^1\d{10}$")) r.Message = "not a mobile number";
            else
            {
                r.Accepted = true;
                r.Message = "accepted for " + sendTime.ToString("yyyy-MM-dd HH:mm:ss");
                lock (FileLock)
                {
                    File.AppendAllText(ConfigurationManager.AppSettings["HiChinaSentFile"],
                        sendTime.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + mobiles[i] + "\t" + msg + "\n");
                }
            }
            results[i] = r;
        }
        return results;
    }
}
