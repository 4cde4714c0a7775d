/*
 * Holds one filter's life and type numbers, its name, a title key and an untyped Enum holding its
 * type class.
 */
using System;
using WellbeingMobile.Core.Common.Enumerations;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class PurifierFilter
    {

        public int FilterLife { get; set; }
        public int FilterType { get; set; }
        public string FilterName { get; set; }

        public StringKey FilterTitle { get; set; }

        public Enum FilterTypeClass { get; set; }


    }
}
