/*
 * Event arguments carrying one value of any type, set only through the constructor.
 */
using System;

namespace WellbeingMobile.Core.Models.Cloud
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
