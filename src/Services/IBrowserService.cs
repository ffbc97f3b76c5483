using System.Threading.Tasks;
using MineTra.Transmitters;

namespace MineTra.Services
{
    /// <summary>
    /// Opens web pages, product pages, the phone dialer and the mail composer.
    /// </summary>
    public interface IBrowserService
    {
        Task OpenProductPageAsync(DeviceMetadata metadata, string productId);

        void CallPhone(string phoneNumber);

        void OpenUriAsync(string uri);

        Task SendEmail(string subject, string body, string recipient);
    }
}
