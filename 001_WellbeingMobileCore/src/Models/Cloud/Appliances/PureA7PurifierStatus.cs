/*
 * Extends the shared purifier twin with two filter slots, suffixed _1 and _2. Each slot has an int
 * life, an int type and three NFC error strings. There are also single error strings for other
 * components and a string version field.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
	public class PureA7PurifierStatus : PurifierStatus, IApplianceTwin
	{

		/// <summary>
		/// The filter values are plain ints, and nothing here checks their range.
		/// </summary>
		public int FilterLife_1 { get; set; }
		public int FilterType_1 { get; set; }
		public int FilterLife_2 { get; set; }
		public int FilterType_2 { get; set; }
		public string VmNo_MCU { get; set; }
		public string ErrNfcTagNotPres_1 { get; set; }
        public string ErrNfcTagPresNotValid_1 { get; set; }
        public string ErrNfcTransceiver_1 { get; set; }
		public string ErrNfcTagNotPres_2 { get; set; }
        public string ErrNfcTagPresNotValid_2 { get; set; }
        public string ErrNfcTransceiver_2 { get; set; }
        public string ErrImpellerStuck { get; set; }
		public string ErrGasNotResp { get; set; }
		public string ErrPmNotResp { get; set; }
		public string ErrTempRhNotResp { get; set; }
		public string ErrCommSensorUIBrd { get; set; }

	}
}
