/*
 * Sends through MessageHelper to a gateway stub run by the shared host collection fixture. The
 * stub is expected to log each accepted message to a file as tab-separated time, number and text.
 * Every test uses its own text, so Sent picks out only that test's lines, even across runs.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Gallevio.Base.Web.SMS;
using Xunit;

[Collection("host")]
public class MessageHelperTests
{
    string text = "msg " + Guid.NewGuid();

    static string[] Sent(string text)
    {
        const string file = "/tmp/hichina-sms-sent.txt";
        // A missing log counts as nothing sent.
        return (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Where(l => l.EndsWith("\t" + text)).ToArray();
    }

    [Theory]
    [InlineData(null)]
    [InlineData("2030-01-02 03:04:05")]
    public void Send_ReachesGatewayAtTime(string time)
    {
        var when = time == null ? (DateTime?)null : DateTime.Parse(time);
        var results = MessageHelper.Send("13800000000,13912345678", text, when);
        Assert.Equal("13800000000 13912345678", string.Join(" ", results.Where(r => r.IsSuccess).Select(r => r.MobilePhone)));
        var sent = Sent(text).Select(l => l.Split('\t')).ToArray();
        Assert.Equal("13800000000 13912345678", string.Join(" ", sent.Select(l => l[1])));
        var at = DateTime.Parse(sent[0][0]);
        // Without a time, the logged time must be within a minute of now. A given time must arrive
        // unchanged.
        Assert.True(when == null ? Math.Abs((at - DateTime.Now).TotalMinutes) < 1 : at == when);
    }

    [Theory]
    [InlineData("13800000000", null)]
    [InlineData("13800000000,1380000", typeof(ArgumentException))]
    public async Task AsyncSend_ReportsResultsOrError(string numbers, Type error)
    {
        var done = new TaskCompletionSource<AsyncSendCompletedEventArgs>();
        MessageHelper.AsyncSend(numbers, text, null, e => done.SetResult(e), "caller");
        // The delay bounds the wait, so a callback that never comes fails the test instead of
        // hanging it.
        Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(60000)));
        var args = await done.Task;
        Assert.Equal("caller", args.UserState);
        Assert.Equal(error, args.Error?.GetType());
        // On error Results is null, so the comparison gives false, which matches an error being
        // present. The short number is expected to fail the whole call through Error rather than
        // by throwing.
        Assert.Equal(error == null, args.Results?.Single().IsSuccess == true);
    }

    [Theory]
    [InlineData("")]
    [InlineData("13800000000,23800000000")]
    public void Send_RefusesBadNumbersBeforeSending(string numbers)
    {
        Assert.Throws<ArgumentException>(() => MessageHelper.Send(numbers, text, null));
        // Empty input and a number starting with 2 are refused before any request, so nothing is
        // logged.
        Assert.Empty(Sent(text));
    }

    [Fact]
    public void Send_WrongAccountGetsGatewayRefusal()
    {
        var settings = ConfigurationManager.AppSettings;
        // appSettings are read-only at run time: open them to give the library a wrong password.
        typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
        var password = settings["HiChinaSMSPassword"];
        settings["HiChinaSMSPassword"] = "wrong";
        // The password is restored in finally because every later test shares these appSettings.
        try
        {
            var r = MessageHelper.Send("13800000000", text, null).Single();
            Assert.False(r.IsSuccess);
            Assert.Equal("wrong account or password", r.Message);
            Assert.Empty(Sent(text));
        }
        finally { settings["HiChinaSMSPassword"] = password; }
    }
}

