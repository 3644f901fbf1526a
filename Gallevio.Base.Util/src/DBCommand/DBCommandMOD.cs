using System;
using System.Data.Common;

namespace Gallevio.Base.Util.DBCommand
{
    /// <summary>
    /// Binary-serializable base for stored commands; the names and values arrays are meant to line
    /// up by index.
    /// </summary>
    [Serializable]
    public abstract class DBCommandMOD
    {
        private string sql;
        private string[] parameterName;
        private object[] parameterValue;  

        public string SQL
        {
            get { return sql; }
            set { sql = value; }
        }
        /// <summary>
        /// 参数的名称
        /// </summary>
        public string[] ParameterName
        {
            get { return parameterName; }
            protected set { parameterName = value; }
        }
        /// <summary>
        /// 参数的值集合
        /// </summary>
        public object[] ParameterValue
        {
            get { return parameterValue; }
            protected set { parameterValue = value; }
        }

        /// <summary>
        /// Both arrays get the same length, count, and start out filled with nulls.
        /// </summary>
        /// <param name="count">有几个参数</param>
        public DBCommandMOD(int count)
        {
            ParameterName = new string[count];
            ParameterValue = new object[count];
        }
        /// <summary>
        /// 获取DbParameter[]
        /// </summary>
        /// <returns></returns>
        public abstract DbParameter[] GetDbParameter();
    }
}
