/*
 * Turns translation keys into Android string resources at runtime by looking up constants on the
 * generated Resource.String class through reflection. When no matching resource exists, it falls
 * back to readable text instead of throwing. GetLocalizedTitleAndBody builds on GetI18NString by
 * appending suffixes, while GetFailReasonTexts looks up a title and body pair for a cloud error
 * value.
 */
using SytavioResources.Resx;
using System;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Resx;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    public static class LanguageHelpers
    {
        public static string GetI18NString(this Android.Content.Context aContext, string aTranslationKey)
        {
            try
            {
                // Resource field names cannot contain '/', so the segments are joined with '_',
                // e.g. "Settings/Account/Title" becomes "Settings_Account_Title".
                var keySegments = aTranslationKey.Split('/');
                var key = keySegments[0];
                for (int indx = 1; indx < keySegments.Length; indx++)
                {
                    key += "_" + keySegments[indx];
                }
                var type = typeof(Resource.String);
                // If no field has that name, GetField returns null and the next call throws; the
                // catch then returns the key unchanged.
                var field = type.GetField(key);
                var constantValue = field.GetRawConstantValue();
                int resource = (int)constantValue;
                return aContext.Resources.GetString(resource);
            } catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
                return aTranslationKey;
            }
        }

        public static string GetFormattedString(this Android.Content.Context aContext, int aResourceId, params object[] varArgs)
        {
            var format = aContext.GetString(aResourceId);
            // Throws FormatException if the resource text refers to a placeholder index beyond the
            // number of supplied arguments.
            return string.Format(format, varArgs);
        }

        public static void GetFailReasonTexts(this Android.Content.Context anActivity, ErrorMessage aReason, out string aTitle, out string aBody)
        {
            try
            {
                // The enum value's name is interpolated into the field name. A missing title or
                // body field throws, and the catch then assigns both out values.
                aTitle = anActivity.Resources.GetString((int)typeof(Resource.String).GetField($"CloudFailReason_{aReason}_Title").GetRawConstantValue());
                var title = anActivity.GetI18NString($"CloudFailReason_{aReason}_Title");
                aBody = anActivity.Resources.GetString((int)typeof(Resource.String).GetField($"CloudFailReason_{aReason}_Body").GetRawConstantValue());
            }
            catch
            {
                aTitle = "Parsing error";
                aBody = $"Could not parse: {aReason}";
            }
        }
        public static void GetLocalizedTitleAndBody(this Android.Content.Context aContext, string aMessage, out string aTitle, out string aBody)
        {
            // Any '/' in aMessage is turned into '_' by GetI18NString, and missing keys come back
            // as the raw key text.
            aTitle = aContext.GetI18NString($"{aMessage}_Title");
            aBody = aContext.GetI18NString($"{aMessage}_Message");
        }
    }
}
