using System;

namespace Gallevio.Base.Util
{
    /// <summary>
    /// 类名：DateTimeHelper
    /// 功能：处理日期相关的帮助函数
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// 获取某周的起始日期和终止日期
        /// </summary>
        /// <param name="nYear"></param>
        /// <param name="nNumWeek">需要求解的年中第几周</param>
        /// <param name="dtWeekStart"></param>
        /// <param name="dtWeekEnd"></param>
        public static void GetWeek(int nYear, int nNumWeek, out DateTime dtWeekStart, out DateTime dtWeekEnd)
        {
            // Weeks are numbered from 1; zero or a negative value throws.
            if (nNumWeek <= 0)
            {
                throw new ArgumentException("指定的第几周参数必须大于0");
            }
            //求元旦当天
            DateTime newYearsday = new DateTime(nYear, 1, 1);
            // Moves forward from Jan 1 by whole weeks: week 3 starts looking from Jan 15.
            newYearsday += new TimeSpan((nNumWeek - 1) * 7, 0, 0, 0);

            //求该日所在周的周一是哪一天
            // Days since Monday: DayOfWeek counts Sunday as 0, so it is moved to the end as 6.
            int daysFromMonday = ((int)newYearsday.DayOfWeek + 6) % 7;
            dtWeekStart = newYearsday.AddDays(-daysFromMonday);
            dtWeekEnd = newYearsday.AddDays(6 - daysFromMonday);
        }

        /// <summary>
        /// 计算给定两个日期相差了多少周
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        public static int GetWeekSpan(DateTime dtStart, DateTime dtEnd)
        {
            // Fixed anchor day. Subtracting 1 before the integer division sets where each 7-day
            // bucket ends.
            DateTime dtInit = new DateTime(1911, 1, 1);
            //求差值的倍数
            int startWeeks = (dtStart.Subtract(dtInit).Days - 1) / 7;
            int endWeeks = (dtEnd.Subtract(dtInit).Days - 1) / 7;
            //求倍数相差多少周
            return endWeeks - startWeeks;
        }

        #region 获取月份BYDAY
        /// <summary>
        /// 获取日期天数 BY天数
        /// </summary>
        /// <param name="day"></param>
        /// <param name="ary"></param>
        /// <returns></returns>
        public static string GetDateStrByDay(decimal day, int ary)
        {
            if (day == 0)
            {
                return "0";
            }
            // ary is the number of hours in a day. With day=1.5 and ary=24, val=36, giving
            // "1天12小时". Any fraction of an hour is cut off.
            int val = (int)(day * ary);
            int remainder = val % ary; //余数  
            int quotient = val / ary;  //商  

            if (remainder == 0)
            {
                return quotient + "天";
            }
            else
            {
                if (quotient == 0)
                {
                    return remainder + "小时";
                }
                return val / ary + "天" + remainder + "小时";
            }
        }
        /// <summary>
        /// 获取日期天数 BY小时数
        /// </summary>
        /// <param name="hour"></param>
        /// <param name="ary"></param>
        /// <returns></returns>
        public static string GetDateStrByHour(decimal hour, int ary)
        {
            // hour is already a count of hours; its fraction is dropped. With hour=30 and ary=8
            // the result is "3天6小时".
            if (hour == 0)
            {
                return "0";
            }
            int val = (int)hour;
            int remainder = val % ary; //余数  
            int quotient = val / ary;  //商  

            if (remainder == 0)
            {
                return quotient + "天";
            }
            else
            {
                if (quotient == 0)
                {
                    return remainder + "小时";
                }
                return val / ary + "天" + remainder + "小时";
            }
        }
        #endregion
    }
}
