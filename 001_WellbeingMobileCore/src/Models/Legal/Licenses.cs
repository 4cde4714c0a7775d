/*
 * Two license lists, one for the app and one for the appliance, each created empty so neither
 * starts null.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.Legal
{
    public class Licenses
    {
        public Licenses()
        {
            App = new List<License>();
            Appliance = new List<License>();
        }
        public List<License> App { get; set; }
        public List<License> Appliance { get; set; }
    }

    public class License
    {
        public string Name { get; set; }
        public string Link { get; set; }
    }
}
