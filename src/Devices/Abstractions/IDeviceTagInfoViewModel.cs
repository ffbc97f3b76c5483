/*
 * Editable tag, user sign, description and message texts, each paired with a validity flag, with
 * changes reported through INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace MineTra.Devices.Abstractions
{
    public interface IDeviceTagInfoViewModel:INotifyPropertyChanged
    {
        bool IsTagValid { get; }
        string Tag { get; set; }
        bool IsUserSignValid { get; }
        string UserSign { get; set; }
        bool IsDescriptionValid { get; }
        string Description { get; set; }
        bool IsMessageValid { get; }
        string Message { get; set; }
    }
}
