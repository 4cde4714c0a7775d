/*
 * The build environment plus a flag for whether choosing a cloud is enabled.
 */
using System;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public interface IEnvironmentSettings
    {
        BuildEnvironment Environment { get; set; }
        bool EnableCloudSelection { get; set; }
    }
}
