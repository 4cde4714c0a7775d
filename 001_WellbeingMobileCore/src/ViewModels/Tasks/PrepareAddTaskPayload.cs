/*
 * Carries the proposed name for a new task into the add-task screen.
 */
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
  public class PrepareAddTaskPayload : IPrepareAddTaskPayload
  {
    public string NextTaskName { get; set; }
  }
}
