/*
 * Groups typed persistence stores for strings, ints, bools, DateTime objects and string arrays.
 * Each store is a nested type of PersistanceHelper, and a method takes the JSON converters.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Common.Helpers
{
    public interface IPersistanceHelper
    {
        PersistanceHelper.PersistStrings Strings { get; set; }

        PersistanceHelper.PersistInts Ints { get; set; }

        PersistanceHelper.PersistBools Bools { get; set; }

        PersistanceHelper.PersistObject<DateTime> DateTimes { get; set; }

        PersistanceHelper.PersistArray<string> StringArray { get; set; }

        void SetConverters(IList<JsonConverter> someConverters);
    }
}
