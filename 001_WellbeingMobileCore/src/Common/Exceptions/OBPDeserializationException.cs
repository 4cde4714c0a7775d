using System;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;

namespace WellbeingMobile.Core.Common.Exceptions
{
    /// <summary>
    /// An exception throughout the deserialization
    /// </summary>
    public class OBPDeserializationException : Exception
    {
        /// <summary>
        /// type of the message that failed currently deserialized
        /// </summary>
        public readonly OBPMessageType MessageType;

        /// <summary>
        /// Message kind that failed
        /// </summary>
        public readonly OBPMessageKind MessageKind;

        /// <summary>
        /// Keeps the message type and kind next to the reason, so a handler can tell which device
        /// message could not be read without parsing the text.
        /// </summary>
        public OBPDeserializationException(OBPMessageType aMessageType, OBPMessageKind aMessageKind, string aReason) : base(aReason)
        {
            MessageType = aMessageType;
            MessageKind = aMessageKind;
        }
    }
}
