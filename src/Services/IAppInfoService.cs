/*
 * App metadata, contact and link strings, and a BLE service id, plus async loading, license
 * listing and reading a license by file name.
 */
using System.Threading.Tasks;

namespace MineTra.Services
{
	public interface IAppInfoService
	{
		string Id { get; }
		string AppName { get; }
		string AppVersion { get; } 
		string DeviceInfo {get;}
		string ImprintUrl { get;}
		string PrivacyPolicyUrl { get; }
		string HomePageUrl { get; }
		string ContactEmail { get; }
		string ContactPhone { get; }
		string ContactPhoneShort { get; }
		string ContactUrl { get; }
		string SupportEmail { get; }
		string BleGattServiceId { get; }

		Task<bool> LoadAsync();
		Task<string[]> GetLicensesAsync();
		Task<string> ReadLicenseAsync(string filename);
	}
}
