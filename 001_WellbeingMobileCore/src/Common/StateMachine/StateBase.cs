/*
 * Supplies defaults for non-visual states. Subclasses must override Execute and SetStateData,
 * because the base versions throw. GetStateData and GetDataDependencies return fresh empty
 * collections, so a state with no data needs no override. Options are fixed at construction, and
 * only subclasses can set FriendlyName.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Common.StateMachine
{
    public abstract class StateBase : IState
    {
        public StateBase(StateOptions someOptions = StateOptions.None)
        {
            StateOptions = someOptions;
        }

        public abstract IList<StateStatus> PossibleStatuses { get; }

        public StateOptions StateOptions { get; }
        /// <summary>
        /// Read by ExecuteOnceThreadSafe, which passes a result on only when this is non-null and
        /// not cancelled.
        /// </summary>
        public virtual CancellationTokenSource ExecuteCancellation { get; set; }
        public virtual bool IsExecuting { get; set; }

        public virtual Task<StateStatus> Execute() 
        { 
            throw new NotImplementedException("StateBase.Execute: Should not call base!");
        }

        public virtual Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>();
        }

        public virtual List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>();
        }

        public virtual void SetStateData(StateDataKey key, object data)
        {
            throw new NotImplementedException("StateBase.SetStateData: Should not call base!");
        }

        public string FriendlyName { get; protected set; }
    }
}
