/*
 * SiteFixture copies the example page, its config and the built assembly into a temporary site and
 * serves it through stubs/host.sh, once for the whole class. The tests fetch the page, or post it
 * back with the form fields ASP.NET needs. They then look in the answer for the served scripts,
 * the rendered positions, the TimeOver text or the callback's time.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MivoVex.Tests
{
    /// <summary>
    /// 把示例站点复制到临时目录（bin 中放构建出的 MivoVex.dll），经 stubs/host.sh 在 8081 端口提供
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public const string Url = "http://127.0.0.1:8081/default.aspx";
        /// <summary>
        /// This is four levels above the base directory, and the example files and ../stubs/host.sh
        /// are found from it.
        /// </summary>
        static readonly string Dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        readonly string site = Path.Combine(Path.GetTempPath(), "mivovex-" + Guid.NewGuid().ToString("N"));

        public SiteFixture()
        {
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            foreach (string f in new[] { "default.aspx", "web.config" })
            {
                File.Copy(Path.Combine(Dir, "example", f), Path.Combine(site, f));
            }
            // The control's assembly goes into bin as MivoVex.dll so the site can load it. The
            // host starts only after all files are copied.
            File.Copy(typeof(TipTime).Assembly.Location, Path.Combine(site, "bin", "MivoVex.dll"));
            Host("start " + site + " 8081");
        }

        static void Host(string args)
        {
            // The script path and arguments are joined with spaces, so none of them may contain a
            // space.
            Process p = Process.Start(new ProcessStartInfo("bash", Path.Combine(Dir, "../stubs/host.sh") + " " + args) { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        public void Dispose()
        {
            Host("stop 8081");
            Directory.Delete(site, true);
        }
    }

    public class MivoVexTests : IClassFixture<SiteFixture>
    {
        static WebClient Client()
        {
            return new WebClient { Encoding = Encoding.UTF8 };
        }

        /// <summary>取页面，再带其视图状态、事件验证和两个位置隐藏域回发</summary>
        static string Post(string url, string fields, string hid = ",")
        {
            // A first GET supplies the view state and event validation that the postback needs.
            // Both position fields get hid, which defaults to a comma.
            string page = Client().DownloadString(url);
            NameValueCollection form = new NameValueCollection { { "tip_hid", hid }, { "tip4_hid", hid } };
            foreach (Match m in Regex.Matches(page, "id=\"(__VIEWSTATE|__EVENTVALIDATION)\" value=\"([^\"]*)\""))
            {
                form.Add(m.Groups[1].Value, m.Groups[2].Value);
            }
            foreach (string pair in fields.Split('&'))
            {
                // Each pair must contain '=' and values are taken as they stand, so a value must
                // not hold '&' or '='.
                form.Add(pair.Split('=')[0], pair.Split('=')[1]);
            }
            return Encoding.UTF8.GetString(Client().UploadValues(url, form));
        }

        [Fact]
        public void ScriptUrlsServeTheControlScripts()
        {
            string page = Client().DownloadString(SiteFixture.Url);
            // Every script src beginning with / is HTML-decoded to undo escaped characters, then
            // fetched, and the results are joined into one text.
            string scripts = string.Concat(Regex.Matches(page, "src=['\"](/[^'\"]+)['\"]").Cast<Match>()
                .Select(m => Client().DownloadString("http://127.0.0.1:8081" + WebUtility.HtmlDecode(m.Groups[1].Value))));
            Assert.Contains("function MivoVex()", scripts);
            Assert.Contains("MivoVex.prototype.TipTime.prototype.Refresh = function", scripts);
            foreach (string name in new[] { "TipTime", "TipTime2", "TipTime3", "TipTime4" })
            {
                Assert.Contains("MivoVex.prototype.TipTime.prototype." + name + " = function", scripts);
            }
        }

        [Fact]
        public void PostedPositionIsRendered()
        {
            // The position field 120,80 is expected to become left and top on both controls.
            string page = Post(SiteFixture.Url, "post=Postback", "120,80");
            Assert.Matches("id=\"tip\" style=\"[^\"]*left:120px;top:80px;", page);
            Assert.Matches("id=\"tip4\" style=\"[^\"]*left:120px;top:80px;", page);
        }

        [Fact]
        public void PostbackWithoutPositionKeepsThePage()
        {
            // With an empty position field the style keeps its original end, with no left or top.
            string page = Post(SiteFixture.Url, "post=Postback", "");
            Assert.Matches("id=\"tip\" style=\"[^\"]*cursor:move;position:absolute;\"", page);
            Assert.Matches("id=\"tip4\" style=\"[^\"]*cursor:move;position:absolute;\"", page);
        }

        [Theory]
        [InlineData(-1, true)]
        [InlineData(60, false)]
        public void PostbackRaisesTimeOverOnlyAfterEndTime(int seconds, bool raised)
        {
            // Event target tip makes this a postback from the control. The s value is expected to
            // set the end time in seconds from now: -1 is already past and 60 is still ahead.
            string page = Post(SiteFixture.Url + "?s=" + seconds, "__EVENTTARGET=tip&__EVENTARGUMENT=");
            Assert.Equal(raised, page.Contains("TimeOver:"));
        }

        [Fact]
        public void CallbackAnswersServerTimeInMilliseconds()
        {
            string answer = Post(SiteFixture.Url, "__CALLBACKID=tip&__CALLBACKPARAM=");
            long ms = long.Parse(answer.Substring(answer.IndexOf('|') + 1));
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // The text after the first | is read as milliseconds since the Unix epoch in UTC. The
            // window allows 5 seconds for the request and 1 second of clock drift.
            Assert.InRange(ms, now - 5000, now + 1000);
        }
    }
}
