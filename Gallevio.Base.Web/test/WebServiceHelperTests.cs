/*
 * HostFixture makes throwaway certificates and a fresh certificate store. It then starts a stub
 * web service on an HTTP port and on an HTTPS port that demands the client certificate, and
 * Dispose stops it. The tests call WebServiceHelper.Excute with a model or with plain arguments
 * and check answers, out values, the SOAP header, proxy caching and refusals.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Gallevio.Base.Web;
using Xunit;

public class HostFixture : IDisposable
{
    public const string Http = "http://127.0.0.1:8082/", Https = "https://127.0.0.1:8443/";
    /// <summary>
    /// certs serves as the working directory of every script and as the new config home.
    /// </summary>
    string root = AppContext.BaseDirectory, certs = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public HostFixture()
    {
        while (!File.Exists(Path.Combine(root, "stubs/host.sh"))) root = Path.GetDirectoryName(root);
        Directory.CreateDirectory(certs);
        // Mono keeps its certificate store under XDG_CONFIG_HOME/.mono: use a fresh one. certmgr
        // writes store "My" only, X509Store(location) reads "MY". Mono 6.8 cannot use an RSA key
        // whose private numbers have a leading zero byte, so the client key is made until it has none.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", certs);
        const string req = "openssl req -x509 -newkey rsa:2048 -nodes -days 1 2>/dev/null -subj /CN=";
        // The until loop remakes the client key while grep finds one of the listed integer
        // lengths. The rest makes the server certificate, packs the client key into a PKCS#12 file
        // with password p, imports it and renames the store folder. Finally it starts the host
        // with the client certificate as the trusted CA.
        Run("until " + req + "GallevioTestClient -keyout cli.key -out cli.crt && ! openssl rsa -in cli.key -traditional -outform DER"
            + " | openssl asn1parse -inform DER | grep -Eq \"l= *(12[0-7]|25[0-5]) prim\"; do :; done; " + req + "127.0.0.1 -keyout srv.key"
            + " -out srv.crt && openssl pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -passout pass:p"
            + " -inkey cli.key -in cli.crt -out cli.pfx && certmgr -add -c -p p My cli.pfx >/dev/null && mv .mono/certs/My .mono/certs/MY"
            + " && TLS_PORT=8443 TLS_CERT=$PWD/srv.crt TLS_KEY=$PWD/srv.key TLS_CLIENT_CA=$PWD/cli.crt "
            + root + "/stubs/host.sh start " + root + "/stubs/WebService 8082");
        // The server certificate is self-signed, so every server certificate is accepted for the
        // whole process.
        ServicePointManager.ServerCertificateValidationCallback = delegate { return true; };
    }

    void Run(string script)
    {
        // The script is wrapped in single quotes for bash -c, so it must contain none itself. Any
        // non-zero exit fails the fixture.
        var p = Process.Start(new ProcessStartInfo("bash", "-c '" + script + "'") { WorkingDirectory = certs, UseShellExecute = false });
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
    }

    public void Dispose()
    {
        Run(root + "/stubs/host.sh stop 8082; rm -rf " + certs);
    }
}

/// <summary>
/// Both test classes that name host share one HostFixture, and xUnit runs the tests of one
/// collection one after another.
/// </summary>
[CollectionDefinition("host")]
public class HostCollection : ICollectionFixture<HostFixture> { }

[Collection("host")]
public class WebServiceHelperTests
{
    const string Demo = HostFixture.Http + "DemoService.asmx";

    [Fact]
    public void Excute_ReturnsAnswerAndOutValue()
    {
        var model = new WebServiceMOD { Url = Demo, ClassName = "DemoService", FuncName = "Divide" };
        foreach (var p in new object[] { 17, 5, 0 }) model.Parameters.Add(p);
        Assert.Equal(3, WebServiceHelper.Excute(model));
        // The third parameter is an out slot. Excute writes the out value back into the list: 17
        // divided by 5 gives 3 with 2 left over.
        Assert.Equal(2, model.Parameters[2]);
        Assert.Equal(4, WebServiceHelper.Excute(Demo, "DemoService", "Divide", 9, 2, 0));
    }

    dynamic WhoAmI(bool recompile)
    {
        var model = new WebServiceMOD { Url = Demo, ClassName = "DemoService", FuncName = "WhoAmI", IsRecompile = recompile };
        model.SHeader = new SecuritySoapHeaderMOD { UserName = "u1", Password = "p1", Data = "d1" };
        return WebServiceHelper.Excute(model);
    }

    [Fact]
    public void Excute_SendsHeader_CachesProxyUnlessRecompile()
    {
        dynamic a = WhoAmI(false), b = WhoAmI(false), c = WhoAmI(true);
        Assert.Equal("u1 p1 d1", a.UserName + " " + a.Password + " " + a.Data);
        // Two calls without recompiling reuse one proxy type. The recompiling call after them
        // makes a new one.
        Assert.Same(a.GetType(), b.GetType());
        Assert.NotSame(a.GetType(), c.GetType());
    }

    [Fact]
    public void Excute_OverHttpsWithClientCertificate()
    {
        // An unknown subject gives null instead of throwing.
        Assert.Null(WebServiceHelper.GetCertificate("NoSuchSubject", StoreLocation.CurrentUser));
        var cert = WebServiceHelper.GetCertificate("GallevioTestClient", StoreLocation.CurrentUser);
        Assert.Equal(3, WebServiceHelper.Excute(HostFixture.Https + "DemoService.asmx", "DemoService", "Divide", cert, 17, 5, 0));
    }

    [Theory]
    [InlineData("", "DemoService", "Divide", "URL地址不能为空")]
    [InlineData(Demo, "", "Divide", "类名不能为空")]
    [InlineData(Demo, "DemoService", "", "方法名不能为空")]
    [InlineData("127.0.0.1:8082/DemoService.asmx", "DemoService", "Divide", "http://")]
    [InlineData(Demo, "NoService", "Divide", "类名不存在")]
    [InlineData(Demo, "DemoService", "NoMethod", "方法名不存在")]
    public void Excute_RefusesBadCall(string url, string cls, string func, string error)
    {
        // ThrowsAny also accepts subclasses of ArgumentException, and the message only has to
        // contain the given text.
        var ex = Assert.ThrowsAny<ArgumentException>(() => WebServiceHelper.Excute(url, cls, func));
        Assert.Contains(error, ex.Message);
    }
}
