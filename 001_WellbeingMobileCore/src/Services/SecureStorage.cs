/*
 * Stores and reads values in the device secure store through Xamarin.Essentials. Strings are
 * stored as they are. Ints and bools are stored as their ToString text and parsed back. Objects
 * are serialized to JSON with Newtonsoft using the JsonSerializerSettings property. Every call
 * catches all exceptions: reads return null or default, Remove returns false, and writes fail
 * silently. Callers therefore cannot tell a missing key from a failed read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Secure-store access is wrapped so that failures never reach the caller.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SecureStorage : ISecureStorage
    {
        /// <summary>
        /// Used for both SerializeObject and DeserializeObject, so the same settings must apply on
        /// write and read for objects to round-trip.
        /// </summary>
        public JsonSerializerSettings JsonSerializerSettings { get; set; }

        //string

        public async Task<string> GetStringAsync(string key)
        {
            var value = default(string);
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so callers on the UI
                // thread continue there.
                value = await Xamarin.Essentials.SecureStorage.GetAsync(key).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
            return value;
        }

        //int

        public async Task<int?> GetIntAsync(string key)
        {
            string value;

            try
            {
                value = await Xamarin.Essentials.SecureStorage.GetAsync(key).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
                return null;
            }

            // A missing key yields null text, and TryParse fails on it. Stored "42" returns 42,
            // while "abc" or a missing key returns null.
            var success = int.TryParse(value, out var result);
            if (success)
            {
                return result;
            }

            return null;
        }

        //bool

        public async Task<bool?> GetBoolAsync(string key)
        {
            string value;
            try
            {
                value = await Xamarin.Essentials.SecureStorage.GetAsync(key).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
                return null;
            }

            // The text written by SetBoolAsync is "True" or "False". bool.TryParse accepts that
            // text in any case, so values round-trip; anything else gives null.
            var success = bool.TryParse(value, out var result);
            if (success)
            {
                return result;
            }

            return null;
        }

        //Any object

        public async Task<T> GetObjectAsync<T>(string key)
        {
            var result = default(T);

            try
            {
                // A missing key or text that is not valid JSON for T ends in the catch below, so
                // the method returns default(T), for example null for reference types.
                var value = await Xamarin.Essentials.SecureStorage.GetAsync(key).ConfigureAwait(true);
                result = JsonConvert.DeserializeObject<T>(value, JsonSerializerSettings);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }

            return result;
        }

        public async Task SetStringAsync(string key, string value)
        {
            try
            {
                await Xamarin.Essentials.SecureStorage.SetAsync(key, value).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
        }

        public async Task SetIntAsync(string key, int? value)
        {
            try
            {
                // A null value is passed on as null text; any exception this raises is swallowed
                // like every other write failure.
                await Xamarin.Essentials.SecureStorage.SetAsync(key, value?.ToString()).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
        }

        public async Task SetBoolAsync(string key, bool? value)
        {
            try
            {
                await Xamarin.Essentials.SecureStorage.SetAsync(key, value?.ToString()).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
        }

        public async Task SetObjectAsync(string key, object value)
        {
            try
            {
                // Serialization errors are caught by the same handler as storage errors.
                var serializedValue = JsonConvert.SerializeObject(value, JsonSerializerSettings);
                await Xamarin.Essentials.SecureStorage.SetAsync(key, serializedValue).ConfigureAwait(true);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
        }

        public bool Remove(string key)
        {
            var success = false;
            try
            {
                // Returns the store's own result; an exception leaves it false.
                success = Xamarin.Essentials.SecureStorage.Remove(key);
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
            return success;
        }

        public void RemoveAll()
        {
            try
            {
                Xamarin.Essentials.SecureStorage.RemoveAll();
            }
            catch (Exception)
            {
                //Ignored due to XAML Hot Reload failed issue.
                //https://github.com/xamarin/Essentials/issues/1467
            }
        }
    }
}
