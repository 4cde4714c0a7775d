/*
 * Describes one appliance a task can be added to: its info, list title and proposed task name.
 */
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
  public class AddTaskPayload : ApplianceIdPayload, IAddTaskPayload
  {
    public ApplianceInfo ApplianceInformation { get; set; }
    public string Title { get; set; }
    public string Name { get; set; }
  }
}
