// Stand-in for the appliance during set-up: the Osiris Binary Protocol over TLS on port 3002 and UDP discovery on port 3000,
// at WELLBEING_APPLIANCE_ADDRESS (a loopback address, default 127.0.0.1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WellbeingCloudServer
{
    /// <summary>OBP framing: 24-byte little-endian header (magic, major type, minor kind, user1, user2, payload length) and payload.</summary>
    public static class Obp
    {
        public const uint Magic = 0x1CCBA4A;
        public const int HeaderLength = 24;
        public const int MaxPayload = 100000;
        public const uint HeaderOnly = 1, Text = 2, StringBlobMap = 5, StringStringMap = 6;

        // Message kinds (minor) used by the set-up.
        public const uint Ping = 1000, Pong = 1001, GetAddressRequest = 1002, GetNetworksList = 1003, SetHomeWifiResponse = 1004,
            HomeWifiSetupDone = 1005, SetLocalPasswordResponse = 1006, SetCloudPasswordResponse = 1007, CompleteSetupDone = 1008,
            LocalPasswordResponse = 1009, GetFirmwareVersion = 1010, SetTimeZoneResponse = 1019, SetHomeWifiClearRequest = 2000,
            NetworksList = 2001, CookieSignResponse = 2002, Hello = 3000, SetRobotNameRequest = 3001, RobotNameEvent = 3002,
            SetCloudPasswordClearRequest = 3003, SetLocalPasswordRequest = 3004, LocalRobotPassword = 3005, CookieSignRequest = 3006,
            SetTimeZoneRequest = 3007, FirmwareVersionResponse = 4000, GetAddressResponse = 4001;

        public class Message
        {
            public uint Major, Minor, User1, User2;
            public byte[] Payload = Array.Empty<byte>();
            public string Text => Encoding.UTF8.GetString(Payload);
        }

        public static byte[] Frame(uint major, uint minor, byte[] payload = null, uint user1 = 0, uint user2 = 0)
        {
            payload ??= Array.Empty<byte>();
            var data = new byte[HeaderLength + payload.Length];
            uint[] header = { Magic, major, minor, user1, user2, (uint)payload.Length };
            for (int i = 0; i < header.Length; i++) BitConverter.TryWriteBytes(data.AsSpan(i * 4, 4), header[i]);
            Buffer.BlockCopy(payload, 0, data, HeaderLength, payload.Length);
            return data;
        }

        public static byte[] TextFrame(uint minor, string text, uint user1 = 0) => Frame(Text, minor, Encoding.UTF8.GetBytes(text), user1);

        /// <summary>StringBlobMap and StringStringMap share one layout: repeated (int32 length + UTF-8 key, int32 length + bytes).</summary>
        public static byte[] MapPayload(IEnumerable<KeyValuePair<string, byte[]>> entries)
        {
            var output = new MemoryStream();
            void Write(byte[] bytes)
            {
                output.Write(BitConverter.GetBytes(bytes.Length));
                output.Write(bytes);
            }
            foreach (var entry in entries)
            {
                Write(Encoding.UTF8.GetBytes(entry.Key));
                Write(entry.Value);
            }
            return output.ToArray();
        }

        public static Dictionary<string, byte[]> ParseMap(byte[] payload)
        {
            var map = new Dictionary<string, byte[]>();
            int offset = 0;
            byte[] Next()
            {
                if (offset + 4 > payload.Length) return null;
                int length = BitConverter.ToInt32(payload, offset);
                offset += 4;
                if (length < 0 || offset + length > payload.Length) return null;
                var bytes = payload.AsSpan(offset, length).ToArray();
                offset += length;
                return bytes;
            }
            while (offset < payload.Length)
            {
                var key = Next();
                if (key == null) break;
                map[Encoding.UTF8.GetString(key)] = Next() ?? Array.Empty<byte>();
            }
            return map;
        }

        public static Message ParseHeader(byte[] header)
        {
            uint At(int i) => BitConverter.ToUInt32(header, i * 4);
            if (At(0) != Magic) throw new InvalidDataException("Bad magic");
            if (At(5) > MaxPayload) throw new InvalidDataException("Payload too long");
            return new Message { Major = At(1), Minor = At(2), User1 = At(3), User2 = At(4), Payload = new byte[At(5)] };
        }

        static async Task<bool> ReadExactly(Stream stream, byte[] buffer, CancellationToken ct)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = await stream.ReadAsync(buffer.AsMemory(read), ct);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>The next message, or null when the peer closed the stream.</summary>
        public static async Task<Message> Read(Stream stream, CancellationToken ct)
        {
            var header = new byte[HeaderLength];
            if (!await ReadExactly(stream, header, ct)) return null;
            var message = ParseHeader(header);
            if (!await ReadExactly(stream, message.Payload, ct)) return null;
            return message;
        }

        public static Message Parse(byte[] datagram)
        {
            if (datagram.Length < HeaderLength) return null;
            var message = ParseHeader(datagram[..HeaderLength]);
            message.Payload = datagram[HeaderLength..];
            return message;
        }
    }

    /// <summary>What one appliance learned during its last set-up session.</summary>
    public class SetupSession
    {
        public bool IsRobot;
        public string TimeZone, Ssid, NetworkKey, CloudPassword, LocalPassword, RobotName;
        public bool WifiDone, SetupComplete;
    }

    public static class Device
    {
        /// <summary>
        /// The firmware version is a fixed string in this stub; a real appliance reports the
        /// firmware it has installed.
        /// </summary>
        public const string FirmwareVersion = "41.14";
        /// <summary>
        /// The networks offered to the app are this fixed list in this stub, whatever is actually
        /// in range; a real appliance lists the networks it finds.
        /// </summary>
        public static readonly string[] Networks = { "HomeWifi", "Neighbour-5G", "Guest" };
        public static X509Certificate2 Certificate;
        public static string Sha1, Sha256;
        static readonly Dictionary<string, SetupSession> Sessions = new Dictionary<string, SetupSession>();

        public static string Ssid(string pnc) => "Wellbeing-" + pnc.Substring(pnc.Length - 4);

        public static SetupSession SessionOf(string pnc)
        {
            lock (Sessions) return Sessions.TryGetValue(pnc ?? "", out var s) ? s : null;
        }

        static SetupSession Session(string pnc)
        {
            lock (Sessions)
            {
                if (!Sessions.TryGetValue(pnc, out var s)) Sessions[pnc] = s = new SetupSession();
                return s;
            }
        }

        /// <summary>Self-signed RSA certificate made at start; the cloud reports its thumbprints as the appliance's certificate data.</summary>
        public static void CreateCertificate()
        {
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=Wellbeing appliance stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
            Certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            Sha1 = Certificate.Thumbprint;
            Sha256 = Certificate.GetCertHashString(HashAlgorithmName.SHA256);
        }

        /// <summary>Where the appliance side listens: WELLBEING_APPLIANCE_ADDRESS, the setting through which the app finds it; loopback only.</summary>
        public static IPAddress Address()
        {
            var setting = Environment.GetEnvironmentVariable("WELLBEING_APPLIANCE_ADDRESS");
            if (string.IsNullOrEmpty(setting)) return IPAddress.Loopback;
            return IPAddress.TryParse(setting, out var address) && IPAddress.IsLoopback(address) ? address : null;
        }

        public static void Start(CancellationToken stop)
        {
            var address = Address();
            if (address == null)
            {
                Console.Error.WriteLine("Appliance stand-in: WELLBEING_APPLIANCE_ADDRESS must be a loopback address; the appliance side is off.");
                return;
            }
            try
            {
                _listener = new TcpListener(address, 3002);
                _stop = stop;
                stop.Register(() => { lock (ListenLock) _listener.Stop(); });
                lock (State.Gate) Follow();
                Console.WriteLine($"Appliance stand-in: TLS on {address}:3002");
            }
            catch (SocketException e) { Console.Error.WriteLine($"Appliance stand-in: cannot listen on {address}:3002: " + e.Message); }

            try
            {
                var udp = new UdpClient(new IPEndPoint(address, 3000));
                stop.Register(udp.Dispose);
                _ = Task.Run(() => Discovery(udp, stop));
                Console.WriteLine($"Appliance stand-in: discovery on udp {address}:3000");
            }
            catch (SocketException e) { Console.Error.WriteLine($"Appliance stand-in: cannot listen on udp {address}:3000: " + e.Message); }
        }

        static TcpListener _listener;
        static CancellationToken _stop;
        static bool _listening;
        static readonly object ListenLock = new object();

        /// <summary>
        /// Listens while the appliance being set up (the one whose certificate the app fetched last) is
        /// online: an offline appliance's set-up side does not answer, so connecting to it is refused.
        /// Call under State.Gate after SetupPnc or Offline changes.
        /// </summary>
        public static void Follow()
        {
            var answer = !State.Offline.Contains(State.SetupPnc ?? "");
            lock (ListenLock)
            {
                if (_listener == null || answer == _listening || _stop.IsCancellationRequested) return;
                _listening = answer;
                if (!answer) { _listener.Stop(); return; }
                _listener.Start();
                var listener = _listener;
                _ = Task.Run(async () =>
                {
                    while (!_stop.IsCancellationRequested)
                    {
                        TcpClient tcp;
                        try { tcp = await listener.AcceptTcpClientAsync(_stop); }
                        catch (Exception) { break; }
                        _ = Task.Run(() => Serve(tcp, _stop));
                    }
                });
            }
        }

        static async Task Serve(TcpClient tcp, CancellationToken stop)
        {
            using (tcp)
            using (var tls = new SslStream(tcp.GetStream(), false))
            {
                try
                {
                    using var timeout = CancellationTokenSource.CreateLinkedTokenSource(stop);
                    timeout.CancelAfter(TimeSpan.FromSeconds(20));
                    await tls.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = Certificate }, timeout.Token);
                    // The app uses the PNC as TLS target host; fall back to the PNC whose certificate it last fetched.
                    var pnc = tls.TargetHostName;
                    if (string.IsNullOrEmpty(pnc)) pnc = State.SetupPnc ?? "unknown";
                    while (!stop.IsCancellationRequested)
                    {
                        var message = await Obp.Read(tls, stop);
                        if (message == null) break;
                        var reply = Answer(pnc, message);
                        if (reply != null)
                        {
                            await tls.WriteAsync(reply, stop);
                            await tls.FlushAsync(stop);
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is AuthenticationException || e is OperationCanceledException || e is InvalidDataException || e is ObjectDisposedException)
                {
                    Console.WriteLine("Appliance stand-in: session ended: " + e.Message);
                }
            }
        }

        /// <summary>The appliance's reply to one set-up message, or null for messages it takes without a reply.</summary>
        public static byte[] Answer(string pnc, Obp.Message m)
        {
            var session = Session(pnc);
            Console.WriteLine($"Appliance stand-in: {pnc} got kind {m.Minor}");
            switch (m.Minor)
            {
                case Obp.Hello:
                    uint version = m.User1 == 2019041001 || m.User1 == 2016100701 ? m.User1 : 2019041001;
                    return Obp.TextFrame(Obp.Hello, "Appliance", version);
                case Obp.Ping:
                    return Obp.Frame(Obp.HeaderOnly, Obp.Pong);
                case Obp.SetLocalPasswordRequest:
                    session.IsRobot = true;
                    session.LocalPassword = m.Text;
                    return Obp.Frame(Obp.HeaderOnly, Obp.SetLocalPasswordResponse);
                case Obp.SetTimeZoneRequest:
                    session.TimeZone = m.Text;
                    return Obp.Frame(Obp.HeaderOnly, Obp.SetTimeZoneResponse);
                case Obp.CookieSignRequest:
                    var signature = Certificate.GetRSAPrivateKey().SignData(m.Payload, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    return Obp.Frame(Obp.StringBlobMap, Obp.CookieSignResponse, Obp.MapPayload(new[] { new KeyValuePair<string, byte[]>("Signature", signature) }));
                case Obp.GetNetworksList:
                    var networks = new List<KeyValuePair<string, byte[]>>();
                    for (int i = 0; i < Networks.Length; i++) networks.Add(new KeyValuePair<string, byte[]>(i.ToString(), Encoding.UTF8.GetBytes(Networks[i])));
                    return Obp.Frame(Obp.StringBlobMap, Obp.NetworksList, Obp.MapPayload(networks));
                case Obp.GetFirmwareVersion:
                    session.IsRobot = true;
                    return Obp.Frame(Obp.StringStringMap, Obp.FirmwareVersionResponse,
                        Obp.MapPayload(new[] { new KeyValuePair<string, byte[]>("FirmwareVersion", Encoding.UTF8.GetBytes(FirmwareVersion)) }));
                case Obp.SetHomeWifiClearRequest:
                    var wifi = Obp.ParseMap(m.Payload);
                    session.Ssid = wifi.TryGetValue("SSID", out var ssid) ? Encoding.UTF8.GetString(ssid) : null;
                    session.NetworkKey = wifi.TryGetValue("NetworkKey", out var key) ? Encoding.UTF8.GetString(key) : null;
                    return Obp.Frame(Obp.HeaderOnly, Obp.SetHomeWifiResponse);
                case Obp.HomeWifiSetupDone:
                    session.WifiDone = true;
                    return null;
                case Obp.SetCloudPasswordClearRequest:
                    session.CloudPassword = m.Text;
                    return Obp.Frame(Obp.HeaderOnly, Obp.SetCloudPasswordResponse);
                case Obp.SetRobotNameRequest:
                    session.IsRobot = true;
                    session.RobotName = m.Text;
                    return Obp.TextFrame(Obp.RobotNameEvent, m.Text);
                case Obp.LocalRobotPassword:
                    session.LocalPassword = m.Text;
                    return Obp.Frame(Obp.HeaderOnly, Obp.LocalPasswordResponse);
                case Obp.CompleteSetupDone:
                    session.SetupComplete = true;
                    return null;
                default:
                    return null; // e.g. the "disconnect client" message at the end of a set-up
            }
        }

        /// <summary>UDP discovery: GET_ADDRESS_REQUEST is answered with GET_ADDRESS_RESPONSE {"PncId": pnc} on the port named in User1.</summary>
        static async Task Discovery(UdpClient udp, CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                UdpReceiveResult received;
                try { received = await udp.ReceiveAsync(stop); }
                catch (Exception) { break; }
                Obp.Message m;
                try { m = Obp.Parse(received.Buffer); } catch (InvalidDataException) { continue; }
                if (m == null || m.Minor != Obp.GetAddressRequest || !IPAddress.IsLoopback(received.RemoteEndPoint.Address)) continue;
                var pnc = State.SetupPnc ?? "";
                lock (State.Gate) if (State.Offline.Contains(pnc)) continue;
                var reply = Obp.Frame(Obp.StringStringMap, Obp.GetAddressResponse,
                    Obp.MapPayload(new[] { new KeyValuePair<string, byte[]>("PncId", Encoding.UTF8.GetBytes(pnc)) }));
                try { await udp.SendAsync(reply, new IPEndPoint(received.RemoteEndPoint.Address, (int)m.User1)); }
                catch (SocketException) { }
            }
        }
    }
}
