/*
 * Extends the base command model with an Oracle type for each parameter, and turns the parallel
 * name, type and value arrays into OracleParameter objects.
 */
using System;
using System.Data.Common;
using System.Data.OracleClient;

namespace Gallevio.Base.Util.DBCommand
{
    [Serializable()]
    public class OracleCommandMOD : DBCommandMOD
    {
        /// <summary>
        /// Oracle数据库 参数类型的数组
        /// </summary>
        private OracleType[] parameterType;

        /// <summary>
        /// Oracle数据库 参数类型的数组
        /// </summary>
        public OracleType[] ParameterType
        {
            get { return parameterType; }
            private set { parameterType = value; }
        }

        /// <summary>
        /// 实例化一个 Oracle数据库命令模型
        /// </summary>
        /// <param name="count"></param>
        public OracleCommandMOD(int count)
            : base(count)
        {
            this.ParameterType = new OracleType[count];
        }

        /// <summary>
        /// 返回DbParameter数组
        /// </summary>
        /// <returns></returns>
        public override DbParameter[] GetDbParameter()
        {
            // The array's element type is OracleParameter, so storing any other DbParameter
            // subclass in it would throw ArrayTypeMismatchException. Its length comes from
            // ParameterType, and ParameterName and ParameterValue are read by the same index, so
            // they must be at least that long.
            DbParameter[] paras = new OracleParameter[ParameterType.Length];

            for (int i = 0; i < paras.Length; i++)
            {
                paras[i] = new OracleParameter(
                    this.ParameterName[i],
                    this.ParameterType[i]
                );

                paras[i].Value = ParameterValue[i];
            }

            return paras;
        }
    }
}
