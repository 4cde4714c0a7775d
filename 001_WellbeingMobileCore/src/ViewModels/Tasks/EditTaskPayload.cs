/*
 * Names an existing task on a given appliance for the edit screens.
 */
using WellbeingMobile.Core.Models.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
  public class EditTaskPayload : ApplianceIdPayload, IEditTaskPayload
  {
    public string TaskId { get; set; }
  }
}
