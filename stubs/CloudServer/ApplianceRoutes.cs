// Stand-in for the vendor cloud: domain, appliance twin, command, telemetry, task and robot map routes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static WellbeingCloudServer.Program;

namespace WellbeingCloudServer
{
    public static class ApplianceRoutes
    {
        /// <summary>Runs f for an appliance in the caller's domain; 401 without a user token, 404 otherwise.</summary>
        public static IResult WithAppliance(HttpContext c, string pnc, Func<User, Appliance, IResult> f) => WithUser(c, u =>
        {
            if (u.Domain == null || !u.Domain.Pncs.Contains(pnc) || !State.Appliances.TryGetValue(pnc, out var a))
                return Err(404, 2001, "Appliance not connected to account");
            return f(u, a);
        });

        static IResult WithRobot(HttpContext c, string pnc, Func<Appliance, IResult> f) =>
            WithAppliance(c, pnc, (u, a) => a.IsRobot ? f(a) : Err(404, 2000, "Not a robot"));

        public static JsonObject ApplianceData(Appliance a)
        {
            var data = new JsonObject { ["ApplianceName"] = a.Name, ["ModelName"] = a.Model, ["PncId"] = a.Pnc };
            // One not online since its set-up has none: the app then counts its wait for it from its own set-up time.
            if (!a.NotYetOnline) data["Created"] = State.Iso(a.Created);
            return data;
        }

        static JsonObject TwinResponse(Appliance a) => new JsonObject
        {
            ["ApplianceData"] = ApplianceData(a),
            ["Twin"] = new JsonObject
            {
                ["Created"] = State.Iso(a.Created), ["ConnectionState"] = a.Online ? "Connected" : "Disconnected", ["LastActivityTime"] = State.Iso(a.LastActivity),
                ["properties"] = new JsonObject { ["reported"] = a.ReportedNow(), ["desired"] = a.Desired.DeepClone() }
            }
        };

        public static void Map(WebApplication app)
        {
            MapDomains(app);
            MapTwinAndCommands(app);
            MapTasks(app);
            MapRobots(app);
        }

        // ---------------------------------------------------------------- domain and registration

        static void MapDomains(WebApplication app)
        {
            app.MapGet("/api/Domains", (HttpContext c) => WithUser(c, u =>
            {
                var d = u.Domain;
                if (d == null) return Err(404, 2001, "No domain");
                return J(new JsonObject
                {
                    ["Id"] = d.Id, ["Created"] = State.Iso(d.Created), ["Changed"] = State.Iso(d.Changed),
                    ["Appliances"] = new JsonArray(d.Pncs.Where(State.Appliances.ContainsKey).Select(p => (JsonNode)State.ListItem(State.Appliances[p])).ToArray()),
                    ["Users"] = new JsonArray(new JsonObject { ["Email"] = u.Email })
                });
            }));
            app.MapPost("/api/Domains", (HttpContext c) => WithUser(c, u => { u.Domain ??= State.NewDomain(); return Empty(); }));
            app.MapDelete("/api/Domains", (HttpContext c) => WithUser(c, u =>
            {
                foreach (var pnc in u.Domain?.Pncs ?? new List<string>()) Push.Close(pnc);
                u.Domain = null;
                return Empty();
            }));

            app.MapGet("/api/Domains/Appliances", (HttpContext c) => WithUser(c, u =>
                J(new JsonArray((u.Domain?.Pncs ?? new List<string>()).Where(State.Appliances.ContainsKey).Select(p => (JsonNode)State.ListItem(State.Appliances[p])).ToArray()))));
            app.MapGet("/api/Domains/Appliances/{pnc}", (HttpContext c, string pnc) => WithAppliance(c, pnc, (u, a) => J(State.ListItem(a))));
            app.MapMethods("/api/Domains/Appliances/{pnc}", new[] { "PATCH" }, async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request);
                return WithAppliance(c, pnc, (u, a) =>
                {
                    a.Name = Str(body, "ApplianceName") ?? a.Name;
                    a.TimeZone = Str(body, "TimeZoneStandardName") ?? a.TimeZone;
                    u.Domain.Changed = DateTime.UtcNow;
                    return Empty();
                });
            });
            app.MapDelete("/api/Domains/Appliances/{pnc}", (HttpContext c, string pnc) => WithAppliance(c, pnc, (u, a) =>
            {
                u.Domain.Pncs.Remove(pnc);
                u.Domain.Storage.Remove(pnc);
                u.Domain.Changed = DateTime.UtcNow;
                Push.Close(pnc);
                return Empty();
            }));

