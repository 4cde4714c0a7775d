/*
 * Navigation payload carrying an appliance id, its model, and the Type of a view-model interface.
 */
using System;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Appliances
{
    public interface IApplianceIdPayload : IPayload
    {
        ApplianceID ApplianceID { get; set; }

        ApplianceModel ModelType { get; set; }

        Type ViewModelInterfaceType { get; set; }
    }
}
