/*
 * Plans a task for every Interval-th day at each time in the inherited RunTimes. It computes the
 * next run after a given moment by stepping through days from the last run or from StartDate.
 * Clone copies the plan through a private constructor that reuses the validating setters.
 */
using System;

namespace Gallevio.Base.Util.ScheduledTasks
{
    /// <summary>
    /// 基于日的计划
    /// </summary>
    [Serializable()]
    public class DailyMOD : ScheduledBaseType
    {

        /// <summary>
        /// 首次执行时间，截断小时及其之后的时间
        /// </summary>
        private DateTime startDate = DateTime.Now;
        /// <summary>
        /// 首次执行时间，截断小时及其之后的时间
        /// </summary>
        public DateTime StartDate
        {
            get { return startDate; }
            // The setter keeps only the date, so a start at 14:30 on some day becomes midnight of
            // that day.
            set { startDate = value.Date; }
        }


        /// <summary>
        /// 每天执行间隔，最小为1天
        /// </summary>
        private int interval = 1;
        /// <summary>
        /// 每天执行间隔，最小为1天
        /// </summary>
        public int Interval
        {
            get { return interval; }
            set
            {
                // Zero and negative intervals throw, because stepping by them would never move
                // past the last run.
                if (value < 1)
                {
                    throw new Exception("最小执行间隔为1天");
                }
                interval = value;
            }
        }

        /// <summary>
        /// 计算下次计划任务的执行时间
        /// </summary>
        /// <param name="lastTime">上次执行的时间，如果为null，则使用StartDate</param>
        /// <returns>没有执行时间点时返回null</returns>
        internal override DateTime? GetNextExecutionTime(DateTime? lastTime)
        {
            if (this.RunTimes.Count == 0)
            {
                return null;
            }

            DateTime last, now = DateTime.Now;

            if (!lastTime.HasValue)
            {
                last = this.StartDate;
            }
            else
            {
                last = lastTime.Value;
            }

            DateTime value = last;
            // Starting one interval before the last run's midnight makes the first step land on
            // that very day, so later run times on the same day are still found. Example: with
            // Interval 2, RunTimes 08:00 and 20:00, and the last run on day 3 at 21:00, day 3
            // gives 08:00 and 20:00, neither of them later, so day 5 returns 08:00.
            last = new DateTime(last.Year, last.Month, last.Day, 0, 0, 0);
            DateTime current = last.AddDays(-1 * this.Interval);
            while (current <= value)
            {
                current = current.AddDays(this.Interval);
                // The first RunTimes entry later than value wins, so the result is the earliest
                // run only when RunTimes is in ascending order.
                for (int i = 0; i < this.RunTimes.Count; i++)
                {
                    DateTime next = current.AddHours(this.RunTimes[i].Hour).AddMinutes(this.RunTimes[i].Minute);
                    if (value < next)
                    {
                        return next;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        internal override ScheduledBaseType Clone()
        {
            return new DailyMOD(this);
        }

        /// <summary>
        /// 实例化基于天的计划类型
        /// </summary>
        public DailyMOD() { }

        /// <summary>
        /// 私有构造函数，只能通过该类的Clone方法创建对象实例
        /// </summary>
        /// <param name="mod"></param>
        private DailyMOD(DailyMOD mod)
            : base(mod)
        {
            // Assigning through the properties re-checks Interval and truncates StartDate again.
            this.Interval = mod.Interval;
            this.StartDate = mod.StartDate;
        }
    }
}