            app.MapGet("/api/Domains/Appliances/{pnc}/Certificate", (HttpContext c, string pnc) => WithUser(c, u =>
            {
                if (State.ModelOf(pnc) == null) return Err(404, 2000, "Appliance not found");
                State.SetupPnc = pnc;
                Device.Follow();
                return J(new JsonObject { ["PncId"] = pnc, ["SHA1Thumbprint"] = Device.Sha1, ["SHA256Thumbprint"] = Device.Sha256, ["SSID"] = Device.Ssid(pnc) });
            }));
            app.MapGet("/api/Hashes/Appliances/{pnc}", (HttpContext c, string pnc) => WithUser(c, u =>
            {
                if (State.ModelOf(pnc) == null) return Err(404, 2000, "Appliance not found");
                var hash = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                State.Hashes[pnc] = hash;
                return J(new JsonObject { ["Hash"] = hash });
            }));

            app.MapPost("/api/Domains/Appliance", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                return WithUser(c, u =>
                {
                    var pnc = Str(body, "pncId");
                    var model = State.ModelOf(pnc ?? "");
                    if (model == null) return Err(400, 2000, "Invalid appliance id");
                    u.Domain ??= State.NewDomain();
                    foreach (var other in State.Users.Values.Where(o => o != u && o.Domain != null)) other.Domain.Pncs.Remove(pnc);
                    var session = Device.SessionOf(pnc);
                    var name = Str(body, "ApplianceName") ?? model;
                    if (!State.Appliances.TryGetValue(pnc, out var a)) a = State.NewAppliance(pnc, model, name, DateTime.UtcNow);
                    a.Name = name;
                    a.Created = DateTime.UtcNow;
                    a.NotYetOnline = !a.Online;
                    a.TimeZone = Str(body, "TimeZoneStandardName") ?? a.TimeZone;
                    if (a.IsRobot) a.Reported["RobotName"] = session?.RobotName ?? name;
                    if (!u.Domain.Pncs.Contains(pnc)) u.Domain.Pncs.Add(pnc);
                    u.Domain.Changed = DateTime.UtcNow;
                    return Empty();
                });
            });
        }

        // ---------------------------------------------------------------- twin, commands, info, telemetry

        static void MapTwinAndCommands(WebApplication app)
        {
            app.MapGet("/api/Appliances/{pnc}", (HttpContext c, string pnc) => WithAppliance(c, pnc, (u, a) => J(TwinResponse(a))));

            app.MapPut("/api/Appliances/{pnc}", async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request);
                return WithAppliance(c, pnc, (u, a) =>
                {
                    if (Str(body, "ApplianceName") is string name) a.Name = name;
                    if (Str(body, "TimeZoneStandardName") is string tz) a.TimeZone = tz;
                    foreach (var key in new[] { "RobotName", "Language", "EcoMode", "Mute", "Schedule" })
                        if (body?[key] != null) a.Reported[key] = body[key].DeepClone();
                    if (body?["PowerMode"] is JsonValue pm && pm.GetValueKind() == JsonValueKind.Number) a.Reported["PowerMode"] = pm.GetValue<int>();
                    a.LastActivity = DateTime.UtcNow;
                    Push.Send(a.Pnc, Push.TwinMessage(a));
                    return J(TwinResponse(a));
                });
            });

            app.MapPut("/api/Appliances/{pnc}/Commands", async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request);
                return WithAppliance(c, pnc, (u, a) =>
                {
                    if (c.Request.Query["handler"] == "ping")
                        return a.Online ? Empty() : Err(404, 2000, "Appliance is not connected");
                    if (!a.Online) return Err(404, 2000, "Appliance is not connected");
                    if (a.IsRobot) Simulation.RobotCommand(a, body); else PurifierCommand(a, body);
                    a.LastActivity = DateTime.UtcNow;
                    Push.Send(a.Pnc, Push.TwinMessage(a));
                    return Empty();
                });
            });

            app.MapGet("/api/AppliancesInfo/{pnc}", (HttpContext c, string pnc) => WithUser(c, u =>
            {
                var info = State.Info(pnc);
                return info == null ? Err(404, 2000, "Appliance not found") : J(info);
            }));

            app.MapPost("/api/Query", async (HttpContext c) =>
            {
                var body = await Body(c.Request);
                var pnc = Str(body, "ApplianceId");
                return WithAppliance(c, pnc ?? "", (u, a) => J(Query(a, body)));
            });
        }

        static readonly string[] PurifierFlags = { "Ionizer", "SafetyLock", "Scheduler", "UILight", "DspIcoPM2_5", "DspIcoPM1", "DspIcoPM10", "DspIcoTVOC" };

        static void PurifierCommand(Appliance a, JsonNode body)
        {
            var r = a.Reported;
            var mode = body?["WorkMode"];
            if (mode != null)
            {
                var name = mode.GetValueKind() == JsonValueKind.Number
                    ? (mode.GetValue<int>() switch { 0 => "PowerOff", 2 => "Auto", 3 => "Manual", _ => null })
                    : mode.GetValue<string>();
                if (name == "PowerOff" || name == "Auto" || name == "Manual") { r["Workmode"] = name; a.Desired["Workmode"] = name; }
            }
            if (body?["Fanspeed"] is JsonValue fan && fan.GetValueKind() == JsonValueKind.Number)
            {
                int max = a.Model == "PUREA9" ? 9 : 5;
                r["Fanspeed"] = Math.Clamp(fan.GetValue<int>(), 1, max);
                a.Desired["FanSpeed"] = r["Fanspeed"].GetValue<int>();
                if (Str(r, "Workmode") == "Auto") { r["Workmode"] = "Manual"; a.Desired["Workmode"] = "Manual"; }
            }
            foreach (var flag in PurifierFlags)
                if (body?[flag] is JsonValue v && (v.GetValueKind() == JsonValueKind.True || v.GetValueKind() == JsonValueKind.False))
                    r[flag] = v.GetValue<bool>();
        }

        static JsonObject Query(Appliance a, JsonNode body)
        {
            var level = Str(body, "AggregateLevel") ?? "Hour";
            var properties = body?["Properties"]?.AsArray().Select(p => p?.GetValue<string>()).Where(p => p != null).ToList() ?? new List<string>();
            var end = DateTimeOffset.TryParse(Str(body, "EndDateTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var e) ? e.UtcDateTime : DateTime.UtcNow;
            var start = DateTimeOffset.TryParse(Str(body, "StartDateTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var s) ? s.UtcDateTime : end.AddDays(-1);
            var points = new JsonArray();
            var types = new JsonArray();
            if (level == "LastChanged" || level == "Last" || level == "SingelPoint")
            {
                var props = new JsonArray();
                foreach (var p in properties)
                {
                    var value = a.Reported.FirstOrDefault(kv => string.Equals(kv.Key, p, StringComparison.OrdinalIgnoreCase)).Value;
                    props.Add(new JsonObject { ["Property"] = p, ["Value"] = value?.DeepClone() });
                    types.Add(new JsonObject { ["Property"] = p, ["Type"] = value?.GetValueKind() == JsonValueKind.String ? "string" : "double" });
                }
                points.Add(new JsonObject { ["StartDateTime"] = State.Iso(a.Created), ["Properties"] = props });
            }
            else
            {
                Func<DateTime, DateTime> step = level switch
                {
                    "Minute" => t => t.AddMinutes(1), "Minute15" => t => t.AddMinutes(15), "Minute30" => t => t.AddMinutes(30),
                    "Day" => t => t.AddDays(1), "Month" => t => t.AddMonths(1), "Year" => t => t.AddYears(1), _ => t => t.AddHours(1)
                };
                foreach (var p in properties) types.Add(new JsonObject { ["Property"] = p, ["Type"] = "double" });
                int i = 0;
                for (var t = start; t <= end && i < 400; t = step(t), i++)
                {
                    var props = new JsonArray();
                    foreach (var p in properties)
                    {
                        var current = a.Reported.FirstOrDefault(kv => string.Equals(kv.Key, p, StringComparison.OrdinalIgnoreCase)).Value;
                        // Every bucket's value is made up here: the current numeric reading, or 10
                        // when there is none, swings by up to 30% along a sine over the bucket
                        // index, floored at 0 and rounded to one decimal. For example, a reading
                        // of 20 gives 20 at i = 0 and about 22.9 at i = 2. A real telemetry
                        // service returns measurements it has recorded over time instead.
                        double baseValue = current is JsonValue cv && cv.GetValueKind() == JsonValueKind.Number ? double.Parse(cv.ToJsonString(), CultureInfo.InvariantCulture) : 10;
                        props.Add(new JsonObject { ["Property"] = p, ["Value"] = Math.Round(Math.Max(0, baseValue * (1 + 0.3 * Math.Sin(i / 2.0))), 1), ["EndDateTime"] = State.Iso(step(t)) });
                    }
                    points.Add(new JsonObject { ["StartDateTime"] = State.Iso(t), ["Properties"] = props });
                }
            }
            return new JsonObject
            {
                ["ApplianceId"] = a.Pnc, ["AggregateLevel"] = level,
                ["Range"] = new JsonObject { ["Start"] = State.Iso(start), ["End"] = State.Iso(end) },
                ["MetaData"] = new JsonObject { ["PropertyTypes"] = types },
                ["Datapoints"] = points
            };
        }

        // ---------------------------------------------------------------- tasks

        static void MapTasks(WebApplication app)
        {
            app.MapGet("/api/Appliances/{pnc}/tasks", (HttpContext c, string pnc) => WithAppliance(c, pnc, (u, a) =>
                J(new JsonArray(a.Tasks.Select(t => t.DeepClone()).ToArray()))));
            app.MapGet("/api/Appliances/{pnc}/tasks/{taskId}", (HttpContext c, string pnc, string taskId) => WithAppliance(c, pnc, (u, a) =>
            {
                var task = a.Tasks.FirstOrDefault(t => Str(t, "Id") == taskId);
                return task == null ? Err(404, 10000, "No such task") : J(task.DeepClone());
            }));
            app.MapPost("/api/Appliances/{pnc}/tasks", async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request) as JsonObject;
                return WithAppliance(c, pnc, (u, a) =>
                {
                    if (body == null) return Err(400, 10000, "Invalid request");
                    body["Id"] = "task-" + Guid.NewGuid().ToString("N").Substring(0, 12);
                    a.Tasks.Add(body);
                    return Empty();
                });
            });
            app.MapPut("/api/Appliances/{pnc}/tasks/{taskId}", async (HttpContext c, string pnc, string taskId) =>
            {
                var body = await Body(c.Request) as JsonObject;
                return WithAppliance(c, pnc, (u, a) =>
                {
                    var i = a.Tasks.FindIndex(t => Str(t, "Id") == taskId);
                    if (i < 0 || body == null) return Err(404, 10000, "No such task");
                    body["Id"] = taskId;
                    a.Tasks[i] = body;
                    return Empty();
                });
            });
            app.MapPut("/api/Appliances/{pnc}/tasks", async (HttpContext c, string pnc) =>
            {
                var body = await Body(c.Request) as JsonArray;
                return WithAppliance(c, pnc, (u, a) =>
                {
                    var result = new JsonArray();
                    foreach (var item in body ?? new JsonArray())
                    {
                        var task = a.Tasks.FirstOrDefault(t => Str(t, "Id") == Str(item, "Id"));
                        if (task == null) continue;
                        if (item?["Enabled"] is JsonValue en) task["Enabled"] = en.GetValue<bool>();
                        result.Add(new JsonObject { ["Id"] = task["Id"].DeepClone(), ["Name"] = task["Name"]?.DeepClone(), ["Enabled"] = task["Enabled"]?.DeepClone() });
                    }
                    return J(result);
                });
            });
            app.MapDelete("/api/Appliances/{pnc}/tasks/{taskId}", (HttpContext c, string pnc, string taskId) => WithAppliance(c, pnc, (u, a) =>
            {
                a.Tasks.RemoveAll(t => Str(t, "Id") == taskId);
                return Empty();
            }));
        }

        // ---------------------------------------------------------------- robot maps and history

        static void MapRobots(WebApplication app)
        {
            app.MapGet("/api/robots/{pnc}/CleanedAreas", (HttpContext c, string pnc) => WithRobot(c, pnc, a =>
            {
                int limit = int.TryParse(c.Request.Query["limit"], out var l) && l > 0 ? l : 50;
                IEnumerable<JsonObject> list = a.CleanedAreas;
                var next = c.Request.Query["next"].ToString();
                var previous = c.Request.Query["previous"].ToString();
                if (next != "") list = list.SkipWhile(x => Str(x, "Id") != next).Skip(1);
                else if (previous != "") list = list.TakeWhile(x => Str(x, "Id") != previous).Reverse().Take(limit).Reverse();
                return J(new JsonArray(list.Take(limit).Select(x => x.DeepClone()).ToArray()));
            }));

            app.MapGet("/api/robots/{pnc}/interactivemaps/{mapId}/{sn:int}/maps/rawgzip", (HttpContext c, string pnc, string mapId, int sn) => WithRobot(c, pnc, a =>
                a.PersistentMaps.TryGetValue(mapId, out var map) ? Results.Bytes(State.Gzip(map.ToJsonString()), "application/octet-stream") : Err(404, 10000, "No such map")));
            app.MapGet("/api/robots/{pnc}/cleaningsessions/{sessionId:long}/maps/rawgzip", (HttpContext c, string pnc, long sessionId) => WithRobot(c, pnc, a =>
            {
                if (a.SessionMaps.TryGetValue(sessionId, out var map)) return Results.Bytes(State.Gzip(map.ToJsonString()), "application/octet-stream");
                if (Str(a.LiveSession, "SessionId") == sessionId.ToString())
                    return Results.Bytes(State.Gzip(Simulation.LiveMap(a).ToJsonString()), "application/octet-stream");
                return Err(404, 10000, "No such session");
            }));

            app.MapGet("/api/robots/{pnc}/interactivemaps", (HttpContext c, string pnc) => WithRobot(c, pnc, a =>
                J(new JsonArray(a.Maps.Select(m => m.DeepClone()).ToArray()))));
            app.MapGet("/api/robots/{pnc}/interactivemaps/{mapId}", (HttpContext c, string pnc, string mapId) => WithRobot(c, pnc, a =>
            {
                var map = a.Maps.FirstOrDefault(m => Str(m, "Id") == mapId);
                return map == null ? Err(404, 10000, "No such map") : J(map.DeepClone());
            }));
            app.MapPut("/api/robots/{pnc}/interactivemaps/{mapId}", async (HttpContext c, string pnc, string mapId) =>
            {
                var body = await Body(c.Request) as JsonObject;
                return WithRobot(c, pnc, a =>
                {
                    var i = a.Maps.FindIndex(m => Str(m, "Id") == mapId);
                    if (i < 0 || body == null) return Err(404, 10000, "No such map");
                    body["Id"] = mapId;
                    body["InteractiveTimeStamp"] = State.Iso(DateTime.UtcNow);
                    a.Maps[i] = body;
                    return Empty();
                });
            });
            app.MapDelete("/api/robots/{pnc}/interactivemaps/{mapId}", (HttpContext c, string pnc, string mapId) => WithRobot(c, pnc, a =>
            {
                a.Maps.RemoveAll(m => Str(m, "Id") == mapId);
                a.PersistentMaps.Remove(mapId);
                return Empty();
            }));

            app.MapGet("/api/robots/{pnc}/LifeTime", (HttpContext c, string pnc) => WithRobot(c, pnc, a => J(new JsonObject
            {
                ["CleanedArea"] = a.CleanedAreas.Sum(x => x["CleanedArea"].GetValue<double>()),
                ["SessionCount"] = a.CleanedAreas.Count,
                ["CleaningDuration"] = a.CleanedAreas.Sum(x => x["CleaningSession"]["CleaningDuration"].GetValue<long>())
            })));

            // start/end arrive in the phone's short date format; the buckets cover the last 30 days or 12 months.
            app.MapGet("/api/robots/{pnc}/Query", (HttpContext c, string pnc) => WithRobot(c, pnc, a =>
            {
                bool months = c.Request.Query["aggregateLevel"] == "Month";
                bool count = c.Request.Query["property"] == "SessionCount";
                var today = DateTime.UtcNow.Date;
                var result = new JsonArray();
                for (int i = months ? 11 : 29; i >= 0; i--)
                {
                    var from = months ? new DateTime(today.Year, today.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(-i) : today.AddDays(-i);
                    var to = months ? from.AddMonths(1) : from.AddDays(1);
                    var inBucket = a.CleanedAreas.Where(x => { var t = x["TimeStamp"].GetValue<string>(); var d = DateTime.Parse(t, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); return d >= from && d < to; }).ToList();
                    double value = count ? inBucket.Count : inBucket.Sum(x => x["CleanedArea"].GetValue<double>());
                    result.Add(new JsonObject { ["Value"] = value, ["Timestamp"] = State.Iso(from) });
                }
                return J(result);
            }));

            app.MapGet("/api/robots/{pnc}/history", (HttpContext c, string pnc) => WithRobot(c, pnc, a =>
                J(new JsonArray(a.CleanedAreas.Select(x => x.DeepClone()).ToArray()))));
        }
    }
}
