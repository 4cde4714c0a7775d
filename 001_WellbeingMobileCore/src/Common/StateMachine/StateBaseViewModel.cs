/*
 * Lets a screen's view model act as a state, mirroring StateBase. Execute and SetStateData throw
 * by default, and the data methods return empty collections. It adds four flags that record which
 * way to leave the state, and a bindable switch for enabling commands. OnLoaded clears all four
 * flags, so a reused instance does not keep a choice made on an earlier visit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.ViewModels;

namespace WellbeingMobile.Core.Common.StateMachine
{
    public abstract class StateBaseViewModel : WellbeingBaseViewModel, IStateViewModel
    {
        private bool _commandsEnabled;

        /// <summary>
        /// Passes null to the base view model constructor and starts with commands enabled, going
        /// through the property setter so a change notification is raised.
        /// </summary>
        public StateBaseViewModel(StateOptions someOptions = StateOptions.None) : base(null)
        {
            StateOptions = someOptions;
            CommandsEnabled = true;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            GoToPreviousState = ExitSetup = GoToAltNextState = GoToNextState = false;
        }

        public override void OnActivated()
        {
            base.OnActivated();
        }

        public abstract IList<StateStatus> PossibleStatuses { get; }

        public virtual string Description { get; }

        public bool GoToNextState { get; set; }
        public bool GoToAltNextState { get; set; }
        public bool GoToPreviousState { get; set; }
        public bool ExitSetup { get; set; }

        public virtual CancellationTokenSource ExecuteCancellation { get; set; }
        public virtual bool IsExecuting { get; set; }

        public virtual Task<StateStatus> Execute() 
        { 
            throw new System.NotImplementedException("StateBaseViewModel.Execute: Should not call base!");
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
            throw new System.NotImplementedException("StateBaseViewModel.SetStateData: Should not call base!");
        }

        /// <summary>
        /// The setter calls NotifyPropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool CommandsEnabled
        {
            get => _commandsEnabled;
            set
            {
                _commandsEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public StateOptions StateOptions { get; }
    }
}
