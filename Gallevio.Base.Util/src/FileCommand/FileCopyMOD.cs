/*
 * Holds a source path, a destination path and an overwrite flag, and copies the file when Excute
 * is called.
 */
using System;
using System.IO;

namespace Gallevio.Base.Util.FileCommand
{
    [Serializable()]
    public class FileCopyMOD : FileCommandMOD
    {
        public FileCopyMOD(string FileName, string DestFileName, bool IsOverWrite)
        {
            this.FileName = FileName;
            this.DestFileName = DestFileName;
            this.IsOverWrite = IsOverWrite;
            Init();
        }

        /// <summary>
        /// Overwrite defaults to false, so File.Copy throws an IOException if the destination
        /// already exists.
        /// </summary>
        public FileCopyMOD(string FileName, string DestFileName)
            : this(FileName, DestFileName, false)
        {

        }

        public override void Excute()
        {
            File.Copy(FileName, DestFileName, IsOverWrite);
        }
    }
}
