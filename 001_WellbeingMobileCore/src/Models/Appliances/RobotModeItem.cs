/*
 * Pairs one robot power mode with its display texts, including a separate description for the
 * disabled state.
 */
using System;
using WellbeingMobile.Core.Appliances;

namespace WellbeingMobile.Core.Models.Appliances
{
    public class RobotModeItem
    {
        public WellbeingRobotPowerModes Mode
        {
            get;
            set;
        }

        public String Title
        {
            get;
            set;
        }

        public String Description
        {
            get;
            set;
        }

        public String DisabledDescription
        {
            get;
            set;
        }
    }
}
