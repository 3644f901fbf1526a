/*
 * Schedule rules for scheduled tasks. The base class keeps a list of daily run times and a run
 * count, and each subclass turns a last run time into the next run time, or null when it can never
 * run. MonthlyMOD picks days of the month and months of the year; WeeklyMOD picks weekdays every
 * Interval weeks. Both try run times in list order and return the first one after the last run, so
 * SortRunTimes should follow any change to RunTimes. Clone makes a deep copy through copy
 * constructors, which clone each run time and copy the flag arrays element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Gallevio.Base.Util.ScheduledTasks
{
    [Serializable]
    public abstract class ScheduledBaseType
    {
        /// <summary>
        /// 运行时间
        /// </summary>
        protected IList<RunTimeMOD> runTimes;
        /// <summary>
        /// The list is created on first read, so RunTimes is never null and callers add to this
        /// same list instance.
        /// </summary>
        public IList<RunTimeMOD> RunTimes //微软建议都使用属性防止调用者改变属性的值
        {
            get
            {
                if (runTimes == null)
                {
                    runTimes = new List<RunTimeMOD>();
                }
                return runTimes;
            }
        }

        /// <summary>
        /// 将RunTimes的执行时间用小小距离排序
        /// </summary>
        internal void SortRunTimes()
        {
            // Sorts a copy using RunTimeMOD's own comparison, then writes it back over the same
            // list, so the instance callers hold stays in place.
            RunTimeMOD[] runTimeArray = RunTimes.ToArray();
            Array.Sort(runTimeArray);
            for (int i = 0; i < runTimeArray.Length; i++)
            {
                RunTimes[i] = runTimeArray[i];
            }
            // After sorting, equal run times sit next to each other, so comparing neighbours finds
            // them and the later copy is removed.
            for (int i = 0; i < RunTimes.Count - 1; i++)
            {
                if (RunTimes[i].CompareTo(RunTimes[i + 1]) == 0)
                {
                    RunTimes.RemoveAt(i + 1);
                }
            }
        }

        /// <summary>
        /// 计划运行的次数
        /// 
        /// 如果设置为1，表示运行一次后则删除该任务
        /// </summary>
        protected int runCount = 0;
        public int RunCount
        {
            get { return runCount; }
            set
            {
                // Negative counts are rejected; zero is accepted.
                if (value < 0)
                {
                    throw new Exception("运行次数必须大于等于0");
                }
                runCount = value;
            }
        }

        /// <summary>
        /// 获取下一次任务运行的时间
        /// </summary>
        /// <param name="lastTime">上一次运行的时间</param>
        /// <returns>如果不再运行返回null,否则返回下一次运行时间,如果上一次运行时间为null，将以当前时间为开始</returns>
        internal abstract DateTime? GetNextExecutionTime(DateTime? lastTime);
        public ScheduledBaseType()
        { }
        protected ScheduledBaseType(ScheduledBaseType mod)
        {

            // The count goes through the RunCount setter, and the RunTimes getter creates this
            // copy's list. Each run time is cloned, so the copy shares no run time object with the
            // original.
            this.RunCount = mod.RunCount;
            foreach (RunTimeMOD model in mod.RunTimes)
            {
                RunTimes.Add(model.Clone());
            }
        }
        internal abstract ScheduledBaseType Clone();
    }
    [Serializable]
    public class MonthlyMOD : ScheduledBaseType
    {
        /// <summary>
        /// 哪些天会执行
        /// </summary>
        private bool[] day = new bool[31];
        /// <summary>
        /// Day index j stands for day j+1 of the month (0 to 30) and Month index i for month i+1.
        /// The arrays themselves are fixed; callers set flags through the returned array.
        /// </summary>
        public bool[] Day
        {
            get { return day; }
        }

        /// <summary>
        /// 哪些月会执行
        /// </summary>
        private bool[] month = new bool[12];
        public bool[] Month
        {
            get { return month; }
        }
        public MonthlyMOD()
        { }
        private MonthlyMOD(MonthlyMOD mod)
            : base(mod)
        {
            // Flags are copied one by one into this instance's own arrays, so the clone never
            // shares an array with the source.
            for (int i = 0; i < this.Day.Length; i++)
            {
                this.Day[i] = mod.Day[i];
            }
            for (int i = 0; i < this.Month.Length; i++)
            {
                this.Month[i] = mod.Month[i];
            }
        }



        /// <summary>
        /// /获取下一次任务运行的时间
        /// </summary>
        /// <param name="lastTime"></param>
        /// <returns></returns>
        internal override DateTime? GetNextExecutionTime(DateTime? lastTime)
        {
            // With no run time, no selected day or no selected month the task can never run, so
            // null is returned at once.
            if (RunTimes.Count == 0)
            { return null; }
            
            bool noneSelected = true;
            for (int i = 0; i < Day.Length; i++)
            {
                if (Day[i])
                {
                    noneSelected = false;
                    break;
                }
            }
            if (noneSelected)
            { return null; }
            noneSelected = true;
            for (int i = 0; i < Month.Length; i++)
            {
                if (Month[i])
                {
                    noneSelected = false;
                    break;
                }
            }
            if (noneSelected)
            { return null; }


            // With no last time, the search starts from the current time.
            DateTime lastRun = lastTime == null ? DateTime.Now : lastTime.Value;
            // dt is the date at midnight; lastRun keeps the full time so a run earlier that same day
            // is skipped.
            DateTime dt = new DateTime(lastRun.Year, lastRun.Month, lastRun.Day, 0, 0, 0); //将日期格式化

            // yearNew starts one below, so the first increment inside the loop lands on the year
            // of lastRun.
            int yearNew = dt.Year - 1;
            int monthNew = 1;
            int dayNew = 1;
            int hourNew = 0;
            int minuteNew = 0;
            DateTime runTime = new DateTime();
            // Each pass scans one calendar year; a year with nothing after lastRun sends the loop to
            // the next year. Leap days come back within eight years (2096, 2104), so the search goes
            // on that far before it gives up, e.g. for a schedule set only for February 29.
            while (runTime <= lastRun || yearNew < dt.Year + 8) //该循环即可到当年内天执行的时间，又可得到以后年内天执行的时间 ，当执行的时间在未来时候节省了时间
            {
                yearNew++;
                monthNew = 1;
                dayNew = 1;
                hourNew = 0;
                minuteNew = 0;
                // Each pass first resets runTime to midnight on January 1 of its year. For any
                // year after lastRun's, that is already later than lastRun, so from then on the
                // loop condition depends only on the eight-year bound.
                runTime = new DateTime(yearNew, monthNew,
                    dayNew, hourNew, minuteNew, 0);
                //月循环
                for (int i = 0; i < Month.Length; i++)
                {
                    //如果月是true的情况下
                    if (!Month[i])
                    { continue; }
                    //天循环
                    for (int j = 0; j < Day.Length; j++)
                    {
                        //如果天是true的情况下   月的情况下  年是自动增长的
                        if (!Day[j])
                        { continue; }
                        monthNew = i + 1;
                        dayNew = j + 1;
                        // A day the month does not have, such as day 31 in a 30-day month or day
                        // 29 of February in a common year, is skipped.
                        if (dayNew > DateTime.DaysInMonth(yearNew, monthNew))
                        { continue; }
                        runTime = new DateTime(yearNew, monthNew,
                             dayNew, hourNew, minuteNew, 0);
                        //当日期超出实际日期时候，循环体继续执行
                        if (dt > runTime)
                        {
                            // Days before lastRun's date are skipped. Its own date is kept,
                            // because dt is midnight, so later run times on that day can still be
                            // chosen.
                            continue;
                        }
                        // Run times are tried in list order, so the first one later than lastRun
                        // wins; SortRunTimes keeps that the earliest.
                        for (int k = 0; k < RunTimes.Count; k++)
                        {
                            hourNew = RunTimes[k].Hour;
                            minuteNew = RunTimes[k].Minute;
                            runTime = new DateTime(yearNew, monthNew,
                            dayNew, hourNew, minuteNew, 0);
                            // For example, with only day 1 of January set, one run time of 08:00,
                            // and lastRun at 09:00 on January 1: the 08:00 slot that day is not
                            // after lastRun, so the pass ends. The next year's pass returns
                            // January 1 at 08:00.
                            if (lastRun < runTime)
                            {
                                return runTime;
                            }
                        }
                    }
                }
            }
            // Reached only when nothing qualifies within the eight-year search.
            return null;
        }
        internal override ScheduledBaseType Clone()
        {
            return new MonthlyMOD(this);
        }
    }
    [Serializable]
    public class WeeklyMOD : ScheduledBaseType
    {

        /// <summary>
        /// 表示间隔几周执行一次  1 代表不间隔 每周执行
        /// </summary>
        private int interval = 1;
        public int Interval
        {
            get
            {
                return interval;
            }
            set
            {
                // Intervals below 1 are rejected; 1 means every week.
                if (value < 1)
                {
                    throw new Exception("最小执行间隔为1周");
                }
                interval = value;
            }
        }

        /// <summary>
        /// 表示周一到周日那些执行
        /// </summary>
        private bool[] week = new bool[7];
        /// <summary>
        /// Week index i is compared with DayOfWeek as an integer, so index 0 is Sunday and 6 is
        /// Saturday.
        /// </summary>
        public bool[] Week
        {
            get
            {
                return week;
            }
        }
        /// <summary>
        /// 下一次执行的时间
        /// </summary>
        /// <param name="lastTime"></param>
        /// <returns></returns>
        internal override DateTime? GetNextExecutionTime(DateTime? lastTime)
        {
            if (RunTimes.Count == 0)
            { return null; }
            bool noneSelected = true;
            for (int i = 0; i < Week.Length; i++)
            {
                if (Week[i])
                {
                    noneSelected = false;
                    break;
                }
            }
            if (noneSelected)//判断傻瓜情况 周都没有选
            { return null; }
            DateTime lastRun = lastTime == null ? DateTime.Now : lastTime.Value;
            DateTime dt = new DateTime(lastRun.Year, lastRun.Month, lastRun.Day, 0, 0, 0); //将日期格式化
            // Starting one interval before lastRun's date makes the first pass land on that date's
            // own week.
            DateTime runTime = dt.AddDays(-7 * Interval);
            while (runTime <= lastRun)// 该循环即可得到本周执行的时间也可得到未来周执行的时间
            {
                // Each pass jumps Interval weeks, counted from the week of lastRun rather than
                // from any fixed start date.
                runTime = runTime.AddDays(7 * Interval);
                for (int i = 0; i < Week.Length; i++)
                {
                    if (!Week[i])
                    { continue; }
                    // Moves to weekday i of runTime's Sunday-to-Saturday week. That day can fall
                    // before runTime; its times are then rejected by the lastRun check below.
                    DateTime nextTime = runTime.AddDays(i - (int)runTime.DayOfWeek);
                    //第二个循环当下周  无符合条件的周几  时，可向下运行得到下一次执行时间
                    for (int k = 0; k < RunTimes.Count; k++)
                    {
                        nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day,
                            RunTimes[k].Hour, RunTimes[k].Minute, 0);
                        // For example, take Interval 2, only Monday selected, a run time of 09:00,
                        // and lastRun on a Wednesday at 10:00. The first pass tries that week's
                        // Monday at 09:00, which is earlier. The second pass moves 14 days ahead
                        // and returns that week's Monday, 12 days after lastRun's date, at 09:00.
                        if (lastRun < nextTime)
                        { return nextTime; }
                    }
                }
            }
            return null;
        }
        public WeeklyMOD()
        { }
        private WeeklyMOD(WeeklyMOD mod)
            : base(mod)
        {
            // Interval goes through its setter, and the Week flags are copied into this instance's
            // own array.
            this.Interval = mod.Interval;
            for (int i = 0; i < this.Week.Length; i++)
            {
                this.Week[i] = mod.Week[i];
            }
        }
        internal override ScheduledBaseType Clone()
        {
            return new WeeklyMOD(this);
        }
    }
}
