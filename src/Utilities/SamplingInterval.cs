/*
 * Pairs a display description with an integer interval. The interval can be set only through the
 * constructor.
 */
namespace MineTra.Utilities
{
    public sealed class SamplingInterval
    {
        public SamplingInterval(string description, int interval)
        {
            Description = description;
            Interval = interval;
        }

        public string Description { get; set; }

        public int Interval { get; private set; }
    }
}
