using System;

namespace Gallevio.Base.Util.ScheduledTasks
{
    /// <summary>
    /// 计划任务执行内容的基类
    /// </summary>
    [Serializable]
    public abstract class ExecuteBaseType
    {
        /// <summary>
        /// 执行任务
        /// </summary>
        internal abstract void Execute();

        /// <summary>
        /// 复制一个新的对象
        /// </summary>
        /// <returns></returns>
        internal abstract ExecuteBaseType Clone();

        protected ExecuteBaseType()
        { }
    }
}
