/*
 * Defines the binary message framing used with the appliance: a 24-byte header of six
 * little-endian 32-bit fields (magic, major type, minor kind, two user fields and payload length),
 * followed by a payload whose layout each subclass supplies. To build the wire form,
 * OBPMessageHeader writes its fields and the subclass's SerializePayload then writes at the
 * returned offset. Receiving runs the other way: a header is deserialized first and then passed,
 * with the payload bytes, to a subclass constructor. The static helpers encode integers and UTF-8
 * strings, and the blob and map types use them too.
 */
using System;
using System.Text;
using WellbeingMobile.Core.Common.Exceptions;

namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public abstract class OBPMessage
    {
        /// <summary>
        /// Each message has a single header. PayloadSize reads and writes its length field, so
        /// subclasses must keep that field equal to the bytes their SerializePayload writes,
        /// because Serialize sizes its buffer from it.
        /// </summary>
        private readonly OBPMessageHeader _header;

        protected abstract void DeserializePayload(byte[] aStream);
        protected abstract void SerializePayload(ref byte[] aStream, int anOffset);
        /// <summary>
        /// Each subclass returns its fixed message type; the constructors use it to stamp or check
        /// Header.Major.
        /// </summary>
        protected abstract OBPMessageType GetInternalMessageType();

        public OBPMessageType MessageType   => _header.Major;
        public OBPMessageKind MessageMinor  => _header.Minor;

        public uint UserDefinedHeader1
        {
            get => _header.User1;
            set => _header.User1 = value;
        }

        public uint UserDefinedHeader2
        {
            get => _header.User2;
            set => _header.User2 = value;
        }

        public int PayloadSize
        {
            get => (int)_header.PayloadLength;
            protected set => _header.PayloadLength = (uint)value;
        }

        /// <summary>
        /// Receive path. The header's major type must match the subclass, or an ArgumentException
        /// is thrown. The payload is only deserialized when the header declares a non-empty one, so
        /// a null payload is accepted for zero length. DeserializePayload runs inside this base
        /// constructor, before any derived constructor body, so overrides may only use state they
        /// initialize themselves.
        /// </summary>
        public OBPMessage(OBPMessageHeader aHeader, byte[] aPayload)
        {
            if (aHeader.Major != GetInternalMessageType())
            {
                throw new ArgumentException(string.Format("Header.Major is \"{0}\",", aHeader.Major) + string.Format("expected \"{0}\"", GetInternalMessageType()));
            }
            _header = aHeader;
            if (PayloadSize > 0)
            {
                DeserializePayload(aPayload);
            }
        }

        /// <summary>
        /// Send path. Starts from an empty header carrying the subclass's type and the given kind.
        /// The user fields and payload length begin at zero, and the payload length grows as
        /// subclasses add content.
        /// </summary>
        protected OBPMessage(OBPMessageKind aMessageKind)
        {
            _header = new OBPMessageHeader
            {
                Major = GetInternalMessageType(),
                Minor = aMessageKind
            };
        }

        /// <summary>
        /// Serialize the object to a byte array
        /// Used for sending messages
        /// </summary>
        /// <returns></returns>
        public byte[] Serialize()
        {
            // The buffer is exactly the header plus the declared payload. For example, a 5-byte
            // text payload gives 29 bytes, with the payload starting at offset 24, the value the
            // header's Serialize returns.
            var length = OBPConstants.HeaderLength + PayloadSize;
            var aDataOut = new byte[length];
            var offset = _header.Serialize(ref aDataOut);

            SerializePayload(ref aDataOut, offset);

            return aDataOut;
        }

        #region Serializer helper functions
        /// <summary>
        /// The Set helpers write into an existing buffer and return the offset just past what they
        /// wrote, so calls chain as offset = Set...(...). They never grow the buffer, so it must
        /// already have room.
        /// </summary>
        public static int SetBytes(ref byte[] anOutStream, int anOffset, byte[] anInStream)
        {
            Buffer.BlockCopy(anInStream, 0, anOutStream, anOffset, anInStream.Length);
            return anOffset + anInStream.Length;
        }

        /// <summary>
        /// Little-endian: 258 (0x00000102) is written as 02 01 00 00.
        /// </summary>
        public static int SetInt(ref byte[] anOutStream, int anOffset, int anInt)
        {
            anOutStream[anOffset]     = (byte)(anInt         & 0xFF);
            anOutStream[anOffset + 1] = (byte)((anInt >> 8)  & 0xFF);
            anOutStream[anOffset + 2] = (byte)((anInt >> 16) & 0xFF);
            anOutStream[anOffset + 3] = (byte)((anInt >> 24) & 0xFF);
            return anOffset + 4;
        }

        /// <summary>
        /// Same layout as SetInt for unsigned values; the top byte needs no mask after a 24-bit
        /// shift of a uint.
        /// </summary>
        public static int SetUInt(ref byte[] anOutStream, int anOffset, uint aUInt)
        {
            anOutStream[anOffset]     = (byte)( aUInt        & 0xFF);
            anOutStream[anOffset + 1] = (byte)((aUInt >>  8) & 0xFF);
            anOutStream[anOffset + 2] = (byte)((aUInt >> 16) & 0xFF);
            anOutStream[anOffset + 3] = (byte)((aUInt >> 24));
            return anOffset + 4;
        }

        /// <summary>
        /// With the flag set, the UTF-8 bytes are preceded by their 4-byte length: "ab" becomes 02
        /// 00 00 00 61 62 and the offset advances by 6. Without the flag only the raw bytes are
        /// written.
        /// </summary>
        public static int SetString(ref byte[] anOutStream, int anOffset, string aString, bool aSetStringLengthFlag = true)
        {
            var stringByteArray = StringToBytes(aString);

            if (aSetStringLengthFlag)
            {
                anOffset = SetInt(ref anOutStream, anOffset, stringByteArray.Length);
            }

            return SetBytes(ref anOutStream, anOffset, stringByteArray);
        }

        /// <summary>
        /// Unlike the Set helpers, the Get helpers return the number of bytes consumed, not a new
        /// offset, so callers accumulate with offset += Get...(...). The byte at offset+3 is passed
        /// as the most significant, which matches the little-endian writers.
        /// </summary>
        public static int GetUInt(byte[] aStream, int anOffset, out uint aValue)
        {
            aValue = BytesToUInt(aStream[anOffset + 3], aStream[anOffset + 2], aStream[anOffset + 1], aStream[anOffset]);
            return 4;
        }

        public static int GetInt(byte[] aStream, int anOffset, out int aValue)
        {
            aValue = BytesToInt(aStream[anOffset + 3], aStream[anOffset + 2], aStream[anOffset + 1], aStream[anOffset]);
            return 4;
        }

        /// <summary>
        /// Returns the bytes consumed, including any length prefix. With the flag, the length comes
        /// from a 4-byte prefix; without it, the string runs to the end of the stream. Example: 03
        /// 00 00 00 61 62 63 at offset 0 with the flag yields "abc" and returns 7. A negative or
        /// too-large length throws ArgumentOutOfRangeException before decoding.
        /// </summary>
        public static int GetString(byte[] aStream, int anOffset, out string aString, bool anExtractLengthFlag = false)
        {
            int stringLength;
            int numberOfLengthBytes;
            if (anExtractLengthFlag)
            {
                numberOfLengthBytes = GetInt(aStream, anOffset, out stringLength);
            }
            else
            {
                stringLength = aStream.Length - anOffset;
                numberOfLengthBytes = 0;
            }

            if (stringLength < 0 || stringLength > aStream.Length - anOffset - numberOfLengthBytes)
            {
                throw new ArgumentOutOfRangeException(nameof(aStream), "String length exceeds the remaining payload");
            }

            var utf8 = new UTF8Encoding();
            aString = utf8.GetString(aStream, anOffset + numberOfLengthBytes, stringLength);
            return stringLength + numberOfLengthBytes;
        }
        #endregion

        /// <summary>
        /// b1 is the most significant byte: (0x01, 0x02, 0x03, 0x04) gives 0x01020304.
        /// </summary>
        public static uint BytesToUInt(byte b1, byte b2, byte b3, byte b4)
        {
            return (uint)((b1 << 24) | (b2 << 16) | (b3 << 8) | (b4));
        }

        /// <summary>
        /// Same shifts as BytesToUInt; a b1 of 0x80 or more gives a negative int.
        /// </summary>
        public static int BytesToInt(byte b1, byte b2, byte b3, byte b4)
        {
            return ((b1 << 24) | (b2 << 16) | (b3 << 8) | (b4));
        }

        /// <summary>
        /// Encodes as UTF-8; a null string throws ArgumentNullException.
        /// </summary>
        public static byte[] StringToBytes(string aString)
        {
            var utf8 = new UTF8Encoding();
            return utf8.GetBytes(aString);
        }

        /// <summary>
        /// Two messages are equal when their headers match (type, kind and both user fields), their
        /// payload sizes match and their full serialized bytes agree. The byte comparison runs only
        /// after the cheaper checks, and equal payload sizes guarantee that both arrays have the
        /// same length.
        /// </summary>
        public bool Equals(OBPMessage anOther)
        {
            if (ReferenceEquals(this, anOther))
            {
                return true;
            }

            if (ReferenceEquals(anOther, null))
            {
                return false;
            }

            if (!_header.Equals(anOther._header) || (PayloadSize != anOther.PayloadSize))
            {
                return false;
            }

            var mySerialized = Serialize();
            var thereSerialized = anOther.Serialize();

            for (var i = 0; i < mySerialized.Length; i++)
            {
                if (mySerialized[i] != thereSerialized[i])
                {
                    return false;
                }
            }
            return true;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as OBPMessage);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Six uint fields kept in wire order. Equality and hashing cover Major, Minor, User1 and User2
    /// but not PayloadLength, which OBPMessage.Equals checks separately.
    /// </summary>
    public class OBPMessageHeader : IEquatable<OBPMessageHeader>
    {
        private OBPMessageType _major;
        private OBPMessageKind _minor;

        private uint _user1 = 0;
        private uint _user2 = 0;

        private uint _payloadLength = 0;

        public OBPMessageType Major
        {
            get => _major;
            set => _major = value;
        }

        public OBPMessageKind Minor
        {
            get => _minor;
            set => _minor = value;
        }

        public uint User1
        {
            get => _user1;
            set => _user1 = value;
        }

        public uint User2
        {
            get => _user2;
            set => _user2 = value;
        }

        public uint PayloadLength
        {
            get => _payloadLength;
            set => _payloadLength = value;
        }

        /// <summary>
        /// Writes the magic and the five fields at the start of the buffer and returns 24, the
        /// offset where the payload begins. The check throws if the written length ever differs
        /// from HeaderLength.
        /// </summary>
        public int Serialize(ref byte[] aStream)
        {
            var offset = 0;

            offset = OBPMessage.SetUInt(ref aStream, offset, OBPConstants.Magic);
            offset = OBPMessage.SetUInt(ref aStream, offset, (uint)Major);
            offset = OBPMessage.SetUInt(ref aStream, offset, (uint)Minor);
            offset = OBPMessage.SetUInt(ref aStream, offset, User1);
            offset = OBPMessage.SetUInt(ref aStream, offset, User2);
            offset = OBPMessage.SetUInt(ref aStream, offset, PayloadLength);

            if (offset != OBPConstants.HeaderLength)
                throw new Exception("Size of serialized data doesn't match OB OBPConstants.HeaderLength");

            return offset;
        }

        /// <summary>
        /// Needs at least 24 bytes. All six fields are read before any validation. A wrong magic
        /// throws with UNKNOWN type and kind, while an oversized payload length throws with the
        /// decoded type and kind.
        /// </summary>
        public void Deserialize(byte[] aStream)
        {
            var offset = 0;

            offset += OBPMessage.GetUInt(aStream, offset, out uint magic);
            offset += OBPMessage.GetUInt(aStream, offset, out uint major);
            offset += OBPMessage.GetUInt(aStream, offset, out uint minor);
            offset += OBPMessage.GetUInt(aStream, offset, out _user1);
            offset += OBPMessage.GetUInt(aStream, offset, out _user2);
            offset += OBPMessage.GetUInt(aStream, offset, out _payloadLength);

            if (magic != OBPConstants.Magic)
            {
                throw new OBPDeserializationException(OBPMessageType.UNKNOWN, OBPMessageKind.UNKNOWN, "Bad Magic");
            }

            Major = (OBPMessageType)major;
            Minor = (OBPMessageKind)minor;

            if (PayloadLength > OBPConstants.MaxPayloadLength)
            {
                throw new OBPDeserializationException(Major, Minor, string.Format("PayloadLength > {0}", OBPConstants.MaxPayloadLength));
            }
        }

        public bool Equals(OBPMessageHeader anOther)
        {
            if (ReferenceEquals(this, anOther))
            {
                return true;
            }

            if (ReferenceEquals(anOther, null))
            {
                return false;
            }

            return (Major == anOther.Major) && (Minor == anOther.Minor) && (User1 == anOther.User1) && (User2 == anOther.User2);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OBPMessageHeader);
        }

        public override int GetHashCode()
        {
            return Major.GetHashCode() ^ Minor.GetHashCode() ^ User1.GetHashCode()
              ^ User2.GetHashCode();
        }
    }
}
