/*
 * Adds no members to PureA7PurifierStatus; it is only a separate IApplianceTwin type.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
	public class PureA5PurifierStatus : PureA7PurifierStatus, IApplianceTwin
	{

	}
}
