/*
 * Length-prefixed byte block used as a map value in OBP messages. On the wire it is a 4-byte
 * little-endian length followed by the bytes. Size reports that full footprint, DeserializeBlob
 * reads it back and SerializePayload writes it.
 */
using System;
namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public class OBPBlob : IOBPBlob
    {
        public byte[] ByteArray { get; set; }

        public int Size
        {
            get
            {
                if (ByteArray == null)
                {
                    return 0;
                }
                return sizeof(int) + ByteArray.Length;
            }
        }

        /// <summary>
        /// Returns the number of bytes consumed, so a 3-byte blob consumes 7. A length that is
        /// negative or runs past the end of the stream throws.
        /// </summary>
        public int DeserializeBlob(byte[] aStream, int anOffset)
        {
            anOffset += OBPMessage.GetInt(aStream, anOffset, out int blobLength);
            if (blobLength < 0 || blobLength > aStream.Length - anOffset)
            {
                throw new ArgumentOutOfRangeException(nameof(aStream), "Blob length exceeds the remaining payload");
            }
            ByteArray = new byte[blobLength];
            Array.Copy(aStream, anOffset, ByteArray, 0, blobLength);
            return Size;
        }

        /// <summary>
        /// Returns the new offset rather than a count; a null or empty array writes nothing.
        /// </summary>
        public int SerializePayload(ref byte[] aStream, int anOffset)
        {
            // Append String length to output stream
            var offset = anOffset;
            if (ByteArray != null && ByteArray.Length > 0)
            {
                offset = OBPMessage.SetInt(ref aStream, offset, ByteArray.Length);
                offset = OBPMessage.SetBytes(ref aStream, offset, ByteArray);
            }
            return offset;
        }

        public override string ToString()
        {
            OBPMessage.GetString(ByteArray, 0, out string aStr);
            return aStr;
        }

        public static OBPBlob FromString(string aString)
        {
            return new OBPBlob { ByteArray = OBPMessage.StringToBytes(aString) };
        }
    }
}
