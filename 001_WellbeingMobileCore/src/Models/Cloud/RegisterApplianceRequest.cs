using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud 
{
	/// <summary>
	/// Carries the device's certificate together with the cookie it signed, so the cloud can check
	/// the signature against the public key.
	/// </summary>
	public class RegisterApplianceRequest : IRequestData
	{
		/// <summary>
		/// Sent under the key "pncId" even though the property is named ApplianceID.
		/// </summary>
		[JsonProperty("pncId")]
		public ApplianceID ApplianceID { get; set; }

		/// <summary>
		/// Hashed version of the local device password.
		/// </summary>
		[JsonProperty("AppliancePasswordHash")]
		public string ApplianceCloudPassword { get; set; }

		public string ApplianceName { get; set; }

		/// <summary>
		/// Certificate (containing only the public key) of the device in Base64.
		/// </summary>
		public string CertificateRawDataBase64 { get; set; }

		/// <summary>
		/// Original cookie send to the device from the mobile client.
		/// </summary>
		[JsonProperty("OriginalCookie")]
		public string OriginalRandomHash { get; set; }

		/// <summary>
		/// Signature of the original cookie signed by the device using the device's private key in Base64.
		/// </summary>
		[JsonProperty("SignedCookieBase64")]
		public string SignedRandomHash { get; set; }

		/// <summary>
		/// The time zone is sent as a name string, not as an offset.
		/// </summary>
		public string TimeZoneStandardName { get; set; }
	}
}
