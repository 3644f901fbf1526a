/*
 * Schedules and runs tasks kept in one static list that TaskDAL loads and saves. On first use the
 * list is loaded, and a one-second timer starts if it holds any task. Each tick walks the list
 * under the lock. A task whose next time lies in an earlier minute is logged as not executed and
 * moved on. A task due in the current minute is moved on, saved and run on a new thread by
 * RunFunction, which records the outcome and counts it under the same lock. Changes save the whole
 * list; readers get clones.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Gallevio.Base.Util.FileCommand;

namespace Gallevio.Base.Util.ScheduledTasks
{
    public class TaskBLL
    {
        #region 私有成员

        /// <summary>
        /// Null until Init assigns what TaskDAL returns; read it through Tasks, which replaces null
        /// with an empty list.
        /// </summary>
        private static IList<TaskMOD> tasks;
        /// <summary>
        /// Ticks every second once it is enabled; this class only ever switches it on.
        /// </summary>
        private static Timer timer;
        private static TaskDAL tdal;
        /// <summary>
        /// Guards the task list: the timer ticks, the run threads that count and save their results
        /// and the callers' Add, Modify, Start, Stop, Delete and Init take turns on it.
        /// </summary>
        private static object locker = new object();

        #endregion

        #region 静态构造方法

        /// <summary>
        /// Runs once before the first use of TaskBLL, so the list is loaded and the timer wired
        /// before any public method runs.
        /// </summary>
        static TaskBLL()
        {
            tdal = new TaskDAL();
            timer = new Timer();
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Interval = 1000.0;
            timer.AutoReset = true;
            Init();
            GC.KeepAlive(timer);
            GC.KeepAlive(tasks);
        }

        #endregion

        #region 初始化方法

        /// <summary>
        /// Replaces the in-memory list with the saved one and drops any unsaved state; a null
        /// result leaves Tasks empty, and the timer starts only if tasks were loaded.
        /// </summary>
        public static void Init()
        {
            lock (locker)
            {
                tasks = tdal.DeserializeTaskList();
                if (Tasks.Count > 0 && !timer.Enabled)
                {
                    timer.Enabled = true;
                }
            }
        }

        #endregion

        #region public 公开方法

        #region 列表操作

        /// <summary>
        /// Every use of this property in the class is under locker, so a null list is replaced by
        /// exactly one new list.
        /// </summary>
        private static IList<TaskMOD> Tasks
        {
            get
            {
                if (tasks == null)
                {
                    tasks = new List<TaskMOD>();
                }
                return tasks;
            }
        }

        /// <summary>
        /// Returns clones, so callers cannot change the live entries except through Modify, Start,
        /// Stop or Delete.
        /// </summary>
        public static IList<TaskMOD> GetTaskList()
        {
            lock (locker)
            {
                IList<TaskMOD> resultList = new List<TaskMOD>();
                foreach (TaskMOD mod in Tasks)
                {
                    resultList.Add(mod.Clone());
                }
                return resultList;
            }
        }

        public static TaskMOD GetTask(int id)
        {
            lock (locker)
            {
                for (int i = 0; i < Tasks.Count; i++)
                {
                    if (Tasks[i].ID == id)
                    {
                        return Tasks[i].Clone();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 获取ID
        /// </summary>
        /// <returns></returns>
        private static int GetID()
        {
            // Not locked itself; Add calls it inside the lock. For example, MaxID 7 gives ID 8 and
            // leaves MaxID at 8.
            int r = TaskMOD.MaxID + 1;
            TaskMOD.MaxID = r;
            return r;
        }

        /// <summary>
        /// Any ID the caller set is overwritten with a new one, and the model's own
        /// NextExecutionTime is the starting point for its first scheduled time. The caller's
        /// object itself is stored, not a copy.
        /// </summary>
        public static void Add(TaskMOD model)
        {
            lock (locker)
            {
                model.ID = GetID();
                model.Type.SortRunTimes();
                model.NextExecutionTime = model.Type.GetNextExecutionTime(model.NextExecutionTime);
                Tasks.Add(model);
                //本次访问结束启动计划
                tdal.SerializableTaskList(Tasks);
                if (Tasks.Count > 0 && !timer.Enabled)
                {
                    timer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Replaces the stored entry with the caller's object whose ID matches. NextExecutionTime
        /// is cleared first, so the next time is worked out afresh from null, as Start does. With
        /// no matching ID, nothing changes and nothing is saved.
        /// </summary>
        public static void Modify(TaskMOD model)
        {
            lock (locker)
            {
                for (int i = 0; i < Tasks.Count; i++)
                {
                    if (Tasks[i].ID == model.ID)
                    {
                        model.Type.SortRunTimes();
                        model.NextExecutionTime = null;
                        model.NextExecutionTime = model.Type.GetNextExecutionTime(model.NextExecutionTime);
                        Tasks[i] = model;
                        tdal.SerializableTaskList(Tasks);
                        if (Tasks.Count > 0 && !timer.Enabled)
                        {
                            timer.Enabled = true;
                        }
                    }
                }
            }
        }

        #endregion

        #region 任务计划操作

        /// <summary>
        /// Disabling the task and clearing its next time each make the timer skip it; an unknown ID
        /// changes nothing.
        /// </summary>
        public static void Stop(int id)
        {
            lock (locker)
            {
                for (int i = 0; i < Tasks.Count; i++)
                {
                    if (Tasks[i].ID == id)
                    {
                        Tasks[i].Enabled = false;
                        Tasks[i].NextExecutionTime = null;
                        tdal.SerializableTaskList(Tasks);
                    }
                }
            }
        }


        public static void Start(int id)
        {
            lock (locker)
            {
                for (int i = 0; i < Tasks.Count; i++)
                {
                    if (Tasks[i].ID == id)
                    {
                        Tasks[i].Enabled = true;
                        Tasks[i].NextExecutionTime = Tasks[i].Type.GetNextExecutionTime(null);
                        tdal.SerializableTaskList(Tasks);
                    }
                }
            }
        }

        /// <summary>
        /// An enabled task throws instead of being removed, so Stop must come first; an unknown ID
        /// changes nothing.
        /// </summary>
        public static void Delete(int id)
        {
            lock (locker)
            {
                for (int i = 0; i < Tasks.Count; i++)
                {
                    if (Tasks[i].ID == id)
                    {
                        if (Tasks[i].Enabled)
                        {
                            throw new Exception("删除任务计划之前必须先停止");
                        }
                        Tasks.RemoveAt(i);
                        tdal.SerializableTaskList(Tasks);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region 时钟计划方法

        /// <summary>
        /// Runs every second on a timer thread; the whole walk holds the lock, so list changes wait
        /// for it and it waits for them.
        /// </summary>
        static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                lock (locker)
                {
                    DateTime now = DateTime.Now;
                    // Truncated to the minute (for example, 10:15:42.350 becomes 10:15:00.000),
                    // because times are compared only to the minute.
                    now = now.AddSeconds(-now.Second).AddMilliseconds(-now.Millisecond);
                    int count = 0;
                    int runCount;
                    TaskDetailMOD detail;
                    while (count < Tasks.Count)
                    {
                        if (Tasks[count].Enabled && Tasks[count].NextExecutionTime != null)
                        {
                            runCount = Tasks[count].Type.RunCount;
                            // RunCount 0 means no limit. Otherwise missed runs do not count:
                            // RunCount 3 with 2 successes and 1 failure fails the test, so the
                            // next time is cleared and the task, though still enabled, is skipped
                            // from then on.
                            if (runCount == 0 || runCount > Tasks[count].SuccessCount + Tasks[count].FailedCount)//判断执行次数是否达到
                            {
                                // Only one missed time is logged and skipped per tick, so if the
                                // schedule's next time is still in the past, the following ticks
                                // log each missed time until a current or future minute is
                                // reached.
                                if (new DateTime(Tasks[count].NextExecutionTime.Value.Year, Tasks[count].NextExecutionTime.Value.Month, Tasks[count].NextExecutionTime.Value.Day, Tasks[count].NextExecutionTime.Value.Hour, Tasks[count].NextExecutionTime.Value.Minute, 0) < new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0))//服务已宕机
                                {
                                    detail = new TaskDetailMOD();
                                    detail.ID = Tasks[count].ID;
                                    detail.StartTime = Tasks[count].NextExecutionTime;
                                    detail.EndTime = DateTime.Now;
                                    detail.Status = TaskDetailMOD.NotExecute;
                                    tdal.AddTaskDetail(detail);
                                    Tasks[count].NextExecutionTime = Tasks[count].Type.GetNextExecutionTime(Tasks[count].NextExecutionTime);
                                    Tasks[count].NotExecuteCount++;
                                    tdal.SerializableTaskList(Tasks);
                                }
                                // This check sees the time just advanced above, so a task can be
                                // logged as missed and also run in the same tick. Advancing and
                                // saving before the thread starts keeps the remaining ticks of
                                // this minute from running the task again.
                                if (Tasks[count].NextExecutionTime.Value.ToString("yyyy-MM-dd HH:mm") == now.ToString("yyyy-MM-dd HH:mm"))
                                {
                                    //设置下次执行时间
                                    Tasks[count].NextExecutionTime = Tasks[count].Type.GetNextExecutionTime(Tasks[count].NextExecutionTime);
                                    tdal.SerializableTaskList(Tasks);

                                    // The thread gets the live task object, not a clone, so its
                                    // counters are updated on the stored entry.
                                    System.Threading.ParameterizedThreadStart start = new System.Threading.ParameterizedThreadStart(RunFunction);
                                    System.Threading.Thread thread = new System.Threading.Thread(start);
                                    //启动线程
                                    thread.Start(Tasks[count]);
                                }
                            }
                            else
                            {
                                Tasks[count].NextExecutionTime = null;
                                tdal.SerializableTaskList(Tasks);
                            }
                        }
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure ends this tick and is logged under ID -1; AutoReset keeps the timer
                // ticking.
                ScheduledException("TaskBLL.timer_Elapsed:" + ex.Message);
            }

        }

        /// <summary>
        /// 执行任务计划函数
        /// </summary>
        /// <param name="obj"></param>
        private static void RunFunction(object obj)
        {
            // Runs on its own thread and does the work without the lock, taking the lock only to
            // count the result and save, so slow tasks do not hold up ticks or other callers.
            TaskMOD mod;
            TaskDetailMOD detail;
            try
            {
                mod = obj as TaskMOD;
                detail = new TaskDetailMOD();
                try
                {
                    detail.ID = mod.ID;
                    detail.StartTime = DateTime.Now;
                    mod.ExecuteType.Execute();
                    detail.Status = TaskDetailMOD.Success;
                    detail.EndTime = DateTime.Now;
                }
                catch (Exception ex)
                {
                    detail.Status = TaskDetailMOD.Failed;
                    detail.EndTime = DateTime.Now;
                    // Reflection-based task types such as ExecuteDllMOD get the invoked method's
                    // exception wrapped, so the inner message is the method's own.
                    if (ex.InnerException == null)
                    {
                        detail.ExMessage = ex.Message;
                    }
                    else
                    {
                        detail.ExMessage = ex.InnerException.Message;
                    }
                    tdal.AddTaskDetail(detail);
                    lock (locker)
                    {
                        mod.FailedCount++;
                        tdal.SerializableTaskList(Tasks);
                    }
                    // Returns here so a failed run is not also counted as a success.
                    return;
                }
                tdal.AddTaskDetail(detail);
                lock (locker)
                {
                    mod.SuccessCount++;
                    tdal.SerializableTaskList(Tasks);
                }
            }
            catch (Exception ex)
            {
                ScheduledException("TaskBLL.RunFunction:" + ex.Message);
            }
        }

        #region 外键详细数据库操作

        /// <summary>
        /// Passed straight to TaskDAL without the lock, since it does not touch the list.
        /// </summary>
        public static IList<TaskDetailMOD> GetTaskDetails(int id, Nullable<char> status)
        {
            return tdal.GetTaskDetails(id, status);
        }

        #endregion

        /// <summary>
        /// 任务计划异常记录
        /// </summary>
        /// <param name="exMessage"></param>
        private static void ScheduledException(string exMessage)
        {
            #region 记录数据
            // ID -1 marks entries not tied to any task; StartTime and Status are left unset.
            TaskDetailMOD detail = new TaskDetailMOD();
            detail.ID = -1;
            detail.EndTime = DateTime.Now;
            detail.ExMessage = exMessage;
            tdal.AddTaskDetail(detail);
            #endregion
        }

        #endregion
    }
}
