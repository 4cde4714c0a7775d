/*
 * Declares calls for event rules whose action is typed by an IApplianceApiCommand argument. Rules
 * are listed per appliance but fetched, updated and deleted by an integer rule id. SaveEventRules
 * returns a rule list.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudSchedulingService
    {
        /// <summary>
        /// The type argument must match the command type stored in the rules being read.
        /// </summary>
        Task<ApiResponse<EventRuleList<T>>> GetEventRules<T>(ApplianceID applianceID) where T : IApplianceApiCommand;

        Task<ApiResponse<EventRule<T>>> GetEventRule<T>(int ruleId) where T : IApplianceApiCommand;

        Task<ApiResponse<Empty>> DeleteEventRule(int ruleId);

        Task<ApiResponse<Empty>> DeleteAllEventRules();

        Task<ApiResponse<EventRuleList<T>>> SaveEventRules<T>(EventRuleList<T> request) where T : IApplianceApiCommand;

        Task<ApiResponse<Empty>> UpdateEventRule<T>(EventRule<T> request) where T : IApplianceApiCommand;
    }
}
