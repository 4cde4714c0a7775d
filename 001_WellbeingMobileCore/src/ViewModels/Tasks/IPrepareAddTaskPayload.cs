/*
 * Payload that passes a suggested name for the next task to add.
 */
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public interface IPrepareAddTaskPayload : IPayload
    {
        string NextTaskName { get; set; }
    }
}
