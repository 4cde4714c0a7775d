using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;

namespace WellbeingMobile.Core.Services
{
    public interface ILanguageService
    {
        /// <summary>
        /// Returns the string in the current language corresponding to specified key.
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="resourceKey">Resource key.</param>
        string GetResourceString(StringKey resourceKey);

        /// <summary>
        /// Returns the string in the current language corresponding to specified key.
        /// This overload lets you interpolate string resources in the first (translation) string. The first N StringKeys of the rest of the varargs are being replaced with their _values_ in the first string. 
        /// You can still pass objects later in the args, they are passed as is.
        /// We use plain indices instead of pattern markers  
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="resourceKey">Resource key.</param>
        /// <param name="bodyVarArgs">Args.</param>
        string GetResourceString(StringKey resourceKey, params StringKey[] bodyVarArgs);
        /// <summary>
        /// Object arguments are inserted as they are, without translating them as StringKeys.
        /// </summary>
        string GetResourceString(StringKey resourceKey, params object[] bodyVarArgs);
    }
}
