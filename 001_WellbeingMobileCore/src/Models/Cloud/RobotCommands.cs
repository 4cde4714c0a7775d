/*
 * Robot control commands: home, play, pause and stop; Home is zero.
 */
namespace WellbeingMobile.Core.Models.Cloud
{
    public enum RobotCommands
    {
        Home,
        Play,
        Pause,
        Stop
    }
}
