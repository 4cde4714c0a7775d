/*
 * A list of timeline items compared by content rather than by reference.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Appliances;

namespace WellbeingMobile.Core.Models.Appliances
{
    using System;

    public class RobotTimeline : List<RobotTimelineItem>
    {
        /// <summary>
        /// Equal only to another RobotTimeline with the same count and pairwise equal items in the
        /// same order. The same items in a different order are not equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is null || !(obj is RobotTimeline timeline))
            {
                return false;
            }

            if (timeline.Count != Count)
            {
                return false;
            }

            for (var idx = 0; idx < Count; idx++)
            {
                if (!this[idx].Equals(timeline[idx]))
                {
                    return false;
                }
            }

            return true;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
