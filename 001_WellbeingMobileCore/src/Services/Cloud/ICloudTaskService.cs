/*
 * Declares per-appliance task calls. Types that are read must implement ITask and IResponseData,
 * and types that are sent must implement ITask and IRequestData. Single tasks are fetched or
 * deleted by a string id.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudTaskService
    {
        Task<ApiResponse<TaskList<TaskT>>> GetTasks<TaskT>(ApplianceID applianceId) where TaskT : class, ITask, IResponseData;

        Task<ApiResponse<TaskT>> GetTask<TaskT>(ApplianceID applianceId, string taskId) where TaskT : class, ITask, IResponseData;

        Task<ApiResponse<Empty>> CreateTask<TaskT>(ApplianceID applianceId, TaskT task) where TaskT : class, ITask, IRequestData;

        Task<ApiResponse<Empty>> UpdateTask<TaskT>(ApplianceID applianceId, TaskT task) where TaskT : class, ITask, IRequestData;

        /// <summary>
        /// The request and response task types are kept apart, so a batch update sends TaskT items
        /// and gets back a list of ResponseTaskT. Callers must name both type arguments.
        /// </summary>
        Task<ApiResponse<TaskList<ResponseTaskT>>> UpdateTasks<TaskT, ResponseTaskT>(ApplianceID applianceId, TaskList<TaskT> tasks)
            where TaskT : class, ITask, IRequestData where ResponseTaskT : class, ITask, IResponseData;

        Task<ApiResponse<Empty>> DeleteTask(ApplianceID applianceId, string taskId);
    }
}
