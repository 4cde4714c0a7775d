/*
 * One outdoor air-quality series: type, period, station metadata and timestamped values, with the
 * collections pre-created so they start non-null.
 */
using System;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class Oaq
    {
        public Oaq()
        {
            Values = new List<SensorValue>();
            Metadata = new Metadata();
        }

        public string Type { get; set; }
        public string Period { get; set; }
        public Metadata Metadata { get; set; }
        public List<SensorValue> Values { get; set; }
    }
}
