/*
 * Tests the TaskBLL store and the next-run calculation of each schedule type. One end-to-end test
 * adds tasks due in a minute and polls until the background runner has executed them. Another
 * stops, starts, modifies and deletes a task and reloads the stored list with Init. Theories call
 * the non-public GetNextExecutionTime with fixed times, and the task store and TaskTarget.Runs are
 * static state shared by the whole class.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Gallevio.Base.Util.ScheduledTasks;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    /// <summary>
    /// DLL tasks call these by namespace, class and function name. Ok counts its calls in Runs, and
    /// Fail throws so that a failed run with the message boom gets recorded.
    /// </summary>
    public static class TaskTarget
    {
        /// <summary>
        /// Runs is never reset, so only one task in the whole run may call Ok for the count of 1 to
        /// hold.
        /// </summary>
        public static int Runs;
        public static void Ok() { Runs++; }
        public static void Fail() { throw new Exception("boom"); }
    }

    public class ScheduledTasksTests
    {
        static ScheduledTasksTests()
        {
            // TaskBLL loads this store in its static constructor: start each run from an empty one
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TaskFile");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static TaskMOD Task(ScheduledBaseType type, ExecuteBaseType exe)
        {
            return new TaskMOD { TaskName = "t", Enabled = true, Type = type, ExecuteType = exe };
        }

        /// <summary>
        /// The seconds of at are dropped, because a run time holds only an hour and a minute.
        /// RunCount 0 leaves the task unlimited, which the end-to-end test relies on.
        /// </summary>
        static DailyMOD Daily(DateTime at, int runCount)
        {
            var d = new DailyMOD { RunCount = runCount };
            d.RunTimes.Add(new RunTimeMOD(at.Hour, at.Minute));
            return d;
        }

        static ExecuteDllMOD Dll(string function)
        {
            // the path is appended to the base directory as it is (under xunit it has no trailing slash)
            string path = typeof(TaskTarget).Assembly.Location.Substring(AppDomain.CurrentDomain.BaseDirectory.Length);
            return new ExecuteDllMOD { DllFilePath = path, NameSpace = "Gallevio.Base.Util.Tests", ClassName = "TaskTarget", FunctionName = function };
        }

        /// <summary>
        /// GetNextExecutionTime is non-public, so it is invoked by reflection on the concrete
        /// schedule. The answer is cut to minutes and null stays null, so the theories compare
        /// plain text.
        /// </summary>
        static string Next(ScheduledBaseType type, string last)
        {
            var next = (DateTime?)typeof(ScheduledBaseType).GetMethod("GetNextExecutionTime", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(type, new object[] { DateTime.Parse(last) });
            return next?.ToString("yyyy-MM-dd HH:mm");
        }

        [Fact]
        public void DueTasksRunAndLeaveRecords()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), script = Path.Combine(dir, "job.sh"), output = Path.Combine(dir, "ran");
            Directory.CreateDirectory(dir);
            File.WriteAllText(script, "#!/bin/sh\necho ran > " + output + "\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            // A run time one minute ahead is still in the future when the tasks are added, and it
            // is reached well inside the 80-second wait.
            DateTime at = DateTime.Now.AddMinutes(1);
            TaskMOD ok = Task(Daily(at, 1), Dll("Ok")), fail = Task(Daily(at, 0), Dll("Fail")), exe = Task(Daily(at, 0), new ExecuteEXEMOD { EXEFilePath = script });
            TaskBLL.Add(ok);
            TaskBLL.Add(fail);
            TaskBLL.Add(exe);

            DateTime end = DateTime.Now.AddSeconds(80);
            // Polls every 300 ms until the Ok task has no next time, the other two each have a
            // record and the script's file exists, or until 80 seconds pass. The asserts that
            // follow show which condition was not met.
            while ((TaskBLL.GetTask(ok.ID).NextExecutionTime != null || TaskBLL.GetTaskDetails(fail.ID, null).Count == 0 || TaskBLL.GetTaskDetails(exe.ID, null).Count == 0 || !File.Exists(output)) && DateTime.Now < end)
            {
                Thread.Sleep(300);
            }
            Assert.Equal(1, TaskTarget.Runs);
            // The second argument filters records by status: '1' for success, '0' for failure,
            // null for all.
            Assert.Single(TaskBLL.GetTaskDetails(ok.ID, '1'));
            var failed = Assert.Single(TaskBLL.GetTaskDetails(fail.ID, null));
            Assert.Equal('0', failed.Status);
            Assert.Equal("boom", failed.ExMessage);
            Assert.Empty(TaskBLL.GetTaskDetails(fail.ID, '1'));
            Assert.True(File.Exists(output));
            Assert.Single(TaskBLL.GetTaskDetails(exe.ID, '1'));
            // RunCount 1 ends the first task; the unlimited one is due again a day later
            Assert.Null(TaskBLL.GetTask(ok.ID).NextExecutionTime);
            Assert.Equal(at.AddDays(1).ToString("yyyy-MM-dd HH:mm"), TaskBLL.GetTask(fail.ID).NextExecutionTime?.ToString("yyyy-MM-dd HH:mm"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void StopStartModifyDeleteActOnTheStoredList()
        {
            var week = new WeeklyMOD();
            for (int i = 0; i < 7; i++) week.Week[i] = true;
            // Every day is chosen and the run time is two minutes past, so the next run is about a
            // day away and not due during the test.
            week.RunTimes.Add(new RunTimeMOD(DateTime.Now.AddMinutes(-2).Hour, DateTime.Now.AddMinutes(-2).Minute));
            TaskMOD task = Task(week, new ExecuteEXEMOD { EXEFilePath = "/bin/true" });
            TaskBLL.Add(task);
            // An enabled task cannot be deleted, so it is stopped first at the end of the test.
            Assert.Throws<Exception>(() => TaskBLL.Delete(task.ID));
            TaskBLL.Stop(task.ID);
            TaskMOD stored = TaskBLL.GetTask(task.ID);
            Assert.False(stored.Enabled);
            Assert.Null(stored.NextExecutionTime);
            stored.TaskName = "renamed";
            TaskBLL.Modify(stored);

            // as after a restart: ids and tasks come back from the file
            typeof(TaskMOD).GetField("maxID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            TaskBLL.Init();
            stored = TaskBLL.GetTask(task.ID);
            Assert.Equal("renamed", stored.TaskName);
            Assert.False(stored.Enabled);
            TaskMOD later = Task(week, new ExecuteEXEMOD { EXEFilePath = "/bin/true" });
            TaskBLL.Add(later);
            Assert.True(later.ID > task.ID);

            TaskBLL.Start(task.ID);
            Assert.True(TaskBLL.GetTask(task.ID).Enabled);
            Assert.NotNull(TaskBLL.GetTask(task.ID).NextExecutionTime);
            TaskBLL.Stop(task.ID);
            TaskBLL.Delete(task.ID);
            TaskBLL.Init();
            Assert.Null(TaskBLL.GetTask(task.ID));
            Assert.NotNull(TaskBLL.GetTask(later.ID));
        }

        [Theory]
        [InlineData("2024-01-10 10:00", "2024-01-10 14:00")]
        [InlineData("2024-01-10 15:00", "2024-01-12 08:00")]
        public void DailyNextTimeKeepsTheInterval(string last, string next)
        {
            // Runs are at 8:00 and 14:00 every second day. From 10:00 the 14:00 run of the same
            // day comes next. From 15:00 no run is left that day, so the schedule moves two days
            // on, to 8:00.
            var daily = new DailyMOD { Interval = 2 };
            daily.RunTimes.Add(new RunTimeMOD(8, 0));
            daily.RunTimes.Add(new RunTimeMOD(14, 0));
            Assert.Equal(next, Next(daily, last));
        }

        [Theory]
        [InlineData("2024-01-09 10:00", "2024-01-10 09:00")]
        [InlineData("2024-01-10 10:00", "2024-01-22 09:00")]
        public void WeeklyNextTimeTakesTheChosenDays(string last, string next)
        {
            // In these cases indexes 1 and 3 fall on Monday and Wednesday, every second week at
            // 9:00. From a Tuesday the Wednesday after comes next. From Wednesday at 10:00 no
            // chosen day is left that week, so the schedule skips to Monday two weeks on.
            var week = new WeeklyMOD { Interval = 2 };
            week.Week[1] = week.Week[3] = true;
            week.RunTimes.Add(new RunTimeMOD(9, 0));
            Assert.Equal(next, Next(week, last));
        }

        [Theory]
        [InlineData("2024-04-15 09:00", "2024-04-15 20:00")]
        [InlineData("2024-04-15 21:00", "2025-01-15 08:00")]
        public void MonthlyNextTimeSkipsDaysAMonthLacks(string last, string next)
        {
            // Day indexes 14 and 30 are the 15th and the 31st, and month indexes 0 and 3 are
            // January and April. From the 15th of April at 9:00 the 20:00 run comes next. After
            // 21:00 the 31st does not exist in April, so the next run is the 15th of January at
            // 8:00.
            var month = new MonthlyMOD();
            month.Day[14] = month.Day[30] = month.Month[0] = month.Month[3] = true;
            month.RunTimes.Add(new RunTimeMOD(8, 0));
            month.RunTimes.Add(new RunTimeMOD(20, 0));
            Assert.Equal(next, Next(month, last));
        }

        [Fact]
        public void NoRunTimeOrNoDayGivesNoNextTime()
        {
            // No run time, no chosen weekday, or no chosen day that a chosen month has all give
            // null. April never has a 31st.
            Assert.Null(Next(new DailyMOD(), "2024-01-01 00:00"));
            var week = new WeeklyMOD();
            week.RunTimes.Add(new RunTimeMOD(8, 0));
            Assert.Null(Next(week, "2024-01-01 00:00"));
            var month = new MonthlyMOD();
            month.RunTimes.Add(new RunTimeMOD(8, 0));
            month.Month[3] = true;
            Assert.Null(Next(month, "2024-01-01 00:00"));
            month.Day[30] = true;
            Assert.Null(Next(month, "2024-01-01 00:00"));
        }
    }
}
