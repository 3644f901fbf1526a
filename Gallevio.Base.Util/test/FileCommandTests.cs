/*
 * Checks FileCommandBLL, which writes file copy, move and delete commands to a stream and reads
 * them back newest first. It also checks the commands' Excute methods, which carry them out. Each
 * instance uses a random temp folder that MakeFile creates on first use.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Gallevio.Base.Util.FileCommand;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class FileCommandTests
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        private string MakeFile(string name, string text)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Commands_ComeBackNewestFirstWithContent_AndExcute()
        {
            string a = MakeFile("a.txt", "alpha"), b = MakeFile("b.txt", "beta"), empty = MakeFile("e.txt", "");
            FileCommandBLL bll = new FileCommandBLL();
            MemoryStream stream = new MemoryStream();
            bll.Serialize(new FileCopyMOD(a, a + ".copy"), stream);
            bll.Serialize(new FileCopyMOD(empty, empty + ".copy"), stream);
            bll.Serialize(new FileMoveMOD(b, b + ".moved"), stream);
            bll.Serialize(new FileDeleteMOD(a), stream);
            stream.Position = 0;

            IList<FileCommandMOD> commands = bll.Deserialize(stream);
            // The list comes back in reverse order of writing, and each FileName is the source
            // path the command was built with.
            Assert.Equal(new[] { a, b, empty, a }, new[] { commands[0].FileName, commands[1].FileName, commands[2].FileName, commands[3].FileName });
            Assert.IsType<FileDeleteMOD>(commands[0]);
            // Copy commands carry the source file's bytes, while an empty source leaves
            // FileContent null rather than an empty array.
            Assert.Equal(File.ReadAllBytes(a), commands[3].FileContent);
            Assert.Null(commands[2].FileContent);

            // Running from the end replays the commands in the order they were written, so a is
            // copied before the delete removes it.
            for (int i = commands.Count - 1; i >= 0; i--)
            {
                commands[i].Excute();
            }
            Assert.Equal("alpha", File.ReadAllText(a + ".copy"));
            Assert.Equal("beta", File.ReadAllText(b + ".moved"));
            Assert.False(File.Exists(b));
            Assert.False(File.Exists(a));
        }

        [Fact]
        public void EmptyStreamHoldsNoCommands_OtherTypesRefused()
        {
            FileCommandBLL bll = new FileCommandBLL();
            // An empty stream reads as an empty list.
            Assert.Empty(bll.Deserialize(new MemoryStream()));
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new DBCommandTests.NotACommand());
            stream.Position = 0;
            Assert.Throws<SerializationException>(() => bll.Deserialize(stream));
        }

        [Fact]
        public void Copy_OntoAnExistingFileNeedsOverWrite()
        {
            string a = MakeFile("a.txt", "alpha"), b = MakeFile("b.txt", "beta");
            // Without the overwrite flag, copying onto an existing file throws IOException; with
            // true it replaces b's content.
            Assert.Throws<IOException>(() => new FileCopyMOD(a, b).Excute());
            new FileCopyMOD(a, b, true).Excute();
            Assert.Equal("alpha", File.ReadAllText(b));
        }
    }
}
