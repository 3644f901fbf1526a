/*
 * Checks FTPHelper's listing, size and rename calls against a real FTP server on the local
 * machine. For each test the constructor walks up from AppContext.BaseDirectory until it finds
 * stubs/ftp.sh. It fills a new temp folder with pub/a.txt, pub/b.txt and pub/sub, then starts the
 * server on that folder; Dispose stops the server and deletes the folder. Addresses are passed
 * without a scheme, and the calls without user and password must still succeed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Gallevio.Base.Util;
using Xunit;

/// <summary>
/// Serves a new folder through stubs/ftp.sh (vsftpd) on 127.0.0.1:2121 for each test.
/// </summary>
public class FTPHelperTests : IDisposable
{
    const string Server = "127.0.0.1:2121/pub";
    string root = AppContext.BaseDirectory, served = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public FTPHelperTests()
    {
        while (!File.Exists(Path.Combine(root, "stubs/ftp.sh")))
        {
            root = Path.GetDirectoryName(root);
        }
        Directory.CreateDirectory(Path.Combine(served, "pub", "sub"));
        File.WriteAllText(Path.Combine(served, "pub", "a.txt"), "hello world");
        File.WriteAllText(Path.Combine(served, "pub", "b.txt"), "abc");
        Ftp("start " + served + " 2121");
    }

    void Ftp(string args)
    {
        // The script runs through bash, and any non-zero exit code fails the test, so a server
        // that could not start stops the test at once.
        Process p = Process.Start(new ProcessStartInfo("bash", Path.Combine(root, "stubs/ftp.sh") + " " + args) { UseShellExecute = false });
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
    }

    public void Dispose()
    {
        Ftp("stop 2121");
        Directory.Delete(served, true);
    }

    [Fact]
    public void ListsFolder_GetsFileSize_Renames()
    {
        var list = FTPHelper.GetDetailList(Server, Encoding.UTF8).OrderBy(d => d.Name).ToList();
        Assert.Equal(new[] { "a.txt", "b.txt", "sub" }, list.Select(d => d.Name));
        Assert.Equal(new[] { false, false, true }, list.Select(d => d.IsDirectory));
        // Sizes are checked only for the two files: a.txt holds 11 bytes and b.txt holds 3.
        Assert.Equal(new long[] { 11, 3 }, list.Take(2).Select(d => d.Size));
        DateTime written = File.GetLastWriteTime(Path.Combine(served, "pub", "a.txt"));
        // The listed time may differ from the file's write time by up to two seconds either way; a
        // directory gets no time at all.
        Assert.InRange(list[0].LastModified.Value, written.AddSeconds(-2), written.AddSeconds(2));
        Assert.NotNull(list[1].LastModified);
        Assert.Null(list[2].LastModified);

        Assert.Equal(11, FTPHelper.GetFileSize(Server + "/a.txt", "anonymous", "guest"));
        // Rename takes the full old address but only the new file name.
        FTPHelper.Rename(Server + "/a.txt", "c.txt", "anonymous", "guest");
        Assert.Equal("hello world", File.ReadAllText(Path.Combine(served, "pub", "c.txt")));
        // After the rename the old name is gone, and asking for its size throws WebException.
        Assert.Throws<WebException>(() => FTPHelper.GetFileSize(Server + "/a.txt"));
    }

    [Fact]
    public void UpperCaseNamesServed_FailedTimestampFailsListing()
    {
        Directory.CreateDirectory(Path.Combine(served, "Up"));
        File.WriteAllText(Path.Combine(served, "Up", "Big.TXT"), "12345");
        // Names keep their case through both listing and size queries.
        FTPDetailMOD item = Assert.Single(FTPHelper.GetDetailList("127.0.0.1:2121/Up", Encoding.UTF8));
        Assert.Equal("Big.TXT", item.Name);
        Assert.NotNull(item.LastModified);
        Assert.Equal(5, FTPHelper.GetFileSize("127.0.0.1:2121/Up/Big.TXT"));

        // A link to nothing is listed, but the server has no time for it.
        Directory.CreateDirectory(Path.Combine(served, "broken"));
        Process.Start(new ProcessStartInfo("ln", "-s nowhere " + Path.Combine(served, "broken", "gone")) { UseShellExecute = false }).WaitForExit();
        // One entry whose time cannot be fetched makes the whole GetDetailList call throw, instead
        // of leaving only that entry's LastModified null.
        Assert.Throws<WebException>(() => FTPHelper.GetDetailList("127.0.0.1:2121/broken", Encoding.UTF8));
    }
}
