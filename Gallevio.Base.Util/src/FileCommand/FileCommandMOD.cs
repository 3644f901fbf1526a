/*
 * Base for serializable file operations: a subclass sets FileName, calls Init to load the file's
 * bytes and a zipped copy, then implements Excute to carry out the operation. The raw content
 * field is marked NonSerialized, so only the zipped bytes, the names and the flag survive
 * serialization. After deserialization, UnZip must run before FileContent holds data again.
 */
using System;
using System.IO;

namespace Gallevio.Base.Util.FileCommand
{
    [Serializable]
    public abstract class FileCommandMOD
    {
        /// <summary>
        /// Excluded from serialization so that only the compressed copy is written; on the
        /// receiving side it comes back null until UnZip fills it.
        /// </summary>
        [NonSerialized]
        private byte[] fileContent;
        private string fileName;
        private byte[] fileZipContent;

        /// <summary>
        /// 要处理的文件名（包含路径）
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] FileContent
        {
            get 
            {
                return fileContent;
            }
            // The internal setter stops callers outside this assembly from replacing the content;
            // here it is filled by Init and UnZip.
            internal set
            {
                fileContent = value;
            }
        }
        /// <summary>
        /// 文件内容的压缩数组
        /// </summary>
        public byte[] FileZipContent
        {
            get { return fileZipContent; }
            internal set { fileZipContent = value; }
        }

        private string destFileName;
        /// <summary>
        /// 目标文件名
        /// </summary>
        public string DestFileName
        {
            get { return destFileName; }
            set { destFileName = value; }
        }

        private bool isOverWrite;

        public bool IsOverWrite
        {
            get { return isOverWrite; }
            set { isOverWrite = value; }
        }
        /// <summary>
        /// 文件操作
        /// </summary>
        public abstract void Excute();
        /// <summary>
        /// 读取文件内容
        /// </summary>
        protected void Init()
        {
            // FileMode.Open needs the file to exist and throws if it is missing; the stream is
            // closed before compression starts.
            using (FileStream fs = new FileStream(FileName, FileMode.Open))
            {
                //空文件不读了
                if (fs.Length == 0)
                {
                    // An empty file leaves both FileContent and FileZipContent null, because this
                    // return leaves Init before the zip step.
                    return;
                }
                FileContent = new byte[fs.Length];
                fs.Read(FileContent, 0, FileContent.Length);
            }

            byte[] zipData;
            Compress.CompressHelper.Zip(FileContent, out zipData, null, Compress.CompressType.Optimal);
            FileZipContent = zipData;
        }
        /// <summary>
        /// 解压缩文件内容
        /// </summary>
        protected internal void UnZip()
        {
            if (FileZipContent!=null)
            {
                byte[] unZipData;
                Compress.CompressHelper.UnZip(out unZipData,FileZipContent);
                FileContent = unZipData;
            }
        }
    }
}
