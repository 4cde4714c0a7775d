/*
 * Payload extending IApplianceIdPayload with settable appliance information, a title and a name
 * for a task to add.
 */
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks 
{
    [Preserve(AllMembers = true)]
    public interface IAddTaskPayload : IApplianceIdPayload
    {
        ApplianceInfo ApplianceInformation { get; set; }
        string Title { get; set; }
        string Name { get; set; }
    }
}
