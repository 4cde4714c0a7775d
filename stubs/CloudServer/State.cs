// Stand-in for the vendor cloud: the in-memory state (accounts, tokens, domains, appliances) and its seed data.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace WellbeingCloudServer
{
    public class User
    {
        public string Email;
        public string Password;
        public JsonObject Prefs = new JsonObject();
        public Domain Domain;
        public List<JsonObject> Tags = new List<JsonObject>
        {
            new JsonObject { ["tag"] = "News", ["enabled"] = true, ["text"] = new JsonObject { ["header"] = "News", ["body"] = "News and offers" } },
            new JsonObject { ["tag"] = "Tips", ["enabled"] = true, ["text"] = new JsonObject { ["header"] = "Tips", ["body"] = "Tips for your appliances" } }
        };
    }

    public class Domain
    {
        public int Id;
        public DateTime Created;
        public DateTime Changed;
        public List<string> Pncs = new List<string>();
        public JsonObject SharedStorage;
        public Dictionary<string, JsonObject> Storage = new Dictionary<string, JsonObject>();
        public List<JsonObject> EventRules = new List<JsonObject>();
    }

    public class Token
    {
        public string Kind; // "client" or "user"
        public string Email;
        public DateTime Expires;
    }

    public class Appliance
    {
        public string Pnc;
        public string Model; // PUREA9, WELLA7, WELLA5, PUREi9
        public string Name;
        public string TimeZone = "W. Europe Standard Time";
        public DateTime Created;
        public DateTime LastActivity;
        public bool Online => !State.Offline.Contains(Pnc);
        // Set up while offline and not online since: it has reported no firmware, and its appliance data carry no time of creation.
        public bool NotYetOnline;
        public JsonObject Reported;
        public JsonObject Desired = new JsonObject();
        public List<JsonObject> Tasks = new List<JsonObject>();
        public JsonObject Geo;
        public List<JsonObject> Tags = new List<JsonObject>();
        // robot only
        public List<JsonObject> Maps = new List<JsonObject>();
        public Dictionary<string, JsonObject> PersistentMaps = new Dictionary<string, JsonObject>();
        public List<JsonObject> CleanedAreas = new List<JsonObject>(); // newest first
        public Dictionary<long, JsonObject> SessionMaps = new Dictionary<long, JsonObject>();
        public JsonObject LiveSession;
        public JsonArray LiveCrumbs;
        public DateTime ReturnSince;

        public bool IsRobot => Model == "PUREi9";

        /// <summary>The reported properties as the cloud gives them. Call under State.Gate.</summary>
        public JsonObject ReportedNow()
        {
            var reported = (JsonObject)Reported.DeepClone();
            if (NotYetOnline) { reported.Remove("FrmVer_NIU"); reported.Remove("FirmwareVersion"); }
            return reported;
        }
    }

    public static class State
    {
        public static readonly object Gate = new object();
        public const string ClientId = "wellbeing-local-client";
        public const string ClientSecret = "wellbeing-local-secret";
        public static int TokenSeconds = 3600;
        // Set through PATCH /standin: the service down for maintenance (health checks fail), and the lowest app version still served (older ones must update).
        public static bool Maintenance;
        public static Version MinimumAppVersion;
        // Also through PATCH /standin: the appliances (PNCs) that are offline. Their cloud side reports them disconnected and
        // pushes nothing, and their set-up side does not answer.
        public static readonly HashSet<string> Offline = new HashSet<string>();

        public static readonly Dictionary<string, User> Users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
        public static readonly Dictionary<string, string> RefreshTokens = new Dictionary<string, string>();
        public static readonly Dictionary<string, Appliance> Appliances = new Dictionary<string, Appliance>();
        // Every appliance the "factory" knows: PNC -> model name (seeded ones and set-up candidates).
        public static readonly Dictionary<string, string> Factory = new Dictionary<string, string>();
        public static readonly Dictionary<string, string> Hashes = new Dictionary<string, string>();
        public static readonly List<JsonObject> Feed = new List<JsonObject>();
        public static readonly HashSet<int> LikedQuestions = new HashSet<int>();
        public static readonly List<string> FaqComments = new List<string>();
        public static readonly Dictionary<string, string> PushRegistrations = new Dictionary<string, string>();
        public static JsonObject Faq;
        public static readonly string[] Countries = { "SE", "US", "DE", "GB", "FR", "CN" };
        public static int NextDomainId = 1001;
        public static long NextSessionId = 200;
        // The PNC the app last asked a certificate for: the appliance being set up.
        public static string SetupPnc;

        public const string PncA9 = "950011384934000295087076";
        public const string PncA7 = "950011524034000312345601";
        public const string PncI9 = "900277479938001234567890";
        public const string MapGround = "7f3c1a52-0d6e-4f7b-9a43-1c2d3e4f5a60";
        public const string MapUpstairs = "2b8e6d14-5c3a-4e21-8f09-6a7b8c9d0e1f";

        public static string Iso(DateTime d) => d.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        public static string NewId() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

        public static string IssueToken(string kind, string email)
        {
            var token = NewId();
            Tokens[token] = new Token { Kind = kind, Email = email, Expires = DateTime.UtcNow.AddSeconds(TokenSeconds) };
            return token;
        }

        public static JsonObject TokenReply(string email)
        {
            var refresh = NewId();
            RefreshTokens[refresh] = email;
            return new JsonObject { ["AccessToken"] = IssueToken("user", email), ["ExpiresIn"] = TokenSeconds, ["RefreshToken"] = refresh };
        }

        public static Domain NewDomain() => new Domain { Id = NextDomainId++, Created = DateTime.UtcNow, Changed = DateTime.UtcNow };

        public static string ModelOf(string pnc) => Factory.TryGetValue(pnc, out var m) ? m : null;

        public static JsonObject ListItem(Appliance a) => new JsonObject
        {
            ["PncId"] = a.Pnc, ["ApplianceName"] = a.Name, ["ModelName"] = a.Model, ["TimeZoneStandardName"] = a.TimeZone
        };

        public static JsonObject Info(string pnc)
        {
            var model = ModelOf(pnc);
            if (model == null) return null;
            var (short_, device, colour) = model switch
            {
                "PUREA9" => ("A9", "AIR_PURIFIER", "LIGHTGREY"),
                "WELLA7" => ("A7", "AIR_PURIFIER", "WHITE"),
                "WELLA5" => ("A5", "AIR_PURIFIER", "WHITE"),
                _ => ("I9", "ROBOTIC_VACUUM", "SHALEGREY")
            };
            return new JsonObject { ["Brand"] = "Wellbeing", ["Device"] = device, ["Model"] = short_, ["Variant"] = "1", ["Colour"] = colour, ["Market"] = "USA" };
        }

        /// <summary>Creates the appliance object with the twin a freshly set-up appliance reports.</summary>
        public static Appliance NewAppliance(string pnc, string model, string name, DateTime created)
        {
            var a = new Appliance { Pnc = pnc, Model = model, Name = name, Created = created, LastActivity = DateTime.UtcNow };
            a.Reported = a.IsRobot ? RobotReported(name) : PurifierReported(model);
            a.Desired = a.IsRobot ? new JsonObject() : new JsonObject { ["TimeZoneStandardName"] = a.TimeZone, ["Workmode"] = "Auto", ["FanSpeed"] = 3 };
            a.Geo = new JsonObject { ["Latitude"] = 59.33, ["Longitude"] = 18.07, ["Accuracy"] = 50.0 };
            var tags = a.IsRobot ? new[] { "DustbinFull", "CleaningFinished", "RobotStuck" } : new[] { "FilterLife", "AirQuality" };
            foreach (var t in tags)
                a.Tags.Add(new JsonObject { ["tag"] = t, ["enabled"] = true, ["text"] = new JsonObject { ["header"] = t, ["body"] = "Notify me: " + t } });
            Appliances[pnc] = a;
            Factory[pnc] = model;
            return a;
        }

        static JsonObject PurifierReported(string model)
        {
            var now = Iso(DateTime.UtcNow);
            var r = new JsonObject
            {
                ["PM1"] = 3, ["PM2_5"] = 5, ["PM10"] = 7, ["TVOC"] = 120, ["CO2"] = 450, ["ECO2"] = 500, ["Temp"] = 21.5, ["Humidity"] = 42,
                ["FilterRFID"] = "RFID-0001", ["Workmode"] = "Auto", ["Fanspeed"] = 3, ["UILight"] = true, ["SafetyLock"] = false,
                ["Ionizer"] = false, ["Sleep"] = false, ["Scheduler"] = false, ["EnvLightLvl"] = 10, ["RSSI"] = -50, ["SignalStrength"] = "Good",
                ["DspIcoPM2_5"] = true, ["DspIcoPM1"] = false, ["DspIcoPM10"] = false, ["DspIcoTVOC"] = false,
                ["$metadata"] = new JsonObject { ["FrmVer_NIU"] = new JsonObject { ["$lastUpdated"] = now }, ["$lastUpdated"] = now },
                ["Config"] = new JsonObject { ["ClientSocket"] = true, ["SocketStreamExpires"] = Iso(DateTime.UtcNow.AddDays(1)), ["TelemetryOnChangeMinPeriod"] = 10 }
            };
            if (model == "PUREA9")
            {
                r["FrmVer_NIU"] = "2.0.0"; r["FilterLife"] = 80; r["FilterType"] = 0x41;
                foreach (var e in new[] { "ErrPM2_5", "ErrTVOC", "ErrTempHumidity", "ErrFanMtr", "ErrCommSensorDisplayBrd", "DoorOpen", "ErrRFID" }) r[e] = false;
            }
            else
            {
                r["FrmVer_NIU"] = "1.30.0"; r["VmNo_MCU"] = "ASP_MCU_1.1.0";
                r["FilterLife_1"] = 75; r["FilterType_1"] = 0x31; r["FilterLife_2"] = 60; r["FilterType_2"] = 0xC0;
                foreach (var e in new[] { "ErrNfcTagNotPres_1", "ErrNfcTagPresNotValid_1", "ErrNfcTransceiver_1", "ErrNfcTagNotPres_2", "ErrNfcTagPresNotValid_2",
                                          "ErrNfcTransceiver_2", "ErrImpellerStuck", "ErrGasNotResp", "ErrPmNotResp", "ErrTempRhNotResp", "ErrCommSensorUIBrd" })
                    r[e] = "not active";
            }
            return r;
        }

        static JsonObject RobotReported(string name) => new JsonObject
        {
            ["RobotName"] = name, ["robotStatus"] = "Charging", ["BatteryStatus"] = "High", ["FirmwareVersion"] = "43.23",
            ["AvailableLanguages"] = new JsonArray("en", "de", "fr", "sv"),
            ["Capabilities"] = new JsonObject { ["InteractiveMap"] = new JsonObject(), ["PowerLevels"] = new JsonObject(), ["MultipleScheduledCleaningsPerDay"] = new JsonObject() },
            ["Schedule"] = new JsonObject(), ["EcoMode"] = false, ["Language"] = "en", ["Mute"] = false, ["PowerMode"] = 2,
            ["dustbinStatus"] = "Connected", ["messageList"] = new JsonObject { ["Messages"] = new JsonArray() }
        };

        // ---------------------------------------------------------------- robot maps

        /// <summary>Floor points (metres, 0.1 m apart) of an L-shaped flat, optionally clipped to a box.</summary>
        public static JsonArray Crumbs(float maxX = 8f, float maxY = 4f)
        {
            var crumbs = new JsonArray();
            for (int x = 0; x <= 80; x++)
                for (int y = 0; y <= 40; y++)
                {
                    float fx = x / 10f, fy = y / 10f;
                    if (fx > maxX || fy > maxY || (fx > 6f && fy > 2f)) continue;
                    crumbs.Add(new JsonObject { ["T"] = 0, ["XY"] = new JsonArray(fx, fy) });
                }
            return crumbs;
        }

        public static JsonObject PersistentMap(string mapId, int sn, JsonArray crumbs) => new JsonObject
        {
            ["Crumbs"] = crumbs,
            ["Transforms"] = new JsonArray(new JsonObject { ["T"] = 0, ["XYA"] = new JsonArray(0f, 0f, 0f) }),
            ["ChargerPose"] = new JsonObject { ["T"] = 0, ["XYA"] = new JsonArray(0.3f, 0.3f, 0f) },
            ["UUID"] = mapId, ["SequenceNo"] = sn, ["MapState"] = 1,
            ["Timestamp"] = new JsonObject { ["Time"] = Iso(DateTime.UtcNow.AddDays(-20)), ["IsReliable"] = true }
        };

        public static JsonObject SessionMap(long sessionId, string mapId, int sn, JsonArray crumbs, DateTime when, bool complete) => new JsonObject
        {
            ["Crumbs"] = crumbs,
            ["Transforms"] = new JsonArray(new JsonObject { ["T"] = 0, ["XYA"] = new JsonArray(0f, 0f, 0f) }),
            ["ChargerPoses"] = new JsonArray(new JsonObject { ["T"] = 0, ["XYA"] = new JsonArray(0.3f, 0.3f, 0f) }),
            ["CleaningComplete"] = complete ? 1 : 0,
            ["RobotPose"] = new JsonObject { ["XYA"] = crumbs.Count > 0 ? new JsonArray((float)crumbs[^1]["XY"][0].GetValue<float>(), crumbs[^1]["XY"][1].GetValue<float>(), 0f) : new JsonArray(0.3f, 0.3f, 0f) },
            ["RobotPoseReliable"] = true, ["SessionId"] = sessionId, ["Timestamp"] = Iso(when), ["CrumbCollectionDelta"] = false,
            ["MapMatch"] = new JsonObject { ["UUID"] = mapId, ["SequenceNo"] = sn, ["Zones"] = new JsonArray() },
            ["ZoneStatus"] = new JsonArray()
        };

        static JsonObject Zone(string id, string name, int type, int category, float x0, float y0, float x1, float y1) => new JsonObject
        {
            ["Name"] = name, ["Id"] = id, ["ZoneType"] = type, ["RoomCategory"] = category, ["PowerMode"] = 2,
            ["Vertices"] = new JsonArray(V(x0, y0), V(x1, y0), V(x1, y1), V(x0, y1))
        };

        static JsonObject V(float x, float y) => new JsonObject { ["X"] = x, ["Y"] = y };

        /// <summary>A finished cleaning session as the CleanedAreas list returns it.</summary>
        public static JsonObject CleanedArea(Appliance robot, long sessionId, DateTime start, TimeSpan duration, double area, string mapId, int sn, JsonArray zones)
        {
            double lifetime = robot.CleanedAreas.Sum(c => c["CleanedArea"].GetValue<double>()) + area;
            var end = start + duration;
            return new JsonObject
            {
                ["Id"] = "ca-" + sessionId, ["SessionId"] = sessionId, ["TimeStamp"] = Iso(end), ["CleanedArea"] = area,
                ["TotalLifetimeCleanedArea"] = lifetime, ["MapName"] = robot.Maps.FirstOrDefault(m => (string)m["Id"] == mapId)?["Name"]?.GetValue<string>() ?? "",
                ["CleaningSession"] = new JsonObject
                {
                    ["Id"] = "cs-" + sessionId, ["SessionId"] = sessionId, ["Action"] = "Update", ["LastUpdate"] = Iso(end), ["StartTime"] = Iso(start),
                    ["EventTime"] = Iso(end), ["PitstopDuration"] = 0, ["CleaningDuration"] = duration.Ticks, ["AreaCovered"] = area,
                    ["IsTimeReliable"] = true, ["MessageType"] = "Normal", ["Completion"] = "CleaningFinishedSuccessfulInCharger", ["PitstopCount"] = 0,
                    ["PersistentMapId"] = mapId, ["PersistentMapSn"] = sn, ["Zones"] = zones ?? new JsonArray(), ["ZoneStatus"] = new JsonArray()
                }
            };
        }

        public static byte[] Gzip(string text)
        {
            using var output = new MemoryStream();
            using (var gz = new GZipStream(output, CompressionLevel.Fastest))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                gz.Write(bytes, 0, bytes.Length);
            }
            return output.ToArray();
        }

        // ---------------------------------------------------------------- seed

        public static void Seed()
        {
            var user = new User { Email = "user@example.com", Password = "Wellbeing1!" };
            user.Prefs = new JsonObject
            {
                ["Locale"] = "en-US", ["CountryCode"] = "US", ["GivenName"] = "Alex", ["FamilyName"] = "Sample", ["AcceptAdvertisingMail"] = false,
                ["MeasurementUnits"] = new JsonObject { ["DistanceMeasurementUnit"] = "KiloMeter", ["TempMeasurementUnit"] = "Celsius", ["SurfaceMeasurementUnit"] = "SquareMeter" }
            };
            user.Domain = NewDomain();
            Users[user.Email] = user;

            var created = DateTime.UtcNow.AddDays(-90);
            var a9 = NewAppliance(PncA9, "PUREA9", "Living room air", created);
            var a7 = NewAppliance(PncA7, "WELLA7", "Bedroom air", created);
            var i9 = NewAppliance(PncI9, "PUREi9", "Robbie", created);
            user.Domain.Pncs.AddRange(new[] { PncA9, PncA7, PncI9 });

            // Set-up candidates: appliances the device stand-in can be set up as (not in any account yet).
            Factory["950011384934000295087100"] = "PUREA9";
            Factory["950011524034000312345700"] = "WELLA7";
            Factory["950011524034000312345800"] = "WELLA5";
            Factory["900277479938001234567999"] = "PUREi9";

            // Robot: one finished, frozen map with zones, one newly learned map, three cleaned areas.
            i9.Maps.Add(new JsonObject
            {
                ["Id"] = MapGround, ["Name"] = "Ground floor", ["Status"] = 1, ["Rotation"] = 0f, ["SequenceNumber"] = 3,
                ["Zones"] = new JsonArray(Zone("z-kitchen", "Kitchen", 0, 0, 0f, 0f, 3f, 4f), Zone("z-living", "Living room", 0, 3, 3f, 0f, 6f, 4f),
                                          Zone("z-rug", "Rug", 1, 10, 6.5f, 0.5f, 7.5f, 1.5f)),
                ["Programs"] = new JsonArray(), ["InteractiveTimeStamp"] = Iso(created), ["InteractiveId"] = "ia-1",
                ["InteractiveMapMessageUuid"] = "9d1c7e2a-3b4f-4a6e-8c5d-0e1f2a3b4c5d", ["InteractiveAuthor"] = "app",
                ["Timestamp"] = Iso(created), ["Keep"] = true, ["Freeze"] = true
            });
            i9.Maps.Add(new JsonObject
            {
                ["Id"] = MapUpstairs, ["Name"] = "", ["Status"] = 1, ["Rotation"] = 0f, ["SequenceNumber"] = 1, ["Zones"] = new JsonArray(),
                ["Programs"] = new JsonArray(), ["Timestamp"] = Iso(DateTime.UtcNow.AddDays(-1)), ["Keep"] = false, ["Freeze"] = false
            });
            i9.PersistentMaps[MapGround] = PersistentMap(MapGround, 3, Crumbs(8f, 4f));
            i9.PersistentMaps[MapUpstairs] = PersistentMap(MapUpstairs, 1, Crumbs(5f, 3f));
            var sessions = new[] { (101L, 7, 8f, 4f), (102L, 3, 6f, 4f), (103L, 1, 3f, 4f) };
            foreach (var (sid, daysAgo, maxX, maxY) in sessions)
            {
                var start = DateTime.UtcNow.Date.AddDays(-daysAgo).AddHours(9);
                var crumbs = Crumbs(maxX, maxY);
                var area = Math.Round(crumbs.Count * 0.01, 1);
                var zones = sid == 103 ? new JsonArray(new JsonObject { ["Id"] = "z-kitchen", ["Type"] = "CleanZone",
                    ["Vertices"] = new JsonArray(V(0f, 0f), V(3f, 0f), V(3f, 4f), V(0f, 4f)) }) : null;
                i9.CleanedAreas.Insert(0, CleanedArea(i9, sid, start, TimeSpan.FromMinutes(20 + area), area, MapGround, 3, zones));
                i9.SessionMaps[sid] = SessionMap(sid, MapGround, 3, crumbs, start.AddMinutes(30), true);
            }
            i9.Tasks.Add(new JsonObject
            {
                ["Id"] = "task-robot-1", ["Name"] = "Weekday clean", ["Enabled"] = true,
                ["Start"] = new JsonObject { ["WeekDays"] = new JsonArray("Monday", "Wednesday", "Friday"), ["Time"] = "10:00",
                    ["Properties"] = new JsonObject { ["PersistentMapId"] = MapGround, ["Zones"] = new JsonArray(new JsonObject { ["GoZonesId"] = "z-kitchen", ["PowerMode"] = 2 }), ["IsAdaptive"] = false } }
            });
            a9.Tasks.Add(new JsonObject
            {
                ["Id"] = "task-a9-1", ["Name"] = "Night", ["Enabled"] = true,
                ["Start"] = new JsonObject { ["WeekDays"] = new JsonArray("Monday", "Tuesday", "Wednesday", "Thursday", "Friday"), ["Time"] = "22:00",
                    ["Properties"] = new JsonObject { ["Workmode"] = "Manual", ["Fanspeed"] = 2, ["UILight"] = false } },
                ["End"] = new JsonObject { ["WeekDays"] = new JsonArray("Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"), ["Time"] = "06:00",
                    ["Properties"] = new JsonObject { ["Workmode"] = "PowerOff", ["Fanspeed"] = 0 } }
            });

            // Feed: one item of each template.
            void AddFeed(string type, string pnc, int hoursAgo, JsonObject data)
            {
                data["PncId"] = pnc;
                Feed.Add(new JsonObject { ["Id"] = "feed-" + (Feed.Count + 1), ["FeedDataType"] = type, ["CreatedAtUTC"] = Iso(DateTime.UtcNow.AddHours(-hoursAgo)), ["Data"] = data });
            }
            JsonObject Push(string header, string name, int life, int type, string tag) => new JsonObject
            {
                ["Header"] = header, ["Body"] = header + " on " + name, ["Action"] = "OpenAppliance", ["ApplianceName"] = name,
                ["Payload"] = new JsonObject { ["FilterLife"] = life, ["FilterType"] = type, ["Tag"] = tag }
            };
            AddFeed("RVCLastWeekCleanedArea", PncI9, 2, new JsonObject { ["CleanedAreaSquareMeter"] = 96.5, ["SessionCount"] = 4, ["PitstopCount"] = 1, ["CleaningDurationTicks"] = TimeSpan.FromHours(3).Ticks });
            AddFeed("Push_DustbinStatus_DustbinFull", PncI9, 5, new JsonObject { ["Header"] = "Dustbin full", ["Body"] = "Empty the dustbin of Robbie", ["Action"] = "OpenAppliance", ["ApplianceName"] = "Robbie" });
            AddFeed("HimalayaLastWeekAirJobDone", PncA9, 26, new JsonObject { ["WorkingHours"] = 120.5, ["PM2_5ParticleRemovedMicrograms"] = 5400, ["CleanedAirCubicMeter"] = 21000 });
            AddFeed("AspenLastWeekAirJobDone", PncA7, 30, new JsonObject { ["WorkingHours"] = 98.0, ["PM2_5ParticleRemovedMicrograms"] = 3100, ["CleanedAirCubicMeter"] = 12500 });
            AddFeed("Push_Filterlife1AspenMsg1", PncA7, 50, Push("Particle filter low", "Bedroom air", 10, 0x31, "Filterlife1AspenMsg1"));
            AddFeed("Push_Filterlife1AspenMsg2", PncA7, 60, Push("Particle filter empty", "Bedroom air", 0, 0x31, "Filterlife1AspenMsg2"));
            AddFeed("Push_Filterlife2AspenMsg1", PncA7, 80, Push("Odour filter low", "Bedroom air", 10, 0xC0, "Filterlife2AspenMsg1"));
            AddFeed("Push_Filterlife2AspenMsg2", PncA7, 100, Push("Odour filter empty", "Bedroom air", 0, 0xC0, "Filterlife2AspenMsg2"));
            AddFeed("Push_FilterlifeMsg1", PncA9, 120, Push("Filter low", "Living room air", 10, 0x41, "FilterlifeMsg1"));
            AddFeed("Push_FilterlifeMsg2", PncA9, 150, Push("Filter empty", "Living room air", 0, 0x41, "FilterlifeMsg2"));

            // FAQ: three sections (type ids 1-3), each with categories and questions.
            int q = 100;
            JsonObject Question(string text, string answer, int daysAgo) => new JsonObject
            {
                ["Id"] = ++q, ["QuestionText"] = text, ["CurrentAnswerText"] = answer, ["CreatedAt"] = Iso(DateTime.UtcNow.AddDays(-daysAgo))
            };
            JsonObject Section(int id, string name, params JsonObject[] categories) => new JsonObject { ["Id"] = id, ["Name"] = name, ["categoryDTOs"] = new JsonArray(categories) };
            JsonObject Category(int id, string name, params JsonObject[] questions) => new JsonObject { ["Id"] = id, ["Name"] = name, ["questionDTOs"] = new JsonArray(questions) };
            Faq = new JsonObject
            {
                ["TenantName"] = "Wellbeing",
                ["typeDTOs"] = new JsonArray(
                    Section(1, "Air purifiers",
                        Category(11, "Filters", Question("How often should I change the filter?", "When the app shows a low filter life.", 40),
                                                Question("Which filter fits my purifier?", "See the filter type in the appliance menu.", 3)),
                        Category(12, "Modes", Question("What does smart mode do?", "It sets the fan speed from the air quality.", 60))),
                    Section(2, "Robot vacuum",
                        Category(21, "Cleaning", Question("How do I clean one room only?", "Pick the zone on the map and start.", 20)),
                        Category(22, "Maps", Question("How do I rename a map?", "Open the map and choose rename.", 5))),
                    Section(3, "Wi-Fi connection",
                        Category(31, "Connecting", Question("My appliance is offline", "Check that the router is on and in range.", 90),
                                                   Question("Which Wi-Fi bands are supported?", "2.4 GHz networks.", 10))))
            };
        }
    }
}
