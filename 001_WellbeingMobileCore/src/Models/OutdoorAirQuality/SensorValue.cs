/*
 * One measured value paired with its timestamp.
 */
using System;

namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class SensorValue
    {
        public SensorValue()
        {
        }
        public DateTime Timestamp { get; set; }
        public double Value { get; set; }
    }
}
