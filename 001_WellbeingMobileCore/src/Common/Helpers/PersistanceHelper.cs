/*
 * Wraps an ISecureStorage in typed indexers so settings can be read and written like dictionary
 * entries. The constructor first hands the storage the shared JSON settings. It then builds one
 * wrapper per value type, all over that same storage. Reads block on the storage's async calls
 * through .Result, while writes start the async call without waiting for it. PersistArray keeps a
 * whole list under one key and rewrites it on each change. It is built on PersistObject, which
 * prepends a fixed prefix to every key.
 */
namespace WellbeingMobile.Core.Common.Helpers;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WellbeingMobile.Core.Services;

public class PersistanceHelper : IPersistanceHelper
{
    /// <summary>
    /// Static, so every instance shares one settings object. Dates are written as ISO strings in
    /// UTC and are not parsed automatically on read.
    /// </summary>
    private static JsonSerializerSettings _jsonSettings = new JsonSerializerSettings
    {
        DateFormatHandling = DateFormatHandling.IsoDateFormat,
        DateParseHandling = DateParseHandling.None,
        DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        Converters = { new IsoDateTimeInvariantCultureConverter() },
    };

    public PersistStrings Strings { get; set; }
    public PersistInts Ints { get; set; }
    public PersistBools Bools { get; set; }
    public PersistObject<DateTime> DateTimes { get; set; }
    public PersistArray<string> StringArray { get; set; }

    public PersistanceHelper(ISecureStorage secureStorage)
    {
        // Ensure the secure storage object uses the same serialization settings
        secureStorage.JsonSerializerSettings = _jsonSettings;

        // Initialize persist objects for supported primitive types
        Strings = new PersistStrings(secureStorage);
        Ints = new PersistInts(secureStorage);
        Bools = new PersistBools(secureStorage);
        DateTimes = new PersistObject<DateTime>(secureStorage, "dateTimes_");
        StringArray = new PersistArray<string>(secureStorage, "array_");
    }

    /// <summary>
    /// Replaces the whole converter list on the shared static settings. The ISO date converter is
    /// lost unless it is in the new list, and every instance is affected.
    /// </summary>
    public void SetConverters(IList<JsonConverter> converters)
    {
        _jsonSettings.Converters = converters;
    }


    #region Strings

    public class PersistStrings
    {
        private ISecureStorage _secureStorage;

        public PersistStrings(ISecureStorage secureStorage)
        {
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// Null or empty stored values read back as an empty string, and a null assignment is
        /// stored as empty, so a missing key and an empty value look the same.
        /// </summary>
        public string this[string aKey]
        {
            get
            {
                string secureValue = _secureStorage.GetStringAsync(aKey).Result;
                if (string.IsNullOrEmpty(secureValue))
                {
                    return string.Empty;
                }
                else
                {
                    return secureValue;
                }

            }
            set
            {
                // The returned task is discarded, so the setter neither waits for the write nor
                // sees its exceptions; the other wrappers' setters behave the same way.
                _secureStorage.SetStringAsync(aKey, value ?? string.Empty);
            }
        }
    }

    #endregion

    #region Ints

    public class PersistInts
    {
        private ISecureStorage _secureStorage;

        public PersistInts(ISecureStorage secureStorage)
        {
            _secureStorage = secureStorage;
        }

        public int? this[string aKey]
        {
            get
            {
                // Placed this here as otherwise we end up with two sets of Get methods if Task is included in the return type
                return _secureStorage.GetIntAsync(aKey).Result;
            }
            set
            {
                // Null is passed straight to the storage here, unlike in the string wrapper.
                _secureStorage.SetIntAsync(aKey, value);
            }
        }
    }

    #endregion

    #region Bools

    public class PersistBools
    {
        private ISecureStorage _secureStorage;

        public PersistBools(ISecureStorage secureStorage)
        {
            _secureStorage = secureStorage;
        }

        public bool? this[string aKey]
        {
            get
            {
                // Placed this here as otherwise we end up with two sets of Get methods if Task is included in the return type
                return _secureStorage.GetBoolAsync(aKey).Result;
            }
            set
            {
                _secureStorage.SetBoolAsync(aKey, value);
            }
        }
    }

    #endregion

    #region Objects

    public class PersistObject<T>
    {
        private readonly string _keyPrefix;
        private ISecureStorage _secureStorage;

        public PersistObject(ISecureStorage secureStorage, string keyPrefix)
        {
            _secureStorage = secureStorage;
            _keyPrefix = keyPrefix;
        }

        /// <summary>
        /// The prefix keeps keys apart between wrappers; for example, DateTimes["x"] is stored
        /// under "dateTimes_x".
        /// </summary>
        public virtual T this[string key]
        {
            get
            {
                // Placed this here as otherwise we end up with two sets of GetData methods if Task is included in the return type
                return _secureStorage.GetObjectAsync<T>(_keyPrefix + key).Result;
            }

            set
            {
                _secureStorage.SetObjectAsync(_keyPrefix + key, value);
            }
        }

        /// <summary>
        /// Removes the prefixed key, so Remove("x") on DateTimes deletes "dateTimes_x".
        /// </summary>
        public virtual void Remove(string aKey)
        {
            _secureStorage.Remove(_keyPrefix + aKey);
        }
    }

    #endregion

    #region Array

    public class PersistArray<T>
    {
        private PersistObject<List<T>> _persistObject;

        public PersistArray(ISecureStorage secureStorage, string keyPrefix = "array_")
        {
            _persistObject = new PersistObject<List<T>>(secureStorage, keyPrefix);
        }

        /// <summary>
        /// Never returns null: a missing key gives a new empty list, which is not stored until a
        /// caller writes it back.
        /// </summary>
        public List<T> GetData(string key)
        {
            var storedList = _persistObject[key] ?? new List<T>();
            return storedList;
        }

        public void AddToArray(string key, T value)
        {
            var list = this.GetData(key);
            // Default equality decides what counts as a duplicate, and an existing value causes no
            // write.
            if (!list.Contains(value))
            {
                list.Add(value);
                _persistObject[key] = list;
            }
        }

        public void AddToOrUpdateArray(string key, T value, Predicate<T> predicate)
        {
            var list = this.GetData(key);
            // Only the first matching item is replaced; if nothing matches, the value is appended.
            var index = list.FindIndex(predicate);
            if (index < 0)
            {
                list.Add(value);
            }
            else
            {
                list[index] = value;
            }

            _persistObject[key] = list;
        }

        public void RemoveFromArray(string key, Predicate<T> predicate)
        {
            var list = this.GetData(key);
            list.RemoveAll(predicate);
            // The list is written back even when nothing matched.
            _persistObject[key] = list;
        }
    }

    #endregion
}
