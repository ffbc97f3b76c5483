/*
 * Read-only row for one logged reading: a value, the time it was taken and an optional current
 * reading.
 */
using System;
using System.Globalization;

namespace MineTra.ViewModels
{
    public class LogValueViewModel
    {
        readonly DateTime m_LogTime;
        readonly double m_LogValue;
        readonly double? m_LogCurrent;

        public LogValueViewModel(DateTime logTime, double logValue, double? logCurrent)
        {
            m_LogTime = logTime;
            m_LogValue = logValue;
            m_LogCurrent = logCurrent;
        }

        public double LogValue => m_LogValue;
        /// <summary>
        /// Only the time of day is shown, so readings from different days with the same time look
        /// alike.
        /// </summary>
        public string LogDateTime => m_LogTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        public double? LogCurrent => m_LogCurrent;
        public bool HasLogCurrent => m_LogCurrent.HasValue;
    }
}
