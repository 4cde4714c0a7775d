using System;

namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    // OBPMessage and OBPHeader Enums

  public enum OBPMessageKind : UInt32
  {
    /// <summary>
    /// Special debug value no message should have, if any message is sent to server, the default is changed the UNKNOWN.
    /// Also, any received messages with unknown Kind (but known size) is converted to OBPKind.UNKNOWN
    /// Header -> server
    /// </summary>
    UNKNOWN = 0,

    /// <summary>
    /// Ping message, no payload, expects a set status by server in the header, but no payload
    /// Header -> server
    /// </summary>
    PING = 1000,

    /// <summary>
    /// Response to a PING request
    /// Header -> server
    /// </summary>
    PONG = PING + 1,

    /// <summary>
    /// Requests a single valid address and certificate.
    /// Header - > server
    /// </summary>
    GET_ADDRESS_REQUEST = PING + 2,

    /// <summary>
    /// Requests a list of related networks, which will trigger a server response with the NETWORKS_LIST message, server also returns current SSID for setup
    /// Header - > server
    /// </summary>
    GET_NETWORKS_LIST = PING + 3,

    /// <summary>
    /// Pass information about the home wifi to the client, message not used at this moment
    /// Header - > server
    /// </summary>
    SET_HOME_WIFI_RESPONSE = PING + 4,

    /// <summary>
    /// Notify the robot, wifi information was setup and it should connect to a remote station
    /// Header - > server
    /// </summary>
    HOME_WIFI_SETUP_DONE = PING + 5,

    /// <summary>
    /// Response to SET_LOCAL_ROBOT_PASSWORD_REQUEST containing password hash
    /// Header - > server
    /// </summary>
    SET_LOCAL_ROBOT_PASSWORD_RESPONSE = PING + 6,

    /// <summary>
    /// Response to SET_ROBOT_CLOUDPASSWORD_REQUEST
    /// Header - > server
    /// </summary>
    SET_ROBOT_CLOUDPASSWORD_RESPONSE = PING + 7,

    /// <summary>
    /// Notifies client about the final step of setup
    /// Header - > server
    /// </summary>
    COMPLETE_SETUP_DONE = PING + 8,

    /// <summary>
    /// Response to a received LOCAL_ROBOT_PASSWORD_REQUEST request
    /// Header - > server
    /// </summary>
    LOCAL_ROBOT_PASSWORD_RESPONSE = PING + 9,

    /// <summary>
    /// Return single string containing firmware version
    /// </summary>
    GET_FIRMWARE_VERSION = PING + 10,

    /// <summary>
    /// Requests the robot to return its current nickname/friendly name
    /// </summary>
    GET_ROBOT_NAME_REQUEST = PING + 11,

    /// <summary>
    /// Requests the robot to return its current status
    /// </summary>
    GET_ROBOT_STATUS_REQUEST = PING + 12,

    /// <summary>
    /// Sent from robot at regular intervals, can be suppressed by send GET_ROBOT_NAME_REQUEST message with cool_down payload
    /// </summary>
    ROBOT_STATUS_EVENT = PING + 13,

    /// <summary>
    /// Used to tell the appliance to play or pause and command
    /// </summary>
    CLEANING_COMMAND_REQUEST = PING + 14,

    /// <summary>
    /// Response to CLEANING_COMMAND_REQUEST sent
    /// </summary>
    CLEANING_COMMAND_RESPONSE = PING + 15,

    /// <summary>
    /// Requests the robot to return its battery status
    /// </summary>
    GET_BATTERY_STATUS_REQUEST = PING + 16,

    /// <summary>
    /// Returns the battery level in percent
    /// </summary>
    BATTERY_STATUS_EVENT = PING + 17,

    /// <summary>
    /// Requst the robot to send the current schedule to the client
    /// </summary>
    GET_SCHEDULE_REQUEST = PING + 18,

    /// <summary>
    /// Message sent to the robot with the setting for Timezone
    /// </summary>
    SET_TIME_ZONE_RESPONSE = PING + 19,

    /// <summary>
    /// Message sent to request list of local messages from robot
    /// </summary>
    GET_MESSAGE_LIST_REQUEST = PING + 20,
        /// <summary>
    /// Message sent to acknowledge a message from the robot
    /// </summary>
    ACKNOWLEDGE_MESSAGE_REQUEST = PING + 21,
    /// <summary>
    /// Message sent by the robot in response to an acknowledge message
    /// </summary>
    ACKNOWLEDGE_MESSAGE_RESPONSE = PING + 22,
    /// <summary>
    /// Message to get the local robot settings
    /// </summary>
    GET_ROBOT_SETTINGS_REQUEST = PING + 23,
    /// <summary>
    /// Message sent by the centrino to set local robot settings
    /// </summary>
    SET_ROBOT_SETTINGS_RESPONSE = PING + 24,




    /// <summary>
    /// Clears home wifi settings of a Wifi and forces the robot to go into configuration mode
    /// Header - > server
    /// </summary>
    SET_HOME_WIFI_CLEAR_REQUEST = 2000,

    /// <summary>
    /// Network list payload - contains one JSON descriptor of a network and the SSID of the current network 
    /// Header - > server
    /// </summary>
    NETWORKS_LIST = SET_HOME_WIFI_CLEAR_REQUEST + 1,

    /// <summary>
    /// The robot sends this message in response to a cookie sign request from the app
    /// </summary>
    COOKIE_SIGN_RESPONSE = SET_HOME_WIFI_CLEAR_REQUEST + 2,

    /// <summary>
    /// Initial message sent by the server just after a connection, sets the state of the robot
    /// to factory (humidifier state = 0), it also informs the server about TLS availability
    /// </summary>
    HELLO = 3000,

    /// <summary>
    /// Requests the robot to update it's nickname/friendly name to the received value, if an invalid name is received, an empty name is returned
    /// </summary>
    SET_ROBOT_NAME_REQUEST = HELLO + 1,

    /// <summary>
    /// Robot sends this at regular intervals to the server, if requested by the client and when the robot itself changes the name
    /// </summary>
    ROBOT_NAME_EVENT = HELLO + 2,

    /// <summary>
    /// Clears cloud password for the robot and removes PoP UUID and PoP PIN headers, this forces the robot into POP mode;
    /// </summary>
    SET_ROBOT_CLOUDPASSWORD_CLEAR_REQUEST = HELLO + 3,

    /// <summary>
    /// Passes a new local appliance password to the server
    /// </summary>
    SET_LOCAL_ROBOT_PASSWORD_REQUEST = HELLO + 4,

    /// <summary>
    /// Response sent back by the server to a Local Robot Password request with a hash - needed on next connect
    /// </summary>
    LOCAL_ROBOT_PASSWORD = HELLO + 5,

    /// <summary>
    /// Sent by the app during a setup process to sign a cookie
    /// </summary>
    COOKIE_SIGN_REQUEST = HELLO + 6,

    /// <summary>
    /// Message sent by the client to set the timezone for the robot
    /// </summary>
    SET_TIME_ZONE_REQUEST = HELLO + 7,

    /// <summary>
    /// Message sent by the robot in response to a GET_MESSAGE_LIST_REQUEST or at timed interval
    /// </summary>
    MESSAGE_LIST_EVENT = HELLO + 8,
    /// <summary>
    /// Message sent by the centrino to get local robot settings
    /// </summary>
    ROBOT_SETTINGS_EVENT = HELLO + 9,
    /// <summary>
    /// Request counterpart to SET_ROBOT_SETTINGS_RESPONSE; values in the HELLO range stay
    /// contiguous, so new kinds go after this one.
    /// </summary>
    SET_ROBOT_SETTINGS_REQUEST = HELLO + 10,





    /// <summary>
    /// Message sent by the robot in response to a GET_FIRMWARE_VERSION request
    /// </summary>
    FIRMWARE_VERSION_RESPONSE = 4000,

    /// <summary>
    /// Response to a GET_ADDRESS_REQUEST
    /// Header - > appliance
    /// </summary>
    GET_ADDRESS_RESPONSE = FIRMWARE_VERSION_RESPONSE + 1,

    /// <summary>
    /// Sent by the appliance with its current schedule
    /// </summary>
    SCHEDULE_EVENT = 5000,
    /// <summary>
    /// Written as a literal rather than SCHEDULE_EVENT + 1, but it equals that value; kinds must
    /// stay unique because the wire carries only the number.
    /// </summary>
    SET_SCHEDULE_REQUEST = 5001,

    /// <summary>
    /// Kinds the message parser and the set-up states name. Their values are our own: each is
    /// distinct, so they can stand as case labels beside the kinds above.
    /// </summary>
    SOFTWARE_DOWNLOAD_REQUEST = 6000,
    SOFTWARE_VERSION_RESPONSE = SOFTWARE_DOWNLOAD_REQUEST + 1,
    SET_LOCAL_ENGINEER_CERTIFICATE_REQUEST = SOFTWARE_DOWNLOAD_REQUEST + 2,
    INITIATE_SOFTWARE_UPDATE_REQUEST = SOFTWARE_DOWNLOAD_REQUEST + 3,
    PROMOTE_OPERATOR_REQUEST = SOFTWARE_DOWNLOAD_REQUEST + 4,
    GET_SOFTWARE_VERSION_RESPONSE = SOFTWARE_DOWNLOAD_REQUEST + 5,
    PROMOTE_OPERATOR_RESPONSE = SOFTWARE_DOWNLOAD_REQUEST + 6,

    /// <summary>
    /// Header-only message that tells the appliance the app is leaving the set-up connection.
    /// </summary>
    PurifierDisconnectClient = SOFTWARE_DOWNLOAD_REQUEST + 7,
    ApplianceDisconnectClient = SOFTWARE_DOWNLOAD_REQUEST + 8
}

  // payloads are serialized as subset of protobuf payloads
  // should be backwards/forwards compatible - server requests without payloads are not impacted
  // caveat: raw byte data (blobs) needs to go last in the OBPMessage because payload size is inferred from total message size

  /// <summary>
  /// Payload types supported by the OBPMessage
  /// </summary>
  public enum OBPMessageType : UInt32
  {
    /// <summary>
    /// Debug type, should not show up in any message
    /// </summary>
    UNKNOWN = 0,

    /// <summary>
    /// Message has no payload, all information in the header
    /// </summary>
    HeaderOnly = 1,

    /// <summary>
    /// Text message, will deserialize into a string
    /// </summary>
    Text = 2,

    /// <summary>
    /// Serialized data corresponds to a map of integers
    /// </summary>
    IntIntMap = 3,

    /// <summary>
    /// Serialized data corresponds to binary data
    /// </summary>
    Blob = 4,

    /// <summary>
    /// String blob map
    /// </summary>
    StringBlobMap = 5,

    /// <summary>
    /// String string map
    /// </summary>
    StringStringMap = 6,

    /// <summary>
    /// An integer vector
    /// </summary>
    IntVector = 7,

    /// <summary>
    /// A float vector
    /// </summary>
    FloatVector = 8,

    /// <summary>
    /// An uint vector
    /// </summary>
    UIntVector = 9,

    /// <summary>
    /// An uint16 vector
    /// </summary>
    Int16Vector = 10
  }

  // OBPStatus enum holds all possible statuses that could be used in OBPHeader
  public enum OBPStatus : UInt32
  {
    /// <summary>
    /// Zero is not a member, so a header left at its default status matches neither OK nor NOT_OK.
    /// </summary>
    OK = 1,
    NOT_OK = 2
  }
}
