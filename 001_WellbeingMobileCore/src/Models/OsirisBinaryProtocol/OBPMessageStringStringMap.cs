/*
 * Message whose payload maps strings to strings. Each entry is a length-prefixed UTF-8 key
 * followed by a length-prefixed UTF-8 value. The indexer updates the declared payload length on
 * every assignment, so Serialize allocates the right buffer.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public class OBPMessageStringStringMap : OBPMessage
    {
        private Dictionary<string, string> _map;

        public string this[string key]
        {
            get => _map[key];
            // A new key adds both 4-byte prefixes plus the key bytes, while replacing a key only
            // swaps the value bytes. Example: setting "k" to "vv" adds 4+1+4+2 = 11; setting it to
            // "v" then subtracts 2 and adds 1, giving 10.
            set
            {
                if (_map.ContainsKey(key))
                {
                    PayloadSize -= StringToBytes(_map[key]).Length;
                }
                else
                {
                    PayloadSize += sizeof(int) + StringToBytes(key).Length + sizeof(int);
                }
                PayloadSize += StringToBytes(value).Length;
                _map[key] = value;
            }
        }

        public IEnumerable<string> Keys => _map.Keys;

        public OBPMessageStringStringMap(OBPMessageKind kindOfMessage) : base(kindOfMessage)
        {
            _map = new Dictionary<string, string>();
        }

        public OBPMessageStringStringMap(OBPMessageHeader header, byte[] payload) : base(header, payload)
        {
        }

        protected override OBPMessageType GetInternalMessageType()
        {
            return OBPMessageType.StringStringMap;
        }

        protected override void SerializePayload(ref byte[] stream, int offset)
        {
            foreach (var pair in _map)
            {
                offset = SetString(ref stream, offset, pair.Key);
                offset = SetString(ref stream, offset, pair.Value);
            }
        }

        protected override void DeserializePayload(byte[] stream)
        {
            _map = new Dictionary<string, string>();
            var offset = 0;
            // Each pass consumes one key and one value; a repeated key keeps the last value.
            while (offset < stream.Length)
            {
                offset += GetString(stream, offset, out string key, true);
                offset += GetString(stream, offset, out string val, true);
                _map[key] = val;
            }
        }
    }
}
