// Stand-in for the vendor cloud: the per-appliance websocket push ("push/?pncId=") and the appliance simulation behind it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace WellbeingCloudServer
{
    public static class Push
    {
        class Client
        {
            public WebSocket Socket;
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        static readonly Dictionary<string, List<Client>> Clients = new Dictionary<string, List<Client>>();

        public static async Task Handle(HttpContext c)
        {
            if (!c.WebSockets.IsWebSocketRequest) { c.Response.StatusCode = 400; return; }
            var pnc = c.Request.Query["pncId"].ToString();
            string first;
            lock (State.Gate)
            {
                var user = Program.UserOf(c);
                if (user == null) { c.Response.StatusCode = 401; return; }
                if (user.Domain == null || !user.Domain.Pncs.Contains(pnc) || !State.Appliances.TryGetValue(pnc, out var a)) { c.Response.StatusCode = 404; return; }
                first = TwinMessage(a).ToJsonString();
            }
            using var socket = await c.WebSockets.AcceptWebSocketAsync();
            var client = new Client { Socket = socket };
            lock (Clients)
            {
                if (!Clients.TryGetValue(pnc, out var list)) Clients[pnc] = list = new List<Client>();
                list.Add(client);
            }
            try
            {
                await SendAsync(client, Encoding.UTF8.GetBytes(first), WebSocketMessageType.Text);
                var buffer = new byte[1024];
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(buffer, c.RequestAborted);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await client.SendLock.WaitAsync();
                        try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None); }
                        finally { client.SendLock.Release(); }
                    }
                }
            }
            catch (Exception e) when (e is WebSocketException || e is OperationCanceledException) { }
            finally
            {
                lock (Clients) Clients[pnc].Remove(client);
            }
        }

        static async Task SendAsync(Client client, byte[] data, WebSocketMessageType type)
        {
            await client.SendLock.WaitAsync();
            try
            {
                if (client.Socket.State == WebSocketState.Open)
                    await client.Socket.SendAsync(data, type, true, CancellationToken.None);
            }
            catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException) { }
            finally { client.SendLock.Release(); }
        }

        static List<Client> Of(string pnc)
        {
            lock (Clients) return Clients.TryGetValue(pnc, out var list) ? list.ToList() : new List<Client>();
        }

        public static bool HasClients(string pnc) => Of(pnc).Count > 0;

        /// <summary>Sends a text (JSON) message to every socket open for the appliance, without waiting (an offline one sends nothing). Call under State.Gate.</summary>
        public static void Send(string pnc, JsonObject message)
        {
            if (State.Offline.Contains(pnc)) return;
            var data = Encoding.UTF8.GetBytes(message.ToJsonString());
            foreach (var client in Of(pnc)) _ = SendAsync(client, data, WebSocketMessageType.Text);
        }

        /// <summary>Sends a binary frame: 01 00 00 00 followed by gzip(JSON), as the app unpacks live maps.</summary>
        public static void SendBinary(string pnc, JsonObject message)
        {
            if (State.Offline.Contains(pnc)) return;
            var zipped = State.Gzip(message.ToJsonString());
            var data = new byte[zipped.Length + 4];
            data[0] = 1;
            Buffer.BlockCopy(zipped, 0, data, 4, zipped.Length);
            foreach (var client in Of(pnc)) _ = SendAsync(client, data, WebSocketMessageType.Binary);
        }

        public static void Close(string pnc)
        {
            foreach (var client in Of(pnc))
                _ = Task.Run(async () =>
                {
                    await client.SendLock.WaitAsync();
                    try { await client.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "appliance removed", CancellationToken.None); }
                    catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is InvalidOperationException) { }
                    finally { client.SendLock.Release(); }
                });
        }

        /// <summary>The full twin as a socket message (purifier or robot shape). Call under State.Gate.</summary>
        public static JsonObject TwinMessage(Appliance a)
        {
            var properties = new JsonObject { ["Reported"] = a.ReportedNow() };
            if (!a.IsRobot) properties["Desired"] = a.Desired.DeepClone();
            var message = new JsonObject
            {
                ["PncId"] = a.Pnc, ["EventType"] = "TwinChanged",
                ["Twin"] = new JsonObject { ["DeviceId"] = a.Pnc, ["Status"] = "enabled", ["ConnectionState"] = a.Online ? "Connected" : "Disconnected", ["Properties"] = properties },
                ["ApplianceData"] = ApplianceRoutes.ApplianceData(a)
            };
            if (a.IsRobot && a.LiveSession != null) message["CleaningSession"] = a.LiveSession.DeepClone();
            return message;
        }
    }

    /// <summary>Appliance behaviour over time: a cleaning robot covers its map, returns and charges; purifiers report telemetry.</summary>
    public static class Simulation
    {
        const int CrumbsPerSecond = 20;

        public static void Start(CancellationToken stop)
        {
            _ = Task.Run(async () =>
            {
                long tick = 0;
                while (!stop.IsCancellationRequested)
                {
                    try { await Task.Delay(1000, stop); } catch (OperationCanceledException) { break; }
                    tick++;
                    lock (State.Gate)
                    {
                        foreach (var a in State.Appliances.Values)
                        {
                            if (a.IsRobot) RobotTick(a, tick);
                            else if (tick % 10 == 0 && Push.HasClients(a.Pnc)) Push.Send(a.Pnc, Telemetry(a, tick));
                        }
                    }
                }
            });
        }

        static JsonObject Telemetry(Appliance a, long tick)
        {
            var r = a.Reported;
            int Vary(string key, int spread) => Math.Max(0, (r[key]?.GetValue<int>() ?? 0) + (int)Math.Round(spread * Math.Sin(tick / 30.0)));
            return new JsonObject
            {
                ["PncId"] = a.Pnc, ["EventType"] = "Telemetry",
                ["Telemetry"] = new JsonObject
                {
                    ["DeviceId"] = a.Pnc, ["RSSI"] = -50, ["PM1"] = Vary("PM1", 1), ["PM2_5"] = Vary("PM2_5", 2), ["PM10"] = Vary("PM10", 2),
                    ["EnvLightLvl"] = 10, ["Humidity"] = Vary("Humidity", 2), ["Temp"] = 21.5, ["CO2"] = Vary("CO2", 20), ["ECO2"] = Vary("ECO2", 20), ["TVOC"] = Vary("TVOC", 10)
                }
            };
        }

        static void SetStatus(Appliance a, string status)
        {
            a.Reported["robotStatus"] = status;
            a.LastActivity = DateTime.UtcNow;
        }

        /// <summary>Applies a RobotCommand body (CleaningCommand, CustomPlay, OperationalCommand). Call under State.Gate.</summary>
        public static void RobotCommand(Appliance a, JsonNode body)
        {
            var status = Program.Str(a.Reported, "robotStatus");
            var custom = body?["CustomPlay"] as JsonObject;
            var command = Program.Str(body, "CleaningCommand");
            if (custom != null) { StartSession(a, Program.Str(custom, "PersistentMapId"), custom["Zones"] as JsonArray); return; }
            switch (command)
            {
                case "Play":
                    if (status == "PausedCleaning" && a.LiveSession != null) SetStatus(a, "Cleaning");
                    else StartSession(a, null, null);
                    break;
                case "Pause":
                    if (status == "Cleaning") SetStatus(a, "PausedCleaning");
                    break;
                case "Stop":
                    FinishSession(a, "AbortedByUser");
                    SetStatus(a, "Sleeping");
                    break;
                case "Home":
                    FinishSession(a, "AbortedByUser");
                    SetStatus(a, "Return");
                    a.ReturnSince = DateTime.UtcNow;
                    break;
            }
        }

        static void StartSession(Appliance a, string mapId, JsonArray zones)
        {
            FinishSession(a, "AbortedByUser");
            var map = a.Maps.FirstOrDefault(m => Program.Str(m, "Id") == mapId) ?? a.Maps.FirstOrDefault(m => m["Freeze"]?.GetValue<bool>() == true) ?? a.Maps.FirstOrDefault();
            mapId = map != null ? Program.Str(map, "Id") : null;
            var sessionZones = new JsonArray();
            foreach (var z in zones ?? new JsonArray())
            {
                var zone = map?["Zones"]?.AsArray().FirstOrDefault(mz => Program.Str(mz, "Id") == Program.Str(z, "ZoneId"));
                if (zone == null) continue;
                sessionZones.Add(new JsonObject
                {
                    ["Id"] = zone["Id"].DeepClone(), ["Type"] = zone["ZoneType"]?.GetValue<int>() == 1 ? "AvoidZone" : "CleanZone",
                    ["Vertices"] = zone["Vertices"].DeepClone()
                });
            }
            var id = State.NextSessionId++;
            var now = DateTime.UtcNow;
            a.LiveSession = new JsonObject
            {
                ["Id"] = "cs-" + id, ["SessionId"] = id, ["Action"] = "Update", ["LastUpdate"] = State.Iso(now), ["StartTime"] = State.Iso(now), ["EventTime"] = State.Iso(now),
                ["PitstopDuration"] = 0, ["CleaningDuration"] = 0L, ["AreaCovered"] = 0.0, ["IsTimeReliable"] = true, ["MessageType"] = "Normal", ["PitstopCount"] = 0,
                ["PersistentMapId"] = mapId, ["PersistentMapSn"] = map?["SequenceNumber"]?.GetValue<int>() ?? 0, ["Zones"] = sessionZones, ["ZoneStatus"] = new JsonArray()
            };
            a.LiveCrumbs = new JsonArray();
            SetStatus(a, "Cleaning");
        }

        /// <summary>Ends the running session (if any) and files it as a cleaned area with its session map.</summary>
        static void FinishSession(Appliance a, string completion)
        {
            var live = a.LiveSession;
            if (live == null) return;
            a.LiveSession = null;
            var id = live["SessionId"].GetValue<long>();
            var start = DateTime.Parse(live["StartTime"].GetValue<string>(), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            var area = Math.Round(live["AreaCovered"].GetValue<double>(), 1);
            var mapId = Program.Str(live, "PersistentMapId");
            var sn = live["PersistentMapSn"].GetValue<int>();
            if (mapId == null && a.LiveCrumbs?.Count > 0)
            {
                // A robot without maps learns one from its first cleaning (shown to the user as a new map to accept).
                mapId = Guid.NewGuid().ToString();
                sn = 1;
                a.PersistentMaps[mapId] = State.PersistentMap(mapId, sn, (JsonArray)a.LiveCrumbs.DeepClone());
                a.Maps.Add(new JsonObject
                {
                    ["Id"] = mapId, ["Name"] = "", ["Status"] = 1, ["Rotation"] = 0f, ["SequenceNumber"] = sn, ["Zones"] = new JsonArray(),
                    ["Programs"] = new JsonArray(), ["Timestamp"] = State.Iso(DateTime.UtcNow), ["Keep"] = false, ["Freeze"] = false
                });
            }
            var record = State.CleanedArea(a, id, start, DateTime.UtcNow - start, area, mapId, sn, live["Zones"]?.DeepClone() as JsonArray);
            record["CleaningSession"]["Completion"] = completion;
            a.CleanedAreas.Insert(0, record);
            a.SessionMaps[id] = State.SessionMap(id, mapId, sn, a.LiveCrumbs ?? new JsonArray(), DateTime.UtcNow, true);
            a.LiveCrumbs = null;
        }

        public static JsonObject LiveMap(Appliance a)
        {
            var live = a.LiveSession;
            return State.SessionMap(live["SessionId"].GetValue<long>(), Program.Str(live, "PersistentMapId"), live["PersistentMapSn"].GetValue<int>(),
                (JsonArray)a.LiveCrumbs.DeepClone(), DateTime.UtcNow, false);
        }

        static void RobotTick(Appliance a, long tick)
        {
            var status = Program.Str(a.Reported, "robotStatus");
            if (status == "Return" && DateTime.UtcNow - a.ReturnSince > TimeSpan.FromSeconds(5))
            {
                SetStatus(a, "Charging");
                Push.Send(a.Pnc, Push.TwinMessage(a));
                return;
            }
            if (status != "Cleaning" || a.LiveSession == null) return;

            // Cover the next floor points of the map (or of the chosen zones), row by row.
            var live = a.LiveSession;
            var floor = a.PersistentMaps.TryGetValue(Program.Str(live, "PersistentMapId") ?? "", out var pm) ? pm["Crumbs"].AsArray() : State.Crumbs(4f, 3f);
            var zones = live["Zones"].AsArray().Where(z => Program.Str(z, "Type") == "CleanZone").ToList();
            var targets = floor.Where(c => zones.Count == 0 || zones.Any(z => Inside(z, c))).ToList();
            int from = a.LiveCrumbs.Count;
            foreach (var crumb in targets.Skip(from).Take(CrumbsPerSecond)) a.LiveCrumbs.Add(crumb.DeepClone());
            var now = DateTime.UtcNow;
            live["AreaCovered"] = Math.Round(a.LiveCrumbs.Count * 0.01, 2);
            live["LastUpdate"] = State.Iso(now);
            live["EventTime"] = State.Iso(now);
            live["CleaningDuration"] = (now - DateTime.Parse(live["StartTime"].GetValue<string>(), null, System.Globalization.DateTimeStyles.AdjustToUniversal)).Ticks;

            if (a.LiveCrumbs.Count >= targets.Count)
            {
                FinishSession(a, "CleaningFinishedSuccessfulInCharger");
                SetStatus(a, "Return");
                a.ReturnSince = now;
                Push.Send(a.Pnc, Push.TwinMessage(a));
                return;
            }
            if (tick % 2 == 0 && Push.HasClients(a.Pnc))
            {
                Push.Send(a.Pnc, new JsonObject { ["PncId"] = a.Pnc, ["EventType"] = "CleaningSession", ["CleaningSession"] = live.DeepClone() });
                Push.SendBinary(a.Pnc, LiveMap(a));
            }
        }

        static bool Inside(JsonNode zone, JsonNode crumb)
        {
            var xs = zone["Vertices"].AsArray().Select(v => v["X"].GetValue<float>()).ToList();
            var ys = zone["Vertices"].AsArray().Select(v => v["Y"].GetValue<float>()).ToList();
            float x = crumb["XY"][0].GetValue<float>(), y = crumb["XY"][1].GetValue<float>();
            return x >= xs.Min() && x <= xs.Max() && y >= ys.Min() && y <= ys.Max();
        }
    }
}
