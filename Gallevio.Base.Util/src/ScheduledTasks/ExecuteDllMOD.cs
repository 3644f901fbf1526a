/*
 * Runs one scheduled task by calling a public static parameterless method that it finds by
 * reflection in an assembly file. The first Execute loads the file, finds the type and the method
 * by name, checks the method and keeps its MethodInfo, so later runs call it directly.
 */
using System;
using System.Reflection;

namespace Gallevio.Base.Util.ScheduledTasks
{
    /// <summary>
    /// 执行Dll文件中的函数进行计划任务
    /// </summary>
    [Serializable]
    public class ExecuteDllMOD : ExecuteBaseType
    {
        /// <summary>
        /// Not serialized, so a deserialized instance has no cached method and looks it up again on
        /// its first run.
        /// </summary>
        [NonSerialized]
        private MethodInfo function;

        internal MethodInfo Function
        {
            get { return function; }
            set { function = value; }
        }

        /// <summary>
        /// 获取或设置包含要进行日程计划的任务函数的Dll文件存储地址
        /// </summary>
        public string DllFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置函数的命名空间
        /// </summary>
        public string NameSpace
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置函数的类名
        /// </summary>
        public string ClassName
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置函数名称
        /// </summary>
        public string FunctionName
        {
            get;
            set;
        }

        internal override void Execute()
        {
            if (Function == null)
            {
                // The path is appended to the application base directory as plain text, so
                // DllFilePath is relative to it; for example, base directory C:\App\ and
                // Tasks\Job.dll give C:\App\Tasks\Job.dll.
                Assembly assembly = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + DllFilePath);
                // Kept only once it has passed the check, so every run of a wrong method fails alike.
                MethodInfo method = assembly.GetType(NameSpace + "." + ClassName).GetMethod(FunctionName);
                if (!(method.IsStatic && method.GetParameters().Length == 0))
                {
                    throw new Exception("计划任务内的方法必须是静态的无参的");
                }
                Function = method;
            }
            // A null target and null arguments fit the static, parameterless method checked above;
            // an exception thrown by that method comes back wrapped by reflection.
            Function.Invoke(null, null);
        }

        /// <summary>
        /// The copy gets the four names but no cached method, so it looks the method up itself on
        /// its first run.
        /// </summary>
        internal override ExecuteBaseType Clone()
        {
            return new ExecuteDllMOD(this);
        }

        public ExecuteDllMOD()
        { }

        private ExecuteDllMOD(ExecuteDllMOD mod)
        {
            this.DllFilePath = mod.DllFilePath;
            this.NameSpace = mod.NameSpace;
            this.ClassName = mod.ClassName;
            this.FunctionName = mod.FunctionName;
        }
    }
}
