/*
 * Wraps deleting one file as a serializable command that cannot be undone: the constructor stores
 * the path and Excute deletes it.
 */
using System.IO;
using System;


namespace Gallevio.Base.Util.FileCommand
{
    /// <summary>
    /// 文件删除命令;不支持撤销、恢复操作
    /// </summary>
    [Serializable]
    public class FileDeleteMOD : FileCommandMOD
    {

        public FileDeleteMOD(string FileName)
        {
            this.FileName = FileName;
        }

        public override void Excute()
        {
            File.Delete(FileName);
        }
    }
}
