/*
 * Wraps the cloud task endpoints for one appliance with calls to read, create, update, batch
 * update and delete tasks. Each method first checks its arguments and, if they are bad, returns a
 * bad-argument response without any network traffic. It then asks the authorization service for a
 * header and returns a no-auth response when none comes back. Requests go through the web service
 * helper to URLs built from the base address and the appliance ID. Failed responses are passed to
 * HandleErrorResponse and still returned to the caller. Reading purifier tasks can trigger a
 * one-time server-side migration, tracked by a flag in app data.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Responsible for communicating with the Tasks V2 Api.
    /// </summary>
    public class CloudTaskService : CloudServiceBase, ICloudTaskService
    {
        /// <summary>
        /// Performs the JSON HTTP calls; its converters are registered in the constructor before
        /// any method sends a request.
        /// </summary>
        readonly IWebServiceHelper _webServiceHelper;
        /// <summary>
        /// Supplies the authentication header that each request needs; a null header stops the
        /// call.
        /// </summary>
        readonly ICloudAuthorizationService _cloudAuthorizationService;

        /// <summary>
        /// Holds the HasMigratedHimalayaTasks flag that GetTasks reads and sets.
        /// </summary>
        readonly IAppDataService _appDataService;

        /// <summary>
        /// Passes app data, a CloudConnectivityServiceConfig, the logger and the events service to
        /// the base class; this class keeps only the helper, app data and authorization service.
        /// </summary>
        public CloudTaskService(IWebServiceHelper webServiceHelper, ILoggerService loggerService, IAppDataService appDataService, ICloudAuthorizationService cloudAuthorizationService, ICloudEventsService cloudEventsService)
            : base(appDataService, new CloudConnectivityServiceConfig(), loggerService, cloudEventsService)
        {
            _webServiceHelper = webServiceHelper;
            _appDataService = appDataService;

            // Because registration happens in the constructor, the converters are in place before
            // any task method sends a request.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);

            _cloudAuthorizationService = cloudAuthorizationService;
        }

        /// <summary>
        /// Gets tasks from the cloud.
        /// </summary>
        /// <param name="applianceId">ID of the appliance</param>
        /// <returns>A list of tasks via the ApiResponse.</returns>
        public async Task<ApiResponse<TaskList<TaskT>>> GetTasks<TaskT>(ApplianceID applianceId) where TaskT : class, ITask, IResponseData
        {
            // Arguments are checked before the auth header is fetched, so bad input costs neither
            // a header lookup nor a request.
            if (applianceId.IsValid() == false)
            {
                return BadArgumentResponse<TaskList<TaskT>>("applianceId", typeof(ApplianceID), applianceId);
            }

            // The string names the calling operation for the authorization service.
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("GetTasks");

            if (header == null)
            {
                return NoAuthHeaderResponse<TaskList<TaskT>>();
            }

            // Stays empty unless a migration is due, so the URL normally ends at "/tasks".
            var migrationParameter = string.Empty;

            // The migration query is added only for PurifierTask lists and only until the flag is
            // set; other task types never send it.
            if (typeof(TaskT) == typeof(PurifierTask) && !_appDataService.HasMigratedHimalayaTasks)
            {
                migrationParameter = "?migrateEventRules=true";
            }

            // BaseAddress is followed directly by "api", so the URL is well formed only if
            // BaseAddress ends with a slash.
            var response = await _webServiceHelper.MakeJsonGet<TaskList<TaskT>>(string.Format("{0}api/Appliances/{1}/tasks{2}", BaseAddress, applianceId, migrationParameter), header);

            if (response.Success == false)
            {
                // The error is handled, but the failed response is still returned, so callers must
                // check Success.
                HandleErrorResponse(response.ErrorResponse);
            }

            // Worked case: with the flag unset, the first purifier call sends
            // "?migrateEventRules=true". If it returns 3 tasks, the flag becomes true and later
            // calls drop the parameter. A failed call or an empty list leaves the flag unset, so
            // the next call asks again. A null Data makes the null-conditional comparison false.
            if (!string.IsNullOrWhiteSpace(migrationParameter) && response.Data?.Count > 0)
            {
                _appDataService.HasMigratedHimalayaTasks = true;
            }

            // The lambda sets the requested appliance ID on the returned tasks; nothing happens
            // when Data is null.
            response.Data?.ProcessItem(t => t.ApplianceId = applianceId);

            return response;
        }

        /// <summary>
        /// Gets a single task instance from the cloud.
        /// </summary>
        public async Task<ApiResponse<TaskT>> GetTask<TaskT>(ApplianceID applianceId, string taskId) where TaskT : class, ITask, IResponseData
        {
            if (applianceId.IsValid() == false)
            {
                return BadArgumentResponse<TaskT>("applianceId", typeof(ApplianceID), applianceId);
            }

            // Whitespace-only IDs are rejected as well as null or empty ones, because taskId
            // becomes the last URL segment.
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return BadArgumentResponse<TaskT>("taskId", typeof(string), taskId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("GetTask");

            if (header == null)
            {
                return NoAuthHeaderResponse<TaskT>();
            }

            ApiResponse<TaskT> response = await
                                          _webServiceHelper.MakeJsonGet<TaskT>(
                                              string.Format("{0}api/Appliances/{1}/tasks/{2}", BaseAddress, applianceId, taskId), header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            // Only a non-null task gets the requested appliance ID set.
            if (response.Data != null)
            {
                response.Data.ApplianceId = applianceId;
            }

            return response;
        }

        /// <summary>
        /// Creates a new task.
        /// </summary>
        public async Task<ApiResponse<Empty>> CreateTask<TaskT>(ApplianceID applianceId, TaskT task) where TaskT : class, ITask, IRequestData
        {
            if (applianceId.IsValid() == false)
            {
                return BadArgumentResponse<Empty>("applianceId", typeof(ApplianceID), applianceId);
            }

            // A null task is rejected before any auth header is requested.
            if (task == null)
            {
                return BadArgumentResponse<Empty>("task", typeof(TaskT), task);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("CreateTask");

            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // Creation posts to the appliance's task collection URL with no task ID, and the reply
            // body is typed as Empty.
            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPost<TaskT, Empty>(string.Format("{0}api/Appliances/{1}/tasks", BaseAddress, applianceId), task, header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Replaces one existing task with a PUT to a URL that ends in the task's own Id.
        /// </summary>
        public async Task<ApiResponse<Empty>> UpdateTask<TaskT>(ApplianceID applianceId, TaskT task) where TaskT : class, ITask, IRequestData
        {
            if (applianceId.IsValid() == false)
            {
                return BadArgumentResponse<Empty>("applianceId", typeof(ApplianceID), applianceId);
            }

            if (task == null)
            {
                return BadArgumentResponse<Empty>("task", typeof(TaskT), task);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("UpdateTask");

            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // The task ID comes from task.Id rather than from a separate argument.
            ApiResponse<Empty> response = await
                                          _webServiceHelper.MakeJsonPutWithResult<TaskT, Empty>(
                                              string.Format("{0}api/Appliances/{1}/tasks/{2}", BaseAddress, applianceId, task.Id), task,
                                              header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Updates multiple existing tasks.
        /// </summary>
        public async Task<ApiResponse<TaskList<ResponseTaskT>>> UpdateTasks<TaskT, ResponseTaskT>(ApplianceID applianceId, TaskList<TaskT> tasks) where TaskT : class, ITask, IRequestData where ResponseTaskT : class, ITask, IResponseData
        {
            if (applianceId.IsValid() == false)
            {
                return BadArgumentResponse<TaskList<ResponseTaskT>>("applianceId", typeof(ApplianceID), applianceId);
            }

            // All returns true on an empty list, so an empty list is rejected as well as a null or
            // all-null one. A list with at least one non-null task passes, nulls included.
            if (tasks == null || tasks.All(x => x == null))
            {
                return BadArgumentResponse<TaskList<ResponseTaskT>>("tasks", typeof(TaskT), tasks);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("UpdateTasks");

            if (header == null)
            {
                return NoAuthHeaderResponse<TaskList<ResponseTaskT>>();
            }

            // The whole list is sent in one PUT to the collection URL. The reply is parsed as a
            // list of ResponseTaskT, which can be a different type from the request tasks.
            ApiResponse<TaskList<ResponseTaskT>> response =
              await
              _webServiceHelper.MakeJsonPutWithResult<TaskList<TaskT>, TaskList<ResponseTaskT>>(
                              string.Format("{0}api/Appliances/{1}/tasks", BaseAddress, applianceId), tasks,
                              header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Deletes an existing task.
        /// </summary>
        public async Task<ApiResponse<Empty>> DeleteTask(ApplianceID applianceId, string taskId)
        {
            if (applianceId.IsValid() == false)
            {
                return BadArgumentResponse<Empty>("applianceId", typeof(ApplianceID), applianceId);
            }

            // Same ID rule as GetTask: null, empty or whitespace task IDs are rejected before any
            // request.
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return BadArgumentResponse<Empty>("taskId", typeof(string), taskId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("DeleteTask");

            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // The delete sends no body, and the reply is typed as Empty.
            ApiResponse<Empty> response = await
                                                    _webServiceHelper.MakeJsonDelete(
                                                      string.Format("{0}api/Appliances/{1}/tasks/{2}", BaseAddress, applianceId, taskId),
                                                      header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }
    }
}
