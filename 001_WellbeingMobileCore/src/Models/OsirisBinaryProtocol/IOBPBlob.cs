using System;

namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    /// <summary>
    /// Most complex payload type in the OBP, we don't know the size because we don't know what's being deserialized
    /// </summary>
    public interface IOBPBlob
  {
    /// <summary>
    /// Payload size in bytes, implementing this also means you follow a "if you know the size, you tell :)" rule
    /// </summary>
    public Int32 Size { get; }

    /// <summary>
    /// Extracts payload information from a raw stream
    /// </summary>
    /// <param name="aStream">raw input stream</param>
    /// <param name="anOffset">offset of payload data within the input stream</param>
    /// <returns>payload size in bytes</returns>
    /// <remarks>no exceptions are thrown in this method, bad raw data will result in uninitialized payload which will be ignored by the caller</remarks>
    public Int32 DeserializeBlob(Byte[] aStream, Int32 anOffset);

    /// <summary>
    /// Serializes the payload into an output raw byte stream
    /// </summary>
    /// <param name="aStream">raw output stream</param>
    /// <param name="anOffset">offset of payload data within the output stream</param>
    /// <returns>payload size in bytes</returns>
    /// <remarks>no exceptions are thrown in this method, assumption is payload was constructed with good data</remarks>
    public Int32 SerializePayload(ref Byte[] aStream, Int32 anOffset);
  }
}
