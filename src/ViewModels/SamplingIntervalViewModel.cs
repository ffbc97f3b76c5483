/*
 * Wraps one SamplingInterval as a list item whose display text and ToString both return the
 * interval's Description, so list display and default string conversion agree.
 */
using MineTra.Controls;
using MineTra.Utilities;

namespace MineTra.ViewModels
{
    public class SamplingIntervalViewModel : IListViewItem
    {
        public string ItemDisplayText => SamplingInterval.Description;

        public SamplingIntervalViewModel(SamplingInterval samplingInterval)
        {

            SamplingInterval = samplingInterval;
        }

        public SamplingInterval SamplingInterval { get; private set; }

        public override string ToString()
        {
            return SamplingInterval.Description;
        }
    }
}
