/*
 * Checks CompressHelper's zip and unzip overloads against each other on byte arrays, files,
 * folders and archives built directly with SharpZipLib's ZipOutputStream, comparing results byte
 * for byte. Each test instance gets its own folder under the temp directory, made in the
 * constructor and removed recursively in Dispose. The sample text repeats one phrase 4000 times,
 * so it is large and very compressible, which lets the level test tell stored output from deflated
 * output by size alone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Gallevio.Base.Util.Compress;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class CompressHelperTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "chz" + Guid.NewGuid().ToString("N"));
        readonly byte[] text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("compress me 压缩 ", 4000)));

        public CompressHelperTests() { Directory.CreateDirectory(root); }
        public void Dispose() { Directory.Delete(root, true); }

        /// <summary>
        /// P joins any number of parts onto the root folder, so P("out", "a.txt") is
        /// root/out/a.txt.
        /// </summary>
        string P(params string[] parts) { return Path.Combine(new[] { root }.Concat(parts).ToArray()); }

        [Fact]
        public void BytesRoundTrip()
        {
            Assert.True(CompressHelper.Zip(text, out byte[] zip));
            CompressHelper.UnZip(out byte[] back, zip);
            Assert.Equal(text, back);
        }

        [Fact]
        public void LevelDecidesSize()
        {
            CompressHelper.Zip(text, out byte[] store, null, CompressType.Store);
            CompressHelper.Zip(text, out byte[] best, null, CompressType.Optimal);
            // Store adds zip headers without compressing, so its output is larger than the input,
            // while Optimal on this repetitive text must shrink it to under a tenth.
            Assert.True(store.Length > text.Length && best.Length < text.Length / 10);
        }

        [Fact]
        public void PasswordNeeded()
        {
            CompressHelper.Zip(text, out byte[] zip, "s3cret", CompressType.Good);
            CompressHelper.UnZip(out byte[] back, zip, "s3cret");
            Assert.Equal(text, back);
            // Both a wrong password and no password must make UnZip throw.
            Assert.ThrowsAny<Exception>(() => CompressHelper.UnZip(out back, zip, "wrong"));
            Assert.ThrowsAny<Exception>(() => CompressHelper.UnZip(out back, zip, null));
        }

        [Theory]
        [InlineData(null, CompressType.Conventional)]
        [InlineData("pw", CompressType.Store)]
        public void FileToZipFileAndBack(string pw, CompressType level)
        {
            File.WriteAllBytes(P("a.txt"), text);
            Assert.True(CompressHelper.Zip(P("a.txt"), P("a.zip"), pw, level));
            // The archive file is read into bytes and unpacked to a folder, pairing the file
            // overload of Zip with the byte overload of UnZip.
            CompressHelper.UnZip(P("out"), File.ReadAllBytes(P("a.zip")), pw);
            Assert.Equal(text, File.ReadAllBytes(P("out", "a.txt")));
        }

        [Theory]
        [InlineData(null, CompressType.Fast)]
        [InlineData("pw", CompressType.Store)]
        public void FolderToBytesAndBack(string pw, CompressType level)
        {
            Directory.CreateDirectory(P("src", "sub", "deep"));
            Directory.CreateDirectory(P("src", "empty"));
            File.WriteAllBytes(P("src", "top.txt"), text);
            File.WriteAllText(P("src", "sub", "deep", "d.txt"), "deep");
            // Zipping a folder keeps the folder's own name as the top entry, so files come back
            // under out/src, and empty folders are kept as entries as well.
            Assert.True(CompressHelper.Zip(P("src"), out byte[] zip, pw, level));
            CompressHelper.UnZip(P("out"), zip, pw);
            Assert.Equal(text, File.ReadAllBytes(P("out", "src", "top.txt")));
            Assert.Equal("deep", File.ReadAllText(P("out", "src", "sub", "deep", "d.txt")));
            Assert.True(Directory.Exists(P("out", "src", "empty")));
        }

        [Fact]
        public void EntriesWithoutFolderEntries_UnzipToFolderAndToBytes()
        {
            // Builds an archive that holds only file entries and no separate folder entries, to
            // check that UnZip creates sub itself; IsStreamOwner is false so disposing the zip
            // stream leaves ms open.
            var ms = new MemoryStream();
            using (var z = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                foreach (string name in new[] { "sub/a.txt", "sub/b.txt" })
                {
                    z.PutNextEntry(new ZipEntry(name));
                    z.Write(Encoding.UTF8.GetBytes(name), 0, name.Length);
                }
            }
            CompressHelper.UnZip(P("out"), ms.ToArray());
            Assert.Equal("sub/b.txt", File.ReadAllText(P("out", "sub", "b.txt")));
            CompressHelper.UnZip(out byte[] all, ms.ToArray());
            // Unzipping to bytes joins the contents of all entries in archive order, so the two
            // names come back concatenated.
            Assert.Equal("sub/a.txtsub/b.txt", Encoding.UTF8.GetString(all));
        }

        [Fact]
        public void MissingSourceGivesFalse()
        {
            // A missing source makes Zip report false and leave the output array null instead of
            // throwing.
            Assert.False(CompressHelper.Zip(P("none"), out byte[] zip));
            Assert.Null(zip);
            Assert.False(CompressHelper.Zip(P("none"), P("n.zip")));
        }

        [Theory]
        [InlineData("../evil.txt")]
        [InlineData("../out2/evil.txt")]
        public void EscapingEntryRefused(string name)
        {
            // out2 sits beside out, so the second name tries to reach a real sibling folder
            // through "..".
            Directory.CreateDirectory(P("out2"));
            var ms = new MemoryStream();
            using (var z = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                z.PutNextEntry(new ZipEntry(name));
                z.Write(text, 0, 10);
            }
            // UnZip must throw on an entry whose path climbs out of the target, and the search
            // afterwards checks that no evil.txt was written anywhere under root.
            Assert.ThrowsAny<Exception>(() => CompressHelper.UnZip(P("out"), ms.ToArray()));
            Assert.Empty(Directory.GetFiles(root, "evil.txt", SearchOption.AllDirectories));
        }
    }
}
