using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
namespace Gallevio.Base.Util.DBCommand
{
    /// <summary>
    /// Stores commands as BinaryFormatter records appended one after another to a single file.
    /// </summary>
    internal class DBCommandDAL
    {
        /// <summary>
        /// One lock object per file path, shared across instances so every instance using the same
        /// path takes the same lock; the concurrent dictionary hands out one object a path even when
        /// instances are made on several threads at once.
        /// </summary>
        static ConcurrentDictionary<string, object> locker = new ConcurrentDictionary<string, object>();
        private string filePath;

        /// <summary>
        /// 构造函数  传入文件路径  相对路径
        /// </summary>
        /// <param name="FilePath"></param>
        public DBCommandDAL(string FilePath)
        {
            lock (locker.GetOrAdd(FilePath, new object()))
            {
                filePath = FilePath;
                // An empty file is created up front so the read constructor does not fail on a
                // missing file.
                if (!File.Exists(FilePath))
                {
                    File.Create(FilePath).Close();
                }
            }
        }

        /// <summary>
        /// With this constructor filePath stays empty, so only the stream overloads can be used.
        /// </summary>
        public DBCommandDAL()
        { }
        /// <summary>
        /// 创建FileStream 把对象保存到文件
        /// </summary>
        /// <param name="model"></param>
        public void Serialize(DBCommandMOD model)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new Exception("如果要序列化到文件，请调用有参的构造函数");
            }
            lock (locker[filePath])
            {
                // Append mode adds one record per call after the existing ones.
                using (FileStream fs = new FileStream(filePath, FileMode.Append, FileAccess.Write))
                {
                    Serialize(model, fs);
                }
            }
        }
        /// <summary>
        /// 序列化  将一个对象保存到流中
        /// </summary>
        /// <param name="model"></param>
        /// <param name="stream"></param>
        public void Serialize(DBCommandMOD model, Stream stream)
        {

            //Formatters类命名空间包含几种序列化(也称为格式化程序)的LLC,类在序列化之前，先要给类标记Serializable特性
            //BinaryFormatter以二进制格式将对象或整个连接对象图形序列化或反序列化。此类无法继承.
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, model);
        }
        /// <summary>
        /// 从流中读取
        /// </summary>
        /// <returns></returns>
        public IList<DBCommandMOD> Deserialize()
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new Exception("如果要序列化到文件，请调用有参的构造函数");
            }
            lock (locker[filePath])
            {
                // FileShare.None keeps other handles out while the file is read.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return Deserialize(fs);
                }
            }
        }
        /// <summary>
        /// 反序列化 从流中读取数据  使用BinaryFormatter的Deserialize方法
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public IList<DBCommandMOD> Deserialize(Stream stream)
        {
            //依次读取序列化文件流
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new CommandBinder(typeof(DBCommandMOD));
            IList<DBCommandMOD> modList = new List<DBCommandMOD>();
            DBCommandMOD model=null;
            // An empty store, such as the file the constructor just created, holds no records.
            if (stream.Position == stream.Length)
            {
                return modList;
            }
            // Records are read until the stream ends or one is not a DBCommandMOD; a type other than
            // the command models and their values is refused by the binder.
            do
            {
                model = bf.Deserialize(stream) as DBCommandMOD;
                if (model!=null)
                {
                    // Inserting at index 0 reverses file order, so the newest record comes first.
                    modList.Insert(0,model);
                }
            } while (model != null && !(stream.Position == stream.Length));
            return modList;
        }
    }
}
