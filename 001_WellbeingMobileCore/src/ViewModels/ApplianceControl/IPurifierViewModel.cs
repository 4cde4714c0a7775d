/*
 * Declares enumerations only, with no interface: a time grouping for values, the kinds of measured
 * value, and carbon and particle filter kinds for several purifier models.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Members run from the finest to the coarsest time bucket and take the implicit values 0 to 3,
    /// so Hour is the default of an unassigned field.
    /// </summary>
    public enum PurifierValueGrouping
    {
        Hour,
        Day,
        Month,
        Year
    }

    public enum PurifierValueType
    {
        PM1,
        PM2_5,
        PM10,
        TVOC,
        ECO2,
        Humidity,
        Temp,
        Dual
    }

    public enum PureA5CarbonFilterType
    {
        /// <summary>
        /// NotSet is value 0 in every filter enum here, so it is the default of any unassigned
        /// filter field.
        /// </summary>
        NotSet,
        Fresh
    }

    public enum PureA5ParticleFilterType
    {
        NotSet,
        Breeze,
        Clean,
        Care,
        Breathe
    }

    /// <summary>
    /// These two enums have the same members and numeric values as the pair above, but they are
    /// distinct types, so moving a value between them needs an explicit cast.
    /// </summary>
    public enum PureA7CarbonFilterType
    {
        NotSet,
        Fresh
    }

    public enum PureA7ParticleFilterType
    {
        NotSet,
        Breeze,
        Clean,
        Care,
        Breathe
    }

    public enum PureA9FilterType
    {
        NotSet,
        Breeze360,
        Clean360,
        Fresh360,
        Care360,
        Protect360,
        Breathe360
    }
}
