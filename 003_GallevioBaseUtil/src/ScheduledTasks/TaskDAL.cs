using System;
using System.Collections.Generic;

namespace Gallevio.Base.Util.ScheduledTasks
{
    internal class TaskDAL
    {
        public IList<TaskMOD> DeserializeTaskList() { throw new NotImplementedException(); }
        public void SerializableTaskList(IList<TaskMOD> tasks) { throw new NotImplementedException(); }
        public void AddTaskDetail(TaskDetailMOD detail) { throw new NotImplementedException(); }
        public IList<TaskDetailMOD> GetTaskDetails(int id, char? status) { throw new NotImplementedException(); }
    }
}
