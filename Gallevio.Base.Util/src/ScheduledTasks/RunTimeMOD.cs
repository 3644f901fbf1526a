/*
 * Time of day as an hour and a minute, checked on every set and ordered by CompareTo for sorting.
 * Both constructors go through the property setters, so an out-of-range value throws before an
 * object exists.
 */
using System;

namespace Gallevio.Base.Util.ScheduledTasks
{
    [Serializable]
    public class RunTimeMOD : IComparable<RunTimeMOD>
    {
        private int hour;
        private int minute;

        public int Hour
        {
            get
            {
                return hour;
            }
            set
            {
                if (value < 0 || value > 23)
                {
                    throw new Exception("小时数必须在0-23之间");
                }
                hour = value;
            }
        }

        public int Minute
        {
            get
            {
                return minute;
            }
            set
            {
                if (value < 0 || value > 59)
                {
                    throw new Exception("分钟数必须在0-59之间");
                }
                minute = value;
            }
        }

        #region IComparable<RunTimeMOD> 成员

        public int CompareTo(RunTimeMOD other)
        {
            // Orders by hour, then by minute, and Math.Sign keeps the result to -1, 0 or 1. For
            // example, 9:30 against 9:45 gives Sign(-15) = -1. A null other throws
            // NullReferenceException.
            if (Hour > other.Hour)
            {
                return 1;
            }
            else if (Hour == other.Hour)
            {
                return Math.Sign(Minute - other.Minute);
            }
            else
            {
                return -1;
            }
        }

        #endregion

        public RunTimeMOD(int hour, int minute)
        {
            Hour = hour;
            Minute = minute;
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        /// <param name="mod"></param>
        private RunTimeMOD(RunTimeMOD mod)
        {
            Hour = mod.Hour;
            Minute = mod.Minute;
        }
        /// <summary>
        /// 克隆，确保数据为最新状态
        /// </summary>
        /// <returns></returns>
        internal RunTimeMOD Clone()
        {
            // Returns an independent copy, so later changes to Hour or Minute on either object do
            // not affect the other.
            return new RunTimeMOD(this);
        }
    }
}
