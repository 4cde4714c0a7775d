/*
 * Wraps a colour string in a Color object through the FromString factory method.
 */
namespace WellbeingMobile.Core.Models
{
    public class Color
    {
        public string ColorString { get; private set; }

        public static Color FromString(string colorString)
        {
            return new Color
            {
                ColorString = colorString
            };
        }
    }
}
