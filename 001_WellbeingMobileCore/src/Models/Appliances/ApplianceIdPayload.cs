/*
 * Bundles an appliance's ID and model with a Type, as the IApplianceIdPayload implementation.
 */
using MvvmMobile.Core.ViewModel;
using System;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Appliances
{
    public class ApplianceIdPayload : IApplianceIdPayload
    {
        public ApplianceID ApplianceID
        {
            get;
            set;
        }

        public ApplianceModel ModelType
        {
            get;
            set;
        }

        /// <summary>
        /// Holds a Type object, not an instance.
        /// </summary>
        public Type ViewModelInterfaceType { get; set; }
    }
}
