/*
 * A state machine step: Execute runs it asynchronously and yields a StateStatus. Data moves in and
 * out as untyped objects keyed by StateDataKey, and GetDataDependencies lists the keys the step
 * declares.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Common.StateMachine
{
    public interface IState
    {
        IList<StateStatus> PossibleStatuses { get; }

        StateOptions StateOptions { get; }

        CancellationTokenSource ExecuteCancellation { get; set; }

        bool IsExecuting { get; set; }

        Task<StateStatus> Execute();

        Dictionary<StateDataKey, object> GetStateData();

        List<StateDataKey> GetDataDependencies();

        void SetStateData(StateDataKey key, object data);
    }
}
