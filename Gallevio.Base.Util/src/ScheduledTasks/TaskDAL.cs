using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;

namespace Gallevio.Base.Util.ScheduledTasks
{
    /// <summary>
    /// 计划任务 DAL
    /// 任务列表以BinaryFormatter整体保存到文件，执行明细保存到同一目录下的xml文件
    /// </summary>
    internal class TaskDAL
    {
        /// <summary>
        /// One lock shared by every instance: the timer threads write the list and the run records
        /// at the same time, and a read must not see a file half written.
        /// </summary>
        static object locker = new object();
        /// <summary>
        /// 任务列表文件地址
        /// </summary>
        private string taskFilePath;
        /// <summary>
        /// 执行明细文件地址
        /// </summary>
        private string detailFilePath;

        /// <summary>
        /// Both files live in "TaskFile/" under the application base directory, created on first use.
        /// </summary>
        public TaskDAL()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TaskFile");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            taskFilePath = Path.Combine(path, "TaskList.dat");
            detailFilePath = Path.Combine(path, "TaskDetail.xml");
        }

        /// <summary>
        /// 从文件读取任务列表
        /// </summary>
        /// <returns>文件不存在时返回null</returns>
        public IList<TaskMOD> DeserializeTaskList()
        {
            lock (locker)
            {
                if (!File.Exists(taskFilePath))
                {
                    return null;
                }
                IList<TaskMOD> tasks;
                using (FileStream fs = new FileStream(taskFilePath, FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    tasks = bf.Deserialize(fs) as IList<TaskMOD>;
                }
                // MaxID is static and not serialized: after a restart it starts again from the
                // highest stored id, so a new task never takes the id of a stored one.
                if (tasks != null && tasks.Count > 0)
                {
                    TaskMOD.MaxID = Math.Max(TaskMOD.MaxID, tasks.Max(t => t.ID));
                }
                return tasks;
            }
        }

        /// <summary>
        /// 将整个任务列表保存到文件（覆盖原文件）
        /// </summary>
        /// <param name="tasks">任务列表</param>
        public void SerializableTaskList(IList<TaskMOD> tasks)
        {
            lock (locker)
            {
                using (FileStream fs = new FileStream(taskFilePath, FileMode.Create, FileAccess.Write))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fs, tasks);
                }
            }
        }

        /// <summary>
        /// 添加一条执行明细
        /// </summary>
        /// <param name="detail">执行明细</param>
        public void AddTaskDetail(TaskDetailMOD detail)
        {
            lock (locker)
            {
                if (!File.Exists(detailFilePath))
                {
                    XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "no"), new XElement("Main"));
                    doc.Save(detailFilePath);
                }
                XElement element = XElement.Load(detailFilePath);
                // A null value writes no element at all, so GetTaskDetails reads it back as null.
                element.Add(new XElement("TaskDetail",
                    new XElement("ID", detail.ID),
                    detail.Status.HasValue ? new XElement("Status", detail.Status.Value.ToString()) : null,
                    detail.StartTime.HasValue ? new XElement("StartTime", detail.StartTime.Value) : null,
                    detail.EndTime.HasValue ? new XElement("EndTime", detail.EndTime.Value) : null,
                    detail.ExMessage != null ? new XElement("ExMessage", detail.ExMessage) : null));
                element.Save(detailFilePath);
            }
        }

        /// <summary>
        /// 获取任务的执行明细
        /// </summary>
        /// <param name="id">任务编号</param>
        /// <param name="status">状态，为null时返回全部状态</param>
        /// <returns>按记录先后排列，没有记录时返回空列表</returns>
        public IList<TaskDetailMOD> GetTaskDetails(int id, char? status)
        {
            IList<TaskDetailMOD> models = new List<TaskDetailMOD>();
            lock (locker)
            {
                if (!File.Exists(detailFilePath))
                {
                    return models;
                }
                foreach (XElement item in XElement.Load(detailFilePath).Elements("TaskDetail"))
                {
                    string itemStatus = (string)item.Element("Status");
                    TaskDetailMOD mod = new TaskDetailMOD();
                    mod.ID = (int)item.Element("ID");
                    mod.Status = string.IsNullOrEmpty(itemStatus) ? (char?)null : itemStatus[0];
                    if (mod.ID != id || (status.HasValue && mod.Status != status))
                    {
                        continue;
                    }
                    mod.StartTime = (DateTime?)item.Element("StartTime");
                    mod.EndTime = (DateTime?)item.Element("EndTime");
                    mod.ExMessage = (string)item.Element("ExMessage");
                    models.Add(mod);
                }
            }
            return models;
        }
    }
}
