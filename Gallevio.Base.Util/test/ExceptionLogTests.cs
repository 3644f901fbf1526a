/*
 * Checks ExceptionLogBLL, which keeps exception records in one XML file per year and month inside
 * a given folder. The file is named year-month.xml.webinfo, with the month not zero-padded.
 * Records get a Guid and the current time when added, are listed newest first, can be fetched by
 * Guid, and carry remarks that grow with each update. Each instance uses its own temp folder,
 * removed in Dispose only if it exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gallevio.Base.Util.Log;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class ExceptionLogTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "exl" + Guid.NewGuid().ToString("N"));
        readonly int y = DateTime.Now.Year, m = DateTime.Now.Month;
        public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

        static ExceptionLogMOD Log(string type)
        {
            // The message holds characters that XML must escape and the stack trace holds a
            // newline, so storage has to keep both unchanged.
            return new ExceptionLogMOD { ExceptionType = type, ExceptionMessage = "a < b & c", RequestURL = "http://127.0.0.1/x", User = "u", IsAuthenticated = true, StackTrace = "at A\nat B", Remark = "r" };
        }

        [Fact]
        public void LogListGetAndRemark()
        {
            var bll = new ExceptionLogBLL(dir);
            bll.AddModel(Log("First"));
            bll.AddModel(Log("Second"));
            Assert.True(File.Exists(Path.Combine(dir, y + "-" + m + ".xml.webinfo")));
            var list = bll.GetModels(y, m);
            Assert.Equal(new[] { "Second", "First" }, new[] { list[0].ExceptionType, list[1].ExceptionType });
            var one = bll.GetModel(list[1].Guid, y, m);
            // The fetched record equals a freshly built one that has no Guid or Date set, so
            // equality does not depend on those two fields; the one-item HashSet shows GetHashCode
            // agrees with Equals.
            Assert.Equal(Log("First"), one);
            Assert.Single(new HashSet<ExceptionLogMOD> { Log("First"), one });
            Assert.Equal("http://127.0.0.1/x", one.RequestURL);
            Assert.True(one.IsAuthenticated);
            Assert.True((DateTime.Now - one.Date).TotalMinutes < 1);
            bll.UpdateRemark(one.Guid, "seen", "ann", y, m);
            string remark = bll.UpdateRemark(one.Guid, "fixed", "bob", y, m);
            // Each update appends the text, a newline, an indented dashed line and the user name
            // with a newline; after two updates the remark runs r, seen, a dash line, ann, fixed,
            // a dash line, bob.
            Assert.StartsWith("rseen\n     ----", remark);
            Assert.Contains("ann\nfixed\n     ----", remark);
            Assert.EndsWith("  bob\n", remark);
            Assert.Equal(remark, bll.GetModel(one.Guid, y, m).Remark);
            // Only the record with the matching Guid is changed.
            Assert.Equal("r", bll.GetModel(list[0].Guid, y, m).Remark);
        }

        [Fact]
        public void MissingMonthOrGuidGivesNothing()
        {
            var bll = new ExceptionLogBLL(dir);
            bll.AddModel(Log("Only"));
            // A month with no file and an unknown Guid both give null, while UpdateRemark gives an
            // empty string in both cases, and a BLL with a null folder lists nothing.
            Assert.Null(bll.GetModels(y - 1, m));
            Assert.Null(bll.GetModel("nope", y, m));
            Assert.Equal("", bll.UpdateRemark("nope", "x", "x", y, m));
            Assert.Equal("", bll.UpdateRemark("nope", "x", "x", y - 1, m));
            Assert.Null(new ExceptionLogBLL(null).GetModels(y, m));
        }

        [Fact]
        public void ChangeNewlineToBr()
        {
            var list = new List<ExceptionLogMOD> { Log("A"), new ExceptionLogMOD { StackTrace = "1\n2\n", Remark = "x\n" }, new ExceptionLogMOD() };
            // ChangeNewline edits the records in place, turning every "\n" in StackTrace and
            // Remark into "<br>", and a record with null fields must pass through without error.
            new ExceptionLogBLL(dir).ChangeNewline(list);
            Assert.Equal("at A<br>at B", list[0].StackTrace);
            Assert.Equal("1<br>2<br>", list[1].StackTrace);
            Assert.Equal("x<br>", list[1].Remark);
        }
    }
}
