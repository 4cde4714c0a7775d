/*
 * Holds a state machine's transition table and a shared data store. Each configured state type
 * maps six StateStatus outcomes to the state type that follows, or to null when that outcome has
 * no target. SetStartState only accepts a type already added, so AddStateToConfig must come first.
 * States share values through SetData and GetData, keyed by StateDataKey.
 */
using System;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Common.StateMachine
{
    public class StateMachineConfiguration
    {
        /// <summary>
        /// The outer key is a state type; the inner key is an outcome that state returns.
        /// </summary>
        Dictionary<Type, Dictionary<StateStatus, Type>> _stateConfig;
        Dictionary<StateDataKey, object> _stateData;

        Type _startState;

        public StateMachineConfiguration()
        {
            _stateConfig = new Dictionary<Type, Dictionary<StateStatus, Type>>();
            _stateData = new Dictionary<StateDataKey, object>();
        }

        public void AddStateToConfig<State>(Type next = null, 
                                            Type retry = null, 
                                            Type altRight = null, 
                                            Type back = null, 
                                            Type error = null,
                                            Type bottomNavModel = null) where State : IState
        {
            // Re-adding a state replaces its whole row. All six outcomes are always present, so
            // StateStatusExistsForState returns true for them even when the target is null. The
            // retry argument fills AltNextState, and bottomNavModel fills Exit.
            _stateConfig[typeof(State)] = new Dictionary<StateStatus, Type>
            {
                [StateStatus.NextState] = next,
                [StateStatus.AltNextState] = retry,
                [StateStatus.AltRightState] = altRight,
                [StateStatus.PrevState] = back,
                [StateStatus.Error] = error,
                [StateStatus.Exit] = bottomNavModel,
            };
        }

        public Dictionary<StateStatus, Type> GetSelectedStateConfiguration(Type aState)
        {
            if (_stateConfig.ContainsKey(aState) == false)
            {
                throw new Exception("StateMachineConfiguration: The state does not exist in the config!");
            }

            return _stateConfig[aState];
        }

        public void SetStartState<State>() where State : class, IState
        {
            if (_stateConfig.ContainsKey(typeof(State)) == false)
            {
                throw new Exception("StateMachineConfiguration: The state does not exist in the config!");
            }

            _startState = typeof(State);
        }

        public Type GetStartState()
        {
            return _startState;
        }

        /// <summary>
        /// Unlike GetSelectedStateConfiguration, this does no check: an unknown state or outcome
        /// throws KeyNotFoundException, and an outcome added with no target returns null.
        /// </summary>
        public Type GetNextState(Type aState, StateStatus aTransition)
        {
            return _stateConfig[aState][aTransition];
        }

        public bool StateStatusExistsForState(Type aState, StateStatus aTransition)
        {
            if (_stateConfig.ContainsKey(aState) && _stateConfig[aState].ContainsKey(aTransition))
            {
                return true;
            }

            return false;
        }

        public Dictionary<Type, Dictionary<StateStatus, Type>> GetStateConfig()
        {
            return _stateConfig;
        }

        /// <summary>
        /// Overwrites an existing key instead of failing, as Dictionary.Add would on a duplicate.
        /// </summary>
        public void SetData(StateDataKey key, object data)
        {
            if (_stateData.ContainsKey(key))
            {
                _stateData[key] = data;
                PrintStateData();
            }
            else
            {
                _stateData.Add(key, data);
                PrintStateData();
            }
        }

        /// <summary>
        /// Unknown keys throw ArgumentException rather than returning null, so a stored null can be
        /// told apart from a missing key.
        /// </summary>
        public object GetData(StateDataKey key)
        {
            if (_stateData.ContainsKey(key))
            {
                return _stateData[key];
            }
            else
            {
                throw new ArgumentException($"StateMachineConfiguration: The requested data key, {key}, is invalid!");
            }
        }

        private void PrintStateData()
        {
            if (_stateData == null)
                return;

            foreach(var data in _stateData)
            {
                
            }
        }
    }
}
