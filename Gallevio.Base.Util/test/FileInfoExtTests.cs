/*
 * Checks the FileInfo extension GetFileType, which names a file's type from its leading bytes
 * together with its extension, and CompressHelper's unzip of an archive file. Each instance works
 * in its own temp folder with an empty src inside, deleted in Dispose.
 */
using System;
using System.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Gallevio.Base.Util;
using Gallevio.Base.Util.Compress;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class FileInfoExtTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public FileInfoExtTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "src"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UnZip_RestoresZipFile_RefusesOther()
        {
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "hello");
            string zip = Path.Combine(dir, "a.zip");
            Assert.True(CompressHelper.Zip(Path.Combine(dir, "src"), zip));
            Assert.Equal(FileType.ZIP, new FileInfo(zip).GetFileType());
            CompressHelper.UnZip(Path.Combine(dir, "out"), zip);
            Assert.Equal("hello", File.ReadAllText(Path.Combine(dir, "out", "src", "a.txt")));
            string bad = Path.Combine(dir, "b.zip");
            File.WriteAllText(bad, "not a zip");
            // A file named .zip whose bytes are not a zip must be refused with a plain Exception,
            // since Assert.Throws matches the exact type.
            Assert.Throws<Exception>(() => CompressHelper.UnZip(Path.Combine(dir, "out2"), bad));
        }

        /// <summary>
        /// Pairs with the same leading bytes but different extensions, such as docx and xlsx or dll
        /// and EXE, expect different types, so the extension picks between formats that start
        /// alike; the upper-case EXE shows the extension is matched ignoring case.
        /// </summary>
        [Theory]
        [InlineData("a.png", "89504E470D0A1A0A0000000D49484452", FileType.PNG)]
        [InlineData("a.gif", "474946383961010001000000", FileType.GIF)]
        [InlineData("a.bmp", "424D3A000000", FileType.BMP)]
        [InlineData("a.jpg", "FFD8FFE000104A464946", FileType.JPG)]
        [InlineData("a.pdf", "255044462D312E340A", FileType.PDF)]
        [InlineData("a.docx", "504B030414000600", FileType.DOC)]
        [InlineData("a.xlsx", "504B030414000600", FileType.XLSX)]
        [InlineData("a.dll", "4D5A90000300000004000000", FileType.DLL)]
        [InlineData("a.EXE", "4D5A90000300000004000000", FileType.EXE)]
        [InlineData("a.txt", "68656C6C6F", FileType.TXT)]
        [InlineData("a.xyz", "0001020304", FileType.Unknown)]
        public void GetFileType_FromContentAndTypeName(string name, string hex, FileType type)
        {
            // SoapHexBinary.Parse turns the hex text into the bytes written as the file's content,
            // so each case fixes the exact bytes the file starts with.
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, SoapHexBinary.Parse(hex).Value);
            Assert.Equal(type, new FileInfo(path).GetFileType());
        }
    }
}
