<%@ WebService Language="C#" Class="DemoService" %>
// Stand-in for a SOAP web service (any ASP.NET .asmx service) that a program calls through
// Gallevio.Base.Web.WebServiceHelper.Excute: a method with an out parameter and a method that
// reads the caller's SecuritySoapHeader (UserName, Password, Data). Every answer is computed
// from the call's input.
using System.Web.Services;
using System.Web.Services.Protocols;

public class Caller
{
    public string UserName;
    public string Password;
    public string Data;
}

[WebService(Namespace = "http://tempuri.org/")]
public class DemoService : WebService
{
    public SecuritySoapHeader SecuritySoapHeaderValue;

    /// <summary>Integer division: the quotient is returned, the remainder comes back as out.</summary>
    [WebMethod]
    public int Divide(int dividend, int divisor, out int remainder)
    {
        remainder = dividend % divisor;
        return dividend / divisor;
    }

    /// <summary>The values of the SecuritySoapHeader this call carried (all null without one).</summary>
    [WebMethod]
    [SoapHeader("SecuritySoapHeaderValue")]
    public Caller WhoAmI()
    {
        Caller c = new Caller();
        if (SecuritySoapHeaderValue != null)
        {
            c.UserName = SecuritySoapHeaderValue.UserName;
            c.Password = SecuritySoapHeaderValue.Password;
            c.Data = SecuritySoapHeaderValue.Data;
        }
        return c;
    }
}
