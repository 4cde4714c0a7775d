/*
 * Looks up display text by turning a StringKey into its name and reading that name from the app
 * data service's updated translations, returning null when the dictionary is missing or has no
 * entry. The overloads that take arguments resolve the main text first and then fill its
 * placeholders through string.Format. The arguments are either further looked-up texts or
 * arbitrary objects. Every overload is virtual, so derived services can replace the lookup.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public abstract class LanguageServiceBase : ILanguageService
    {
        protected readonly IAppDataService _appDataService;

        public LanguageServiceBase(IAppDataService appDataService)
        {
            _appDataService = appDataService;
        }

        public virtual string GetResourceString(StringKey resourceKey)
        {
            // Any exception raised during the lookup is swallowed, so callers get a string or null
            // and never an exception from this method.
            try
            {
                var key = resourceKey.ToString();

                if (_appDataService.UpdatedTranslations != null &&
                    _appDataService.UpdatedTranslations.ContainsKey(key))
                {
                    return _appDataService.UpdatedTranslations[key];
                }
            }
            catch { }

            return null;
        }

        public virtual string GetResourceString(StringKey resourceKey, params StringKey[] bodyVarArgs)
        {
            if (bodyVarArgs == null || bodyVarArgs.Length == 0)
            {
                return GetResourceString(resourceKey);
            }
            else
            {
                var varArgs = new List<string>();

                for (int i = 0; i < bodyVarArgs.Length; i++)
                {
                    // Each argument key is resolved on its own; a missing one becomes a null
                    // argument, which string.Format prints as empty text.
                    varArgs.Add(GetResourceString(bodyVarArgs[i]));
                }

                // A missing main text is formatted as empty.
                return string.Format(GetResourceString(resourceKey) ?? string.Empty, varArgs.ToArray());
            }
        }

        public virtual string GetResourceString(StringKey resourceKey, params object[] bodyVarArgs)
        {
            if (bodyVarArgs == null || bodyVarArgs.Length == 0)
            {
                return GetResourceString(resourceKey);
            }
            else
                return string.Format(GetResourceString(resourceKey) ?? string.Empty, bodyVarArgs);
        }
    }

}
