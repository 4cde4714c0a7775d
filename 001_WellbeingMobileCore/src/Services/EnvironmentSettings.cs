/*
 * Records the build environment, which FeatureToggleService checks for Production, and a
 * cloud-selection flag.
 */
using MvvmMobile.Core.Services;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public class EnvironmentSettings : IEnvironmentSettings
    {
        public BuildEnvironment Environment { get; set; }
        public bool EnableCloudSelection { get; set; }
    }
}
