using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Tests.Cloud;
using Xunit;

namespace WellbeingMobile.Tests.Droid
{
    /// <summary>The cloud stand-in's own routes, called as the seeded user (its own sign-in, not the app's).</summary>
    public static class CloudApi
    {
        private static string _token;

        /// <summary>The stand-in's cloud, called as the seeded user (its own sign-in, not the app's).</summary>
        public static JToken Cloud(HttpMethod method, string path, JToken body = null, bool allowNotFound = false)
        {
            using var http = new HttpClient { BaseAddress = new Uri(CloudStandIn.BaseUrl) };
            if (_token == null)
            {
                var client = Send(http, HttpMethod.Post, "api/Clients/wellbeing-local-client", new JObject { ["ClientSecret"] = "wellbeing-local-secret" }, null, false);
                _token = (string)Send(http, HttpMethod.Post, "api/Users/Login", new JObject { ["Username"] = DroidApp.Email, ["Password"] = DroidApp.Password }, (string)client["AccessToken"], false)["AccessToken"];
            }
            return Send(http, method, path, body, _token, allowNotFound);
        }

        /// <summary>The appliances that the cloud stand-in has offline from now on (none: all back).</summary>
        public static void Offline(params string[] pncs) => Cloud(new HttpMethod("PATCH"), "standin", new JObject { ["Offline"] = new JArray(pncs) });

        private static JToken Send(HttpClient http, HttpMethod method, string path, JToken body, string token, bool allowNotFound)
        {
            using var request = new HttpRequestMessage(method, path);
            if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (body != null) request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            using var response = http.SendAsync(request).Result;
            var text = response.Content.ReadAsStringAsync().Result;
            if (allowNotFound && response.StatusCode == HttpStatusCode.NotFound) return null;
            Assert.True(response.IsSuccessStatusCode, $"{method} {path}: {(int)response.StatusCode} {text}");
            return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
        }
    }
}
