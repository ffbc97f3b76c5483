using System;
using MineTra.Utilities;

namespace MineTra.ViewModels
{
    /// <summary>
    /// One row of the monitoring log sent as CSV.
    /// </summary>
    public class LogDataRecord
    {
        public DateTime LogTime { get; set; }

        /// <summary>
        /// The measured value in LogTemperatureUnit.
        /// </summary>
        public double LogTemperature { get; set; }

        public TemperatureUnit LogTemperatureUnit { get; set; }

        /// <summary>
        /// The loop current; null when the device sent none.
        /// </summary>
        public double? LogCurrent { get; set; }

        public Unit LogCurrentUnit { get; set; }

        public string DeviceStatus { get; set; }
    }
}
