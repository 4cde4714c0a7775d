/*
 * Message type that carries only the 24-byte header, so its meaning rests on the header's kind and
 * user fields alone.
 */
namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    // class of messages with no payload, just header.
    public class OBPMessageHeaderOnly : OBPMessage
    {
        public OBPMessageHeaderOnly(OBPMessageKind aKindOfMessage) : base(aKindOfMessage)
        {
        }

        /// <summary>
        /// The null payload is never read, since this type's DeserializePayload ignores its input.
        /// </summary>
        public OBPMessageHeaderOnly(OBPMessageHeader aHeader) : base(aHeader, null)
        {
        }

        protected override void DeserializePayload(byte[] aStream)
        {
            // nothing to do
        }

        protected override OBPMessageType GetInternalMessageType()
        {
            return OBPMessageType.HeaderOnly;
        }

        protected override void SerializePayload(ref byte[] aStream, int anOffset)
        {
            // nothing to do
        }
    }
}
