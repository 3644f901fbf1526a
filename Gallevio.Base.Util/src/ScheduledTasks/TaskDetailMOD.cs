/*
 * Record of one task execution: ID, status, start and end times and an exception message, all
 * read-only outside this assembly. Status is a nullable char that takes the Success, Failed and
 * NotExecute codes below, and it stays null until it is set.
 */
using System;

namespace Gallevio.Base.Util.ScheduledTasks
{
    /// <summary>
    /// 任务执行明细类
    /// </summary>
    public class TaskDetailMOD
    {
        private int id;
        /// <summary>
        /// Besides the '1' and '0' codes named on Status, NotExecute uses '2' for a task that did
        /// not run.
        /// </summary>
        private char? status;
        /// <summary>
        /// Nullable, so either time can be left unset.
        /// </summary>
        private DateTime? startTime;
        private DateTime? endTime;
        private string exMessage;

        public int ID
        {
            get { return id; }
            internal set { id = value; }
        }

        /// <summary>
        /// 任务状态，若状态为1表示执行成功，若为0则表示执行失败
        /// </summary>
        public char? Status
        {
            get { return status; }
            internal set { status = value; }
        }

        /// <summary>
        /// 任务开始时间
        /// </summary>
        public DateTime? StartTime
        {
            get { return startTime; }
            internal set { startTime = value; }
        }

        /// <summary>
        /// 任务结束时间
        /// </summary>
        public DateTime? EndTime
        {
            get { return endTime; }
            internal set { endTime = value; }
        }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string ExMessage
        {
            get { return exMessage; }
            internal set { exMessage = value; }
        }

        /// <summary>
        /// 表示任务执行成功
        /// </summary>
        internal static readonly char Success = '1';
        /// <summary>
        /// 表示任务执行失败
        /// </summary>
        internal static readonly char Failed = '0';
        /// <summary>
        /// 表示任务没有执行
        /// </summary>
        internal static readonly char NotExecute = '2';
    }
}
