/*
 * Async key-value store for strings, nullable ints and bools, and generic objects, and it holds
 * Json.NET serializer settings. Every get and set is awaited, while Remove returns a bool and
 * RemoveAll returns nothing.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Services
{
    public interface ISecureStorage
    {
        JsonSerializerSettings JsonSerializerSettings { get; set; }
        Task<string> GetStringAsync(string key);
        Task<int?> GetIntAsync(string key);
        Task<bool?> GetBoolAsync(string key);
        Task<T> GetObjectAsync<T>(string key);
        Task SetStringAsync(string key, string value);
        Task SetIntAsync(string key, int? value);
        Task SetBoolAsync(string key, bool? value);
        Task SetObjectAsync(string key, object value);
        bool Remove(string key);
        void RemoveAll();
    }
}
