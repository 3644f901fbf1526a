/*
 * Moves one file. The constructor records the source and destination and reads and compresses the
 * source at once, so the content snapshot is taken before Excute runs.
 */
using System;
using System.IO;

namespace Gallevio.Base.Util.FileCommand
{
    [Serializable]
    public class FileMoveMOD : FileCommandMOD
    {
        public FileMoveMOD(string FileName, string DestFileName)
        {
            this.FileName = FileName;
            this.DestFileName = DestFileName;
            Init();
        }

        public override void Excute()
        {
            File.Move(FileName, DestFileName);
        }
    }
}
