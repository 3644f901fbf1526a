// Stand-in part: the SOAP header of the stand-in services in this folder (DemoService.asmx,
// hichinasms.asmx). It carries what Gallevio.Base.Web.WebServiceHelper.Excute copies from
// WebServiceMOD.SHeader into a service's SecuritySoapHeader.
using System.Web.Services.Protocols;

public class SecuritySoapHeader : SoapHeader
{
    public string UserName;
    public string Password;
    public string Data;
}
