using System;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace Gallevio.Base.Util.DBCommand
{
    /// <summary>
    /// SQLserver执行命令的实体类模型
    /// </summary>
    [Serializable]
    public class SqlCommandMOD : DBCommandMOD
    {
        SqlDbType[] _parameterType;
        /// <summary>
        /// 参数类型数组
        ///  <para>如果类型为Int类型，赋值时应该为SqlDbType.Int类型</para>
        ///  <para>如果类型为NVarChar，赋值时应该为SqlDbType.NVarChar类型</para>
        ///  <para>不能写成 typeof(int).GetType()或 typeof(string).GetType()</para>
        /// </summary>
        public SqlDbType[] ParameterType
        {
            get { return _parameterType; }
            private set { _parameterType = value; }
        }

        /// <summary>
        /// Name, value and type arrays all have the same length, count.
        /// </summary>
        public SqlCommandMOD(int count)
            : base(count)
        {
            ParameterType = new SqlDbType[count];
        }
        /// <summary>
        /// 获取DbCommand对象
        /// </summary>
        /// <returns></returns>
        public override DbParameter[] GetDbParameter()
        {
            // Parameter count comes from ParameterType.Length, so the name and value arrays must
            // be at least that long.
            DbParameter[] para = new SqlParameter[ParameterType.Length];

            for (int index = 0; index < para.Length; index++)
            {
                para[index] = new SqlParameter(ParameterName[index], ParameterType[index]);
                // Values are passed as they are stored; SqlClient converts them to the declared
                // SqlDbType.
                para[index].Value = ParameterValue[index];
            }
            return para;
        }
    }
}
