/*
 * Extends the shared purifier twin with one filter's life and type. Unlike PureA7, whose error
 * fields are strings, its error and door fields are booleans.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class PureA9PurifierStatus : PurifierStatus, IApplianceTwin
    {

        public int FilterLife { get; set; }
        public int FilterType { get; set; }
        public bool ErrPM2_5 { get; set; }
        public bool ErrTVOC { get; set; }
        public bool ErrTempHumidity { get; set; }
        public bool ErrFanMtr { get; set; }
        public bool ErrCommSensorDisplayBrd { get; set; }
        public bool DoorOpen { get; set; }
        public bool ErrRFID { get; set; }

    }
}
