/*
 * Runs a state's work one call at a time: an overlapping call returns NoChange at once, and the
 * busy flag is cleared in finally even when func throws.
 */
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Common.StateMachine
{
    public static class StateExtension
    {
        public static async Task<StateStatus> ExecuteOnceThreadSafe(this IState state, System.Func<Task<StateStatus>> func)
        {
            if (state.IsExecuting)
                return StateStatus.NoChange;

            state.IsExecuting = true;

            try
            {
                var result = await func();
                // A null ExecuteCancellation compares unequal to false, so the result also becomes
                // NoChange.
                return state.ExecuteCancellation?.IsCancellationRequested == false ? result : StateStatus.NoChange;
            }
            finally
            {
                state.IsExecuting = false;
            }
        }
    }
}
