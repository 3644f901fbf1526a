/*
 * Forwards every Serialize and Deserialize call unchanged to the single DBCommandDAL built in the
 * constructor, either from FilePath or with the DAL's own default. The stream overloads take a
 * stream that the caller opens and disposes. The other overloads leave the storage location to the
 * DAL.
 */
using System.Collections.Generic;

namespace Gallevio.Base.Util.DBCommand
{
    public class DBCommandBLL
    {
        private DBCommandDAL dal;
        public DBCommandBLL(string FilePath)
        {
            dal = new DBCommandDAL(FilePath);
        }
        
        public DBCommandBLL()
        {
            dal = new DBCommandDAL();
        }

        /// <summary>
        /// 序列化Command到Configuration文件夹下的DBCommand文件
        /// </summary>
        /// <param name="model"></param>
        public void Serialize(DBCommandMOD model)
        {
            dal.Serialize(model);
        }
        public void Serialize(DBCommandMOD model, System.IO.Stream stream)
        {
            dal.Serialize(model, stream);
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <returns></returns>
        public IList<DBCommandMOD> Deserialize()
        {
            return dal.Deserialize();
        }
        public IList<DBCommandMOD> Deserialize(System.IO.Stream stream)
        {
            return dal.Deserialize(stream);
        }
    }
}
