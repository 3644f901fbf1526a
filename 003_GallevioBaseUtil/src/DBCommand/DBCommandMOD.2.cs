using System.Data.Common;
using System.Data.SqlClient;
using System;

namespace Gallevio.Base.Util.DBCommand
{
    /// <summary>
    /// 执行命令的实体类
    /// </summary>
    [Serializable]
    public abstract class DBCommandMOD
    {
        string[] _parameterName;
        /// <summary>
        /// 参数的名称
        /// </summary>
        public string[] ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        string[] _parameterValue;
        /// <summary>
        /// 参数的值集合
        /// </summary>
        public string[] ParameterValue
        {
            get { return _parameterValue; }
            set { _parameterValue = value; }
        }

        /// <summary>
        /// 默认初始化器
        /// </summary>
        /// <param name="count">有几个参数</param>
        protected DBCommandMOD(int count)
        {
            // Both arrays start with count null entries, which the caller fills in by index.
            this.ParameterName = new string[count];
            this.ParameterValue = new string[count];
        }

        /// <summary>
        /// 获取DbCommand对象
        /// </summary>
        /// <returns></returns>
        public abstract DbParameter[] GetDbParameter();
    }
}
