/*
 * Payload extending IApplianceIdPayload with a settable TaskId string.
 */
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    [Preserve(AllMembers = true)]
    public interface IEditTaskPayload : IApplianceIdPayload
    {
        string TaskId { get; set; }
    }
}
