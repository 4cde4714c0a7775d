/*
 * Base members for every feed template: id, data type, UTC creation time and header, appliance ID
 * and name, the appliance itself, and a back command.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Feed;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Feed.Templates
{
    public interface IFeedTemplateBaseViewModel : ISubViewModel
    {
        string Id { get; }
        FeedDataType FeedDataType { get; }
        DateTime CreatedAtUTC { get; }
        string CreatedHeader { get; }
        ApplianceID ItemId { get; }
        string ApplianceName { get; }
        /// <summary>
        /// Appliance is the only settable member, so the appliance object can be attached after the
        /// template exists.
        /// </summary>
        IApplianceBase Appliance { get; set; }
        RelayCommand BackCommand { get; }
    }
}
