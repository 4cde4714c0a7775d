/*
 * One entry of a robot timeline, holding three texts, a kind from Types and a state from States.
 * Equality compares all five properties by value.
 */
using System;
using WellbeingMobile.Core.Appliances;

namespace WellbeingMobile.Core.Models.Appliances
{
    public class RobotTimelineItem
    {
        public String Title
        {
            get;
            set;
        }

        public String SubTitle
        {
            get;
            set;
        }

        public String PowerTitle
        {
            get;
            set;
        }

        public Types Type
        {
            get;
            set;
        }

        public States State
        {
            get;
            set;
        }

        public enum Types
        {
            Start,
            Step,
            Finish
        }

        public enum States
        {
            Upcoming,
            Approaching,
            Current,
            Done,
            Aborted,
            Error,
            Active,
            DoneClickable,
            DoneWithErrors,
            DoneClickableWithErrors
        }

        #region Overrides

        /// <summary>
        /// A null argument or an argument of another type gives false. Strings compare by ordinal
        /// value, with two nulls counting as equal, and subclass instances are accepted through the
        /// as cast.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            var that = obj as RobotTimelineItem;

            if (that is null)
            {
                return false;
            }

            return that.Title == this.Title && that.SubTitle == this.SubTitle && that.PowerTitle == this.PowerTitle &&
                   that.Type == this.Type && that.State == this.State;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
