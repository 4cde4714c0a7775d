/*
 * Response data holding a list of air-quality series, created empty.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class OutdoorAirQualityData : IResponseData
    {
        public OutdoorAirQualityData()
        {
            OAQ = new List<Oaq>();
        }

        public List<Oaq> OAQ { get; set; }
    }
}
