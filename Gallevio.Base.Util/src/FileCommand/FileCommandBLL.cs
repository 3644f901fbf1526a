/*
 * Forwards serialization of FileCommandMOD objects to one FileCommandDAL created with each
 * instance. The caller supplies the stream, and Deserialize returns the DAL's list unchanged.
 */
using System.Collections.Generic;
using System.IO;

namespace Gallevio.Base.Util.FileCommand
{
    public class FileCommandBLL
    {
        private FileCommandDAL dal = new FileCommandDAL();
        /// <summary>
        /// 序列化Command到Configuration文件夹下的FileCommand文件
        /// </summary>
        /// <param name="model"></param>
        /// <param name="stream"></param>
        public void Serialize(FileCommandMOD model,Stream stream)
        {
            dal.Serialize(model,stream);
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <returns></returns>
        public IList<FileCommandMOD> Deserialize(Stream stream)
        {
            return dal.Deserialize(stream);
        }
    }
}
