/*
 * Message whose whole payload is one UTF-8 string with no length prefix, so the payload length
 * equals the encoded byte count.
 */
namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public class OBPMessageText : OBPMessage
    {
        private string _text;

        public string Text
        {
            get => _text;
            // Setting Text replaces the declared payload length with the encoded size, which
            // exceeds the character count for non-ASCII text; a null Text throws during encoding.
            set
            {
                _text = value;
                var txtBin = StringToBytes(_text);
                PayloadSize = txtBin.Length;
            }
        }

        /// <summary>
        /// Leaves Text null and the payload empty until Text is set.
        /// </summary>
        public OBPMessageText(OBPMessageKind aKindOfMessage)
            : base(aKindOfMessage)
        {
            // do nothing
        }

        public OBPMessageText(OBPMessageHeader aHeader, byte[] aPayload)
            : base(aHeader, aPayload)
        {
        }

        public OBPMessageText(OBPMessageKind aKindOfMessage, string aText)
            : base(aKindOfMessage)
        {
            Text = aText;
        }
        protected override OBPMessageType GetInternalMessageType()
        {
            return OBPMessageType.Text;
        }

        protected override void DeserializePayload(byte[] aStream)
        {
            GetString(aStream, 0, out _text);
        }
        protected override void SerializePayload(ref byte[] aStream, int anOffset)
        {
            SetString(ref aStream, anOffset, _text, false);
        }
    }
}
