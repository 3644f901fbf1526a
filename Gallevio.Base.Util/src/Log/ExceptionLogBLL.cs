/*
 * Front for ExceptionLogDAL that turns every failure into silence: the constructors, the add, the
 * reads, the update and the newline conversion each catch all exceptions. A failed read or update
 * shows up as null and a failed add as nothing, so a null result can come from an exception as
 * well as from the DAL itself.
 */
using System;
using System.Collections.Generic;

namespace Gallevio.Base.Util.Log
{
    public class ExceptionLogBLL
    {
        private ExceptionLogDAL dal;

        /// <summary>
        /// If the DAL cannot be built, dal stays null; each later call then throws
        /// NullReferenceException inside its own try and returns null or does nothing.
        /// </summary>
        public ExceptionLogBLL()
        {
            try
            {
                dal = new ExceptionLogDAL();
            }
            catch
            {
            }
        }

        public ExceptionLogBLL(string path)
        {
            try
            {
                dal = new ExceptionLogDAL(path);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 添加model
        /// </summary>
        /// <param name="apeMod"></param>
        public void AddModel(ExceptionLogMOD apeMod)
        {
            try
            {
                dal.AddModel(apeMod);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新备注
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="remark"></param>
        /// <param name="modifier"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public string UpdateRemark(string guid, string remark, string modifier, int year, int month)
        {
            try
            {
               return dal.UpdateRemark(guid, remark, modifier, year, month);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取某月的所有异常日志对象
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public IList<ExceptionLogMOD> GetModels(int year, int month)
        {
            try
            {
                return dal.GetModels(year, month);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取一个异常日志对象
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public ExceptionLogMOD GetModel(string guid, int year, int month)
        {
            try
            {
                return dal.GetModel(guid, year, month);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 将集合中的回车换成&lt;br&gt;
        /// </summary>
        /// <param name="list"></param>
        public void ChangeNewline(IList<ExceptionLogMOD> list)
        {
            try
            {
                // Changes each item in place. A null list, a null StackTrace or a null Remark
                // throws, and the catch stops the loop there, leaving the earlier items converted
                // and the later ones untouched.
                for (int index = 0; index < list.Count; index++)
                {
                    // Only "\n" is replaced, turning the text into HTML line breaks for display; a
                    // second call changes nothing because no "\n" remains.
                    list[index].StackTrace = list[index].StackTrace.Replace("\n", "<br>");
                    list[index].Remark = list[index].Remark.Replace("\n", "<br>");
                }
            }
            catch
            { }
        }
    }
}
