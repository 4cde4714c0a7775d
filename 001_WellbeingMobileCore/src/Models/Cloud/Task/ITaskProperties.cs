namespace WellbeingMobile.Core.Models.Cloud.Task
{
    /// <summary>
    /// Marker for the appliance-specific properties of a task.
    /// </summary>
    public interface ITaskProperties
    {
    }
}
