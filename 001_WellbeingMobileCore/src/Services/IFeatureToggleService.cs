/*
 * Feature flags queried by key; the result comes back through a callback, not a return value.
 */
using System;

namespace WellbeingMobile.Core.Services
{
    public interface IFeatureToggleService
    {
        void Init();
        void IsFeatureEnabled(string key, Action<bool> resultListener);
    }
}
