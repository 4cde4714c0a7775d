// Stands in for the Material library's resource ids that the app reaches (ids of views the library itself creates); as on a phone the host sets them to the app's values for the same names at start.
namespace Google.Android.Material
{
    public partial class Resource
    {
        public partial class Id
        {
            public static int design_bottom_sheet = 0x7f0c1001;
            public static int snackbar_text = 0x7f0c1002;
            public static int snackbar_action = 0x7f0c1003;
        }
    }
}
