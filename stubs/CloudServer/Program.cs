// Stand-in for the vendor cloud: start-up, shared helpers, and the account, feed, FAQ, push, air-quality and storage routes.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace WellbeingCloudServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var urls = builder.Configuration["urls"];
            if (string.IsNullOrEmpty(urls))
            {
                urls = Environment.GetEnvironmentVariable("WELLBEING_CLOUD_URL");
                if (string.IsNullOrEmpty(urls)) urls = "http://127.0.0.1:5080/";
                builder.WebHost.UseUrls(urls);
            }
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                // Only loopback hosts are accepted, so this server answers only on the local
                // machine, unlike the public cloud it imitates, which is reached over the
                // internet. Any other host in the semicolon-separated list makes Main return 1
                // before the app is built.
                if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri) || !(uri.Host == "127.0.0.1" || uri.Host == "localhost"))
                {
                    Console.Error.WriteLine($"Refusing to listen on '{url}': the stand-in binds to 127.0.0.1 only.");
                    return 1;
                }
            }
            if (int.TryParse(Environment.GetEnvironmentVariable("WELLBEING_CLOUD_TOKEN_SECONDS"), out var ttl) && ttl > 0) State.TokenSeconds = ttl;
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

            State.Seed();
            Device.CreateCertificate();

            var app = builder.Build();
            // The app sends DELETE "//api/v1/apps/{handle}": fold repeated slashes before routing matches.
            app.Use((ctx, next) =>
            {
                var path = ctx.Request.Path.Value;
                if (path != null && path.Contains("//")) ctx.Request.Path = Regex.Replace(path, "/{2,}", "/");
                return next();
            });
            app.Use(async (ctx, next) =>
            {
                await next();
                Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
            });
            app.UseRouting();
            app.UseWebSockets();

            MapAccount(app);
            MapMisc(app);
            ApplianceRoutes.Map(app);
            app.Map("/push", (HttpContext c) => Push.Handle(c));

            // Started by a test run with --StopWhenInputCloses=true: the stand-in ends with its parent.
            if (builder.Configuration.GetValue<bool>("StopWhenInputCloses"))
                _ = Task.Run(() => { while (Console.In.ReadLine() != null) { } app.Lifetime.StopApplication(); });

            var stopping = app.Lifetime.ApplicationStopping;
            Device.Start(stopping);
            Simulation.Start(stopping);
            app.Run();
            return 0;
        }

        // ---------------------------------------------------------------- helpers

        public static IResult J(JsonNode node, int status = 200) => Results.Content(node?.ToJsonString() ?? "null", "application/json", Encoding.UTF8, status);
        public static IResult Err(int status, int code, string message) => J(new JsonObject { ["Message"] = message, ["Code"] = code }, status);
        public static IResult Empty() => Results.StatusCode(200);
        public static IResult Unauthorized() => Err(401, 1004, "Invalid session");

        public static async Task<JsonNode> Body(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body, Encoding.UTF8);
            var text = await reader.ReadToEndAsync();
            if (string.IsNullOrWhiteSpace(text)) return null;
            try { return JsonNode.Parse(text); } catch (JsonException) { return null; }
        }

        public static string Str(JsonNode node, string key)
        {
            var v = node?[key];
            if (v == null) return null;
            return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        }

        /// <summary>The valid token from "Authorization: Bearer ...", or null. Call under State.Gate.</summary>
        public static Token Bearer(HttpContext c)
        {
            var header = c.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
            var key = header.Substring(7).Trim();
            if (!State.Tokens.TryGetValue(key, out var token)) return null;
            if (token.Expires < DateTime.UtcNow) { State.Tokens.Remove(key); return null; }
            return token;
        }

        public static User UserOf(HttpContext c)
        {
            var t = Bearer(c);
            return t != null && t.Kind == "user" && State.Users.TryGetValue(t.Email, out var u) ? u : null;
        }

        public static IResult WithUser(HttpContext c, Func<User, IResult> f)
        {
            lock (State.Gate)
            {
                var u = UserOf(c);
                return u == null ? Unauthorized() : f(u);
            }
        }

        public static IResult WithClient(HttpContext c, Func<IResult> f)
        {
            lock (State.Gate) return Bearer(c) == null ? Unauthorized() : f();
        }

        static JsonObject DefaultUnits() => new JsonObject { ["DistanceMeasurementUnit"] = "KiloMeter", ["TempMeasurementUnit"] = "Celsius", ["SurfaceMeasurementUnit"] = "SquareMeter" };

        static string Doc(HttpContext c, string name) => $"{c.Request.Scheme}://{c.Request.Host}/docs/{name}";

        // ---------------------------------------------------------------- account (client token / user token)

        static void MapAccount(WebApplication app)
        {
            app.MapPost("/api/Clients/{clientId}", async (HttpContext c, string clientId) =>
            {
                var body = await Body(c.Request);
                lock (State.Gate)
                {
                    if (clientId != State.ClientId || Str(body, "ClientSecret") != State.ClientSecret) return Err(401, 1004, "Unknown client");
                    return J(new JsonObject { ["AccessToken"] = State.IssueToken("client", null), ["ExpiresIn"] = State.TokenSeconds });
                }
            });

            app.MapPost("/api/Users/Login", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                return WithClient(c, () =>
                {
                    var email = Str(body, "Username") ?? "";
                    if (!State.Users.TryGetValue(email, out var u) || u.Password != Str(body, "Password"))
                        return Err(401, 1000, "Wrong user or password");
                    return J(State.TokenReply(u.Email));
                });
            });

            app.MapPost("/api/Users", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                return WithClient(c, () =>
                {
                    var email = Str(body, "Email");
                    var password = Str(body, "Password");
                    if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password)) return Err(400, 10000, "Invalid request");
                    if (State.Users.ContainsKey(email)) return Err(409, 1005, "E-mail already exists");
                    State.Users[email] = new User { Email = email, Password = password, Prefs = new JsonObject { ["Locale"] = "en-US", ["MeasurementUnits"] = DefaultUnits() } };
                    return Empty();
                });
            });

            app.MapPost("/api/Users/ForgotPassword", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                // ForgotPassword only checks that the e-mail is registered and answers with an
                // empty 200 or a 404. Nothing is sent anywhere, whereas the real service starts a
                // password reset.
                return WithClient(c, () => State.Users.ContainsKey(Str(body, "Email") ?? "") ? Empty() : Err(404, 1003, "E-mail not found"));
            });

            app.MapPost("/api/Users/RefreshToken", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                lock (State.Gate)
                {
                    var rt = Str(body, "RefreshToken") ?? "";
                    if (!State.RefreshTokens.TryGetValue(rt, out var email) || !State.Users.ContainsKey(email)) return Unauthorized();
                    State.RefreshTokens.Remove(rt);
                    return J(State.TokenReply(email));
                }
            });

            app.MapDelete("/api/Users/{email}", (HttpContext c, string email) => WithUser(c, u =>
            {
                if (!string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)) return Err(403, 10000, "Not your account");
                State.Users.Remove(u.Email);
                foreach (var key in State.Tokens.Where(t => t.Value.Email == u.Email).Select(t => t.Key).ToList()) State.Tokens.Remove(key);
                foreach (var key in State.RefreshTokens.Where(t => t.Value == u.Email).Select(t => t.Key).ToList()) State.RefreshTokens.Remove(key);
                return Empty();
            }));

            app.MapGet("/api/v2/Preferences", (HttpContext c) => WithUser(c, u => J(u.Prefs.DeepClone())));

            app.MapMethods("/api/v2/Preferences", new[] { "PATCH" }, async (HttpContext c) =>
            {
                var body = await Body(c.Request) as JsonObject;
                return WithUser(c, u =>
                {
                    foreach (var (key, value) in body ?? new JsonObject())
                        if (value != null) u.Prefs[key] = value.DeepClone();
                    return Empty();
                });
            });

            app.MapPost("/api/Users/ChangePassword", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                return WithUser(c, u =>
                {
                    if (Str(body, "CurrentPassword") != u.Password) return Err(400, 1000, "Wrong user or password");
                    var next = Str(body, "NewPassword");
                    if (string.IsNullOrEmpty(next) || next != Str(body, "ConfirmNewPassword")) return Err(400, 10000, "Passwords do not match");
                    u.Password = next;
                    return Empty();
                });
            });

            app.MapGet("/api/legalDocument/{country}/{language}", (HttpContext c, string country, string language) => WithClient(c, () => J(new JsonObject
            {
                ["TermsAndCondition"] = new JsonObject { ["Url"] = Doc(c, $"terms/{country}/{language}") },
                ["DataPrivacyStatement"] = new JsonObject { ["Url"] = Doc(c, $"privacy/{country}/{language}") },
                ["Accepted"] = false,
                ["DocumentUrl"] = Doc(c, $"privacy/{country}/{language}")
            })));

            app.MapGet("/api/supportedcountries", (HttpContext c) => WithClient(c, () =>
                J(new JsonArray(State.Countries.Select(cc => (JsonNode)new JsonObject { ["CountryCodeShort"] = cc }).ToArray()))));

            app.MapPost("/api/webShop/{brand}/{country}", async (HttpContext c, string brand, string country) =>
            {
                var body = await Body(c.Request);
                return WithClient(c, () =>
                {
                    var devices = new JsonArray();
                    foreach (var query in body?["WebShopDeviceQueryDTOs"]?.AsArray() ?? new JsonArray())
                    {
                        var pnc = Str(query, "PncId");
                        if (pnc == null) continue;
                        var shop = Doc(c, $"shop/{brand}/{country}/{pnc}");
                        devices.Add(new JsonObject
                        {
                            ["DeviceCode"] = State.ModelOf(pnc) ?? "", ["PncId"] = pnc, ["DeviceInfoURL"] = shop + "/info", ["NotificationURL"] = shop + "/notification",
                            ["PushViewURL"] = shop + "/push", ["FilterExtendedViewURL"] = shop + "/filters", ["Filter_0_FeedURL"] = shop + "/filter0", ["Filter_5_FeedURL"] = shop + "/filter5"
                        });
                    }
                    return J(new JsonObject { ["ProfileUrl"] = Doc(c, $"shop/{brand}/{country}/profile"), ["WebShopDeviceSyncDTOs"] = devices });
                });
            });

            app.MapGet("/api/v1/UserManual/{country}/{pnc}", (HttpContext c, string country, string pnc) =>
                WithClient(c, () => J(new JsonObject { ["Url"] = Doc(c, $"manual/{country}/{pnc}") })));

            app.MapPost("/api/updates/{clientId}", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                lock (State.Gate)
                    return J(new JsonObject { ["ForceUpdate"] = State.MinimumAppVersion != null && Version.TryParse(Str(body, "Version"), out var version) && version < State.MinimumAppVersion });
            });

            IResult Health()
            {
                var status = State.Maintenance ? 503 : 200;
                return J(new JsonArray(new JsonObject
                {
                    ["Message"] = State.Maintenance ? "Maintenance" : "Healthy", ["Version"] = "1.0", ["Release"] = "local", ["App"] = "wellbeing-cloud-stand-in", ["Environment"] = "local", ["StatusCode"] = status
                }), status);
            }
            app.MapGet("/dis/healthchecks", Health);
            app.MapGet("/healthchecks", Health);

            // The stand-in's operator: {"Maintenance": bool}, {"MinimumAppVersion": "x.y" or null} and {"Offline": ["<pnc>", ...]}
            // (the appliances offline from now on; [] brings them all back), each where given.
            app.MapMethods("/standin", new[] { "PATCH" }, async (HttpContext c) =>
            {
                var body = await Body(c.Request) as JsonObject ?? new JsonObject();
                lock (State.Gate)
                {
                    if (body.ContainsKey("Maintenance")) State.Maintenance = body["Maintenance"]?.GetValue<bool>() == true;
                    if (body.ContainsKey("MinimumAppVersion")) State.MinimumAppVersion = Version.TryParse(Str(body, "MinimumAppVersion"), out var minimum) ? minimum : null;
                    if (body.ContainsKey("Offline"))
                    {
                        State.Offline.Clear();
                        foreach (var pnc in body["Offline"]?.AsArray() ?? new JsonArray()) State.Offline.Add(pnc?.ToString() ?? "");
                        foreach (var a in State.Appliances.Values.Where(a => a.Online)) a.NotYetOnline = false;
                        Device.Follow();
                    }
                }
                return Empty();
            });

            // Every URL built by Doc (terms, privacy, shop, manual and profile links) lands here
            // and gets the same placeholder page showing only the HTML-encoded path, where the
            // real service links to actual documents.
            app.MapGet("/docs/{**name}", (string name) =>
                Results.Content($"<html><body><h1>{WebUtility.HtmlEncode(name)}</h1><p>Local stand-in document.</p></body></html>", "text/html"));
        }

        // ---------------------------------------------------------------- feed, FAQ, push, tags, air quality, geo, storage, event rules

        static void MapMisc(WebApplication app)
        {
            app.MapGet("/api/feed/{country}/{language}", (HttpContext c) => WithUser(c, u =>
            {
                var mine = u.Domain?.Pncs ?? new System.Collections.Generic.List<string>();
                var items = State.Feed.Where(f => mine.Contains(Str(f["Data"], "PncId"))).Select(f => f.DeepClone()).ToArray();
                return J(new JsonObject { ["FeedItemResponseDetailDTOs"] = new JsonArray(items) });
            }));

            app.MapGet("/api/v1/FAQ/{tenant}/{country}/{language}", (HttpContext c) => WithUser(c, u => J(State.Faq.DeepClone())));
            app.MapPost("/api/v1/FAQ/like/{questionId:int}/Like", (HttpContext c, int questionId) => WithUser(c, u => { State.LikedQuestions.Add(questionId); return Empty(); }));
            app.MapPost("/api/v1/FAQ/message/{questionId:int}", async (HttpContext c, int questionId) =>
            {
                var body = await Body(c.Request);
                return WithUser(c, u => { State.FaqComments.Add($"{questionId}: {Str(body, "Message")}"); return Empty(); });
            });

            app.MapPut("/api/v1/apps/{platform}/{handle}/{locale}", (HttpContext c, string platform, string handle, string locale) =>
                WithUser(c, u => { State.PushRegistrations[handle] = u.Email; return Empty(); }));
            app.MapDelete("/api/v1/apps/{handle}", (HttpContext c, string handle) => WithUser(c, u => { State.PushRegistrations.Remove(handle); return Empty(); }));

            app.MapGet("/api/v1/tags/user/{locale}", (HttpContext c) => WithUser(c, u => J(new JsonArray(u.Tags.Select(t => t.DeepClone()).ToArray()))));
            app.MapMethods("/api/v1/tags/user", new[] { "PATCH" }, async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                return WithUser(c, u => { SetTags(u.Tags, body); return Empty(); });
            });
            app.MapGet("/api/v1/tags/appliances/{pnc}/{locale}", (HttpContext c, string pnc) => ApplianceRoutes.WithAppliance(c, pnc, (u, a) =>
                J(new JsonArray(a.Tags.Select(t => t.DeepClone()).ToArray()))));
            app.MapMethods("/api/v1/tags/appliances/{pnc}", new[] { "PATCH" }, async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request);
                return ApplianceRoutes.WithAppliance(c, pnc, (u, a) => { SetTags(a.Tags, body); return Empty(); });
            });

            app.MapGet("/api/oaq/nearest/{lat}/{lon}", (HttpContext c) => WithUser(c, u => J(Oaq(c))));
            app.MapGet("/api/oaq/appliances/{pnc}", (HttpContext c, string pnc) => ApplianceRoutes.WithAppliance(c, pnc, (u, a) => J(Oaq(c))));

            app.MapGet("/api/geo/appliances/{pnc}", (HttpContext c, string pnc) => ApplianceRoutes.WithAppliance(c, pnc, (u, a) =>
                a.Geo == null ? Err(404, 2000, "No location") : J(a.Geo.DeepClone())));
            app.MapPost("/api/geo/appliances/{pnc}", async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request) as JsonObject;
                return ApplianceRoutes.WithAppliance(c, pnc, (u, a) => { a.Geo = body; return Empty(); });
            });
            app.MapDelete("/api/geo/appliances/{pnc}", (HttpContext c, string pnc) => ApplianceRoutes.WithAppliance(c, pnc, (u, a) =>
            {
                var old = a.Geo;
                a.Geo = null;
                return old == null ? Empty() : J(old);
            }));

            app.MapGet("/api/AppStorages/{domainId:int}", (HttpContext c, int domainId) => WithStorage(c, domainId, (d, pnc) =>
            {
                if (pnc != null)
                    return J(d.Storage.TryGetValue(pnc, out var one) ? one.DeepClone() : Storage(d.Id, pnc, null));
                var all = new JsonArray();
                if (d.SharedStorage != null) all.Add(d.SharedStorage.DeepClone());
                foreach (var s in d.Storage.Values) all.Add(s.DeepClone());
                return J(all);
            }));
            app.MapPost("/api/AppStorages/{domainId:int}", async (HttpContext c, int domainId) =>
            {
                var body = await Body(c.Request);
                return WithStorage(c, domainId, (d, pnc) =>
                {
                    var record = Storage(d.Id, pnc, body?["Data"]?.DeepClone() as JsonObject);
                    if (pnc != null) d.Storage[pnc] = record; else d.SharedStorage = record;
                    return Empty();
                });
            });
            app.MapDelete("/api/AppStorages/{domainId:int}", (HttpContext c, int domainId) => WithStorage(c, domainId, (d, pnc) =>
            {
                if (pnc != null) d.Storage.Remove(pnc); else d.SharedStorage = null;
                return Empty();
            }));

            // Legacy event rules (the app injects the service but never calls it).
            app.MapGet("/api/eventrules", (HttpContext c) => WithDomain(c, d => J(new JsonArray(d.EventRules.Select(r => r.DeepClone()).ToArray()))));
            app.MapGet("/api/eventrules/{id:int}", (HttpContext c, int id) => WithDomain(c, d =>
            {
                var rule = d.EventRules.FirstOrDefault(r => (int)r["Id"] == id);
                return rule == null ? Err(404, 10000, "No such rule") : J(rule.DeepClone());
            }));
            app.MapPost("/api/eventrules", async (HttpContext c) =>
            {
                var body = await Body(c.Request) as JsonArray;
                return WithDomain(c, d =>
                {
                    var added = new JsonArray();
                    foreach (var rule in (body ?? new JsonArray()).OfType<JsonObject>())
                    {
                        var copy = (JsonObject)rule.DeepClone();
                        copy["Id"] = d.EventRules.Select(r => (int)r["Id"]).DefaultIfEmpty(0).Max() + 1;
                        d.EventRules.Add(copy);
                        added.Add(copy.DeepClone());
                    }
                    return J(added);
                });
            });
            app.MapPut("/api/eventrules/{id:int}", async (HttpContext c, int id) =>
            {
                var body = await Body(c.Request) as JsonObject;
                return WithDomain(c, d =>
                {
                    var i = d.EventRules.FindIndex(r => (int)r["Id"] == id);
                    if (i < 0 || body == null) return Err(404, 10000, "No such rule");
                    body["Id"] = id;
                    d.EventRules[i] = body;
                    return J(body.DeepClone());
                });
            });
            app.MapDelete("/api/eventrules/{id:int}", (HttpContext c, int id) => WithDomain(c, d => { d.EventRules.RemoveAll(r => (int)r["Id"] == id); return Empty(); }));
        }

        static void SetTags(System.Collections.Generic.List<JsonObject> tags, JsonNode body)
        {
            foreach (var item in body?.AsArray() ?? new JsonArray())
            {
                var tag = tags.FirstOrDefault(t => Str(t, "tag") == Str(item, "tag"));
                if (tag != null && item?["enabled"] != null) tag["enabled"] = item["enabled"].GetValue<bool>();
            }
        }

        static JsonObject Oaq(HttpContext c)
        {
            var period = c.Request.Query["period"].ToString();
            if (string.IsNullOrEmpty(period)) period = "now";
            var (count, step) = period switch
            {
                "day" => (24, TimeSpan.FromHours(1)), "week" => (7, TimeSpan.FromDays(1)), "month" => (30, TimeSpan.FromDays(1)),
                "year" => (12, TimeSpan.FromDays(30)), _ => (1, TimeSpan.FromHours(1))
            };
            // The readings are synthesised, not measured as the real air-quality service's are.
            // There are count points spaced by step back from ten minutes ago, oldest first, each
            // 8 + 4·sin(i/3) rounded to one decimal. For example, "day" gives 24 hourly points,
            // and the newest point (i = 0) is always 8.0.
            var newest = DateTime.UtcNow.AddMinutes(-10);
            var values = new JsonArray();
            for (int i = count - 1; i >= 0; i--)
                values.Add(new JsonObject { ["Timestamp"] = State.Iso(newest - step * i), ["Value"] = Math.Round(8 + 4 * Math.Sin(i / 3.0), 1) });
            // The station metadata is fixed, and Oaq reads only the period query. So the lat and
            // lon of the nearest route and the appliance's pnc never change which station or
            // distance is reported, unlike a real nearest-station lookup.
            return new JsonObject
            {
                ["OAQ"] = new JsonArray(new JsonObject
                {
                    ["Type"] = "PM2.5", ["Period"] = period,
                    ["Metadata"] = new JsonObject { ["Station"] = new JsonObject { ["Id"] = "station-1", ["Name"] = "City centre", ["Gps"] = "59.33,18.07", ["Distance"] = 1.2 } },
                    ["Values"] = values
                })
            };
        }

        static JsonObject Storage(int domainId, string pnc, JsonObject data)
        {
            var record = new JsonObject { ["DomainId"] = domainId };
            if (pnc != null) record["PncId"] = pnc;
            record["Data"] = data ?? new JsonObject
            {
                ["KeyValueStringPairs"] = new JsonObject(), ["KeyValueBoolPairs"] = new JsonObject(), ["KeyValueIntPairs"] = new JsonObject(), ["RvcMapCherry"] = new JsonObject()
            };
            return record;
        }

        static IResult WithDomain(HttpContext c, Func<Domain, IResult> f) => WithUser(c, u => u.Domain == null ? Err(404, 2001, "No domain") : f(u.Domain));

        static IResult WithStorage(HttpContext c, int domainId, Func<Domain, string, IResult> f) => WithDomain(c, d =>
        {
            if (d.Id != domainId) return Err(404, 2001, "No such domain");
            var pnc = c.Request.Query["pncId"].ToString();
            return f(d, string.IsNullOrEmpty(pnc) ? null : pnc);
        });
    }
}
