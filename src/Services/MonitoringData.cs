namespace MineTra.Services
{
    /// <summary>
    /// Carries a nullable reading, a status text and a nullable current.
    /// </summary>
    public class MonitoringData
    {
        public double? Data { get; set; }

        public string Status { get; set; }

        public double? Current { get; set; }
    }
}
