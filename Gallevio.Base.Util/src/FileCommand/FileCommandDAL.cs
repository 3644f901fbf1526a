using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gallevio.Base.Util.FileCommand
{
    /// <summary>
    /// Same append-and-read record layout as DBCommandDAL, but always works on a stream the caller
    /// supplies.
    /// </summary>
    internal class FileCommandDAL
    {
        ////序列化到流。
        public void Serialize(FileCommandMOD model, Stream stream)
        {
            //使用bin了二进制格式化程序序列化数据
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, model);
        }

        /// <summary>
        /// 从流中读取
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public IList<FileCommandMOD> Deserialize(Stream stream)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new DBCommand.CommandBinder(typeof(FileCommandMOD));
            IList<FileCommandMOD> modList = new List<FileCommandMOD>();
            FileCommandMOD model = null;
            // An empty stream, or one already at its end, holds no records.
            if (stream.Position == stream.Length)
            {
                return modList;
            }
            // Reads records until the end of the stream or a record that is not a FileCommandMOD; a
            // type other than the command models and their values is refused by the binder.
            do
            {
                model = bf.Deserialize(stream) as FileCommandMOD;
                if (model != null)
                {
                    model.UnZip();
                    // Inserting at index 0 returns the records newest first.
                    modList.Insert(0, model);
                }
            } while (model != null && !(stream.Position == stream.Length));
            return modList;
        }
    }
}
