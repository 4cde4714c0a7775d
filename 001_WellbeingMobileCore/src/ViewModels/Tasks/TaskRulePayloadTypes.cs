/*
 * Names the kinds of task rule payload: start, end and internal.
 */
namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public enum TaskRulePayloadTypes
    {
        Start,
        End,
        Internal
    }
}
