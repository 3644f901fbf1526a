/*
 * Checks CompressHelper.Compression and Decompression, which write and read .rar-named archives,
 * on a small fixed tree: src holds a.txt and sub/b.txt. Each instance works in its own temp
 * folder, deleted in Dispose. Tree turns a folder into sorted "relative path=content" strings, so
 * whole trees can be compared with one assertion.
 */
using System;
using System.IO;
using System.Linq;
using Gallevio.Base.Util.Compress;
using Xunit;

public class CompressionTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public CompressionTests()
    {
        Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));
        File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "alpha");
        File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "beta");
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private static string[] Tree(string root)
    {
        // Substring(root.Length) keeps the leading separator, so a.txt directly under root gives
        // "/a.txt=alpha".
        return Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f)
            .Select(f => f.Substring(root.Length) + "=" + File.ReadAllText(f)).ToArray();
    }

    [Fact]
    public void Folder_WithPassword_RoundTrips()
    {
        string rar = Path.Combine(dir, "f.rar");
        CompressHelper.Compression(Path.Combine(dir, "src"), rar, "pw", CompressType.Optimal);
        Assert.ThrowsAny<Exception>(() => CompressHelper.Decompression(Path.Combine(dir, "bad"), rar, "no"));
        // A failed password must not leave a partly extracted file behind.
        Assert.False(File.Exists(Path.Combine(dir, "bad", "src", "a.txt")));
        CompressHelper.Decompression(Path.Combine(dir, "out"), rar, "pw");
        Assert.Equal(Tree(Path.Combine(dir, "src")), Tree(Path.Combine(dir, "out", "src")));
    }

    [Fact]
    public void File_TwoArgumentOverloads_RoundTrip()
    {
        string rar = Path.Combine(dir, "a.rar");
        // A single file is stored without its folder, so it comes back directly under out.
        CompressHelper.Compression(Path.Combine(dir, "src", "a.txt"), rar);
        CompressHelper.Decompression(Path.Combine(dir, "out"), rar);
        Assert.Equal(new[] { "/a.txt=alpha" }, Tree(Path.Combine(dir, "out")));
    }

    [Fact]
    public void MissingSourceOrArchive_Throws()
    {
        Assert.Throws<FileNotFoundException>(() => CompressHelper.Compression(Path.Combine(dir, "none"), Path.Combine(dir, "n.rar")));
        Assert.Throws<FileNotFoundException>(() => CompressHelper.Decompression(Path.Combine(dir, "out"), Path.Combine(dir, "n.rar")));
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(6)]
    public void CompressTypeOutOfRange_Throws(int type)
    {
        // Values outside the CompressType range, tried here as -1 and 6, must raise a plain
        // Exception, since Assert.Throws matches the exact type.
        Assert.Throws<Exception>(() => CompressHelper.Compression(Path.Combine(dir, "src"), Path.Combine(dir, "t.rar"), null, (CompressType)type));
    }
}
