/*
 * Answers asynchronously whether the app should be forced to update.
 */
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudUpdatesService
    {
        Task<bool> ShouldForceUpdateApp();
    }
}
