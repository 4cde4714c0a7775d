/*
 * Adds a settable purifier value type to what ApplianceIdPayload already carries.
 */
using System;
using WellbeingMobile.Core.Models.Appliances;
namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class PurifierNerdViewPayload : ApplianceIdPayload
    {
        public PurifierValueType ValueType { get; set; }
    }
}
