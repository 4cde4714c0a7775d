/*
 * Groups the distance, temperature and surface unit settings carried inside account preferences.
 */
namespace WellbeingMobile.Core.Models.Account
{
    public class MeasurementUnits
    {
        public DistanceMeasurementUnitType DistanceMeasurementUnit
        {
            get;
            set;
        }

        public TempMeasurementUnitType TempMeasurementUnit
        {
            get;
            set;
        }

        public SurfaceMeasurementUnitType SurfaceMeasurementUnit
        {
            get;
            set;
        }
    }
}
