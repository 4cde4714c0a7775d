/*
 * Exposes the current environment settings, read-only.
 */
namespace WellbeingMobile.Core.Services
{
    public interface IEnvironmentSettingsService
    {
        IEnvironmentSettings CurrentSettings { get; }
    }
}
