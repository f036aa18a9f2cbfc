using System;
using System.Globalization;

namespace Urbemis.BizEntities
{
    /// <summary>
    /// Work-day counts. A work day is Monday to Friday for a 5-day week, Monday to Saturday for a
    /// 6-day week and every day for a 7-day week.
    /// </summary>
    public static class DateCalc
    {
        public static bool IsWorkDay(DateTime day, int workDaysPerWeek)
        {
            if (workDaysPerWeek >= 7)
                return true;
            if (day.DayOfWeek == DayOfWeek.Sunday)
                return false;
            if (day.DayOfWeek == DayOfWeek.Saturday)
                return workDaysPerWeek == 6;
            return true;
        }

        /// <summary>
        /// Work days from startDate up to but not including endDate, less the holidays; callers add
        /// one for the end day.
        /// </summary>
        public static double CalculateBDay(DateTime startDate, DateTime endDate, int workDaysPerWeek, int holidays)
        {
            double days = 0;
            for (DateTime day = startDate.Date; day < endDate.Date; day = day.AddDays(1))
            {
                if (IsWorkDay(day, workDaysPerWeek))
                    days++;
            }
            return days - holidays;
        }

        /// <summary>
        /// Work days of a phase from its key (MMddyyyyMMddyyyy), both ends included.
        /// </summary>
        public static double CalcNumDaysFromKey(string phaseKey, int workDaysPerWeek)
        {
            DateTime startDate = DateTime.ParseExact(phaseKey.Substring(0, 8), "MMddyyyy", CultureInfo.InvariantCulture);
            DateTime endDate = DateTime.ParseExact(phaseKey.Substring(8, 8), "MMddyyyy", CultureInfo.InvariantCulture);
            double days = CalculateBDay(startDate, endDate, workDaysPerWeek, 0);
            if (IsWorkDay(endDate, workDaysPerWeek))
                days++;
            return days;
        }
    }
}
