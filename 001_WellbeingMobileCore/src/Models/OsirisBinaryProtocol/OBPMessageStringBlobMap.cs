/*
 * Message whose payload maps strings to blobs. Each entry is written as a length-prefixed UTF-8
 * key followed by the blob's own length-prefixed bytes. The indexer keeps the header's payload
 * length in step with every assignment, and on receipt entries are read in a loop until the
 * payload is used up.
 */
using System.Collections;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public class OBPMessageStringBlobMap<TOBPBlob> : OBPMessage
        where TOBPBlob : IOBPBlob, new()
    {
        private Dictionary<string, TOBPBlob> _map;

        public TOBPBlob this[string key]
        {
            get => _map[key];
            // A new key adds its 4-byte prefix and key bytes; a replaced key first drops the old
            // blob's Size. Example: key "ab" with a 3-byte blob adds 4+2 and then 4+3, 13 bytes in
            // all.
            set
            {
                if (_map.ContainsKey(key))
                {
                    PayloadSize -= _map[key].Size;
                }
                else
                {
                    PayloadSize += sizeof(int) + StringToBytes(key).Length;
                }
                PayloadSize += value.Size;
                _map[key] = value;
            }
        }

        public IEnumerable<string> Keys => _map.Keys;

        public OBPMessageStringBlobMap(OBPMessageKind aKindOfMessage) : base(aKindOfMessage)
        {
            _map = new Dictionary<string, TOBPBlob>();
        }

        public OBPMessageStringBlobMap(OBPMessageHeader aHeader, byte[] aPayload) : base(aHeader, aPayload)
        {
        }

        protected override OBPMessageType GetInternalMessageType()
        {
            return OBPMessageType.StringBlobMap;
        }

        protected override void SerializePayload(ref byte[] aStream, int anOffset)
        {
            foreach (var pair in _map)
            {
                anOffset = SetString(ref aStream, anOffset, pair.Key);
                anOffset = pair.Value.SerializePayload(ref aStream, anOffset);
            }
        }

        /// <summary>
        /// A key repeated in the payload keeps the last blob read.
        /// </summary>
        protected override void DeserializePayload(byte[] aStream)
        {
            _map = new Dictionary<string, TOBPBlob>();
            var offset = 0;
            while (offset < aStream.Length)
            {
                offset += GetString(aStream, offset, out string key, true);
                var blob = new TOBPBlob();
                offset += blob.DeserializeBlob(aStream, offset);
                _map[key] = blob;
            }
        }
    }
}
