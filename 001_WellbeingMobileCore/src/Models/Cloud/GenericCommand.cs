/*
 * Empty command type usable as an appliance API command and as request data.
 */
namespace WellbeingMobile.Core.Models.Cloud
{
    public class GenericCommand : IApplianceApiCommand, IRequestData
    {
    }
}
