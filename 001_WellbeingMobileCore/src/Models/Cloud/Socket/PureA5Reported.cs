/*
 * Gives the A5 purifier exactly the A7 reported-state shape.
 */
namespace WellbeingMobile.Core.Models.Cloud.Socket
{
	public class PureA5Reported : PureA7Reported
	{
	}
}
