using System;

namespace Gallevio.Base.Util.ScheduledTasks
{
    /// <summary>
    /// 计划任务模型
    /// </summary>
    [Serializable()]
    public class TaskMOD
    {
        /// <summary>
        /// 计划任务编号
        /// </summary>
        private int id;

        /// <summary>
        /// 计划任务编号
        /// </summary>
        public int ID
        {
            get { return id; }
            // ID can only be set inside this assembly, so outside callers cannot renumber a task.
            internal set { id = value; }
        }

        /// <summary>
        /// 最大id，自动迭代
        /// </summary>
        private static int maxID = 0;

        /// <summary>
        /// 最大id，自动迭代
        /// </summary>
        internal static int MaxID { get => maxID; set => maxID = value; }

        /// <summary>
        /// 任务名称
        /// </summary>
        private string taskName;

        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get => taskName; set => taskName = value; }

        /// <summary>
        /// 备注
        /// </summary>
        private string remark;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => remark; set => remark = value; }

        /// <summary>
        /// 成功次数
        /// </summary>
        private int successCount;

        /// <summary>
        /// 成功次数
        /// </summary>
        public int SuccessCount
        {
            get => successCount;
            // The run counters are read-only outside this assembly. Only the assembly's own code
            // updates them.
            internal set => successCount = value;
        }

        /// <summary>
        /// 失败次数
        /// </summary>
        private int failedCount;

        /// <summary>
        /// 失败次数
        /// </summary>
        public int FailedCount
        {
            get => failedCount;
            internal set => failedCount = value;
        }

        /// <summary>
        /// 未执行时间
        /// </summary>
        private int notExecuteCount;

        /// <summary>
        /// 未执行时间
        /// </summary>
        public int NotExecuteCount
        {
            get => notExecuteCount;
            internal set => notExecuteCount = value;
        }


        /// <summary>
        /// 执行方式
        /// </summary>
        private ExecuteBaseType executeType;

        /// <summary>
        /// 执行方式
        /// </summary>
        public ExecuteBaseType ExecuteType { get => executeType; set => executeType = value; }


        /// <summary>
        /// 是否可用
        /// </summary>
        private bool enabled;

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enabled { get => enabled; set => enabled = value; }

        /// <summary>
        /// 下次执行时间
        /// </summary>
        private DateTime? nextExecutionTime;

        /// <summary>
        /// 下次执行时间
        /// </summary>
        public DateTime? NextExecutionTime
        {
            get => nextExecutionTime;
            // This stays null until code in this assembly sets it. A schedule with no run times
            // also produces null.
            internal set => nextExecutionTime = value;
        }

        /// <summary>
        /// 创建人
        /// </summary>
        private string creater;

        /// <summary>
        /// 创建人
        /// </summary>
        public string Creater { get => creater; set => creater = value; }

        /// <summary>
        /// 计划任务类型
        /// </summary>
        private ScheduledBaseType type;

        /// <summary>
        /// 计划任务类型
        /// </summary>
        public ScheduledBaseType Type { get => type; set => type = value; }


        /// <summary>
        /// 实例化一个计划任务模型
        /// </summary>
        public TaskMOD() { }

        /// <summary>
        /// 通过该构造函数进行本类型的克隆
        /// </summary>
        /// <param name="mod"></param>
        private TaskMOD(TaskMOD mod)
        {
            // The copy takes the counters and next execution time as they are, and clones the two
            // type objects so the copy does not share them with the source.
            this.ID = mod.ID;
            this.Remark = mod.Remark;
            this.TaskName = mod.TaskName;

            this.SuccessCount = mod.SuccessCount;
            this.FailedCount = mod.FailedCount;
            this.NotExecuteCount = mod.NotExecuteCount;

            this.Enabled = mod.Enabled;
            this.NextExecutionTime = mod.NextExecutionTime;
            this.Creater = mod.Creater;

            // ExecuteType and Type must both be non-null here, or cloning throws
            // NullReferenceException.
            this.ExecuteType = mod.ExecuteType.Clone();
            this.Type = mod.Type.Clone();
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public TaskMOD Clone()
        {
            // Clone goes through the private constructor, which is allowed to use the internal
            // setters.
            return new TaskMOD(this);
        }
    }
}
