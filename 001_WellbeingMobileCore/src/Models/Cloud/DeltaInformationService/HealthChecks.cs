/*
 * A list of health-check entries that can itself be returned as response data.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.Cloud.DeltaInformationService
{
    public class HealthChecks : List<HealthCheck>, IResponseData
    {
    }
}
