/*
 * Error bit flags whose values combine. For example, Filter_Door_Open | PM2_5_Too_High is 32 + 128
 * = 160, and None is no bit.
 */
using System;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [Flags]
    public enum HimalayaErrors
    {
        None = 0,
        PM2_5_Sensor_failure = 1,
        TVOC_Sensor_failure = 2,
        Temperature_Humidity_failure = 4,
        Fan_motor_lost_speed_or_stall = 8,
        Communication_error_between_Sensor_board_and_display_board = 16,
        Filter_Door_Open = 32,
        RFID_label_invalid = 64,
        PM2_5_Too_High = 128
    }
}
