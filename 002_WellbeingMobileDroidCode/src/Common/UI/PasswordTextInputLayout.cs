/*
 * Makes a text input layout that switches the password visibility toggle off and then on again
 * before it restores its saved state.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Google.Android.Material.TextField;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    // WB-534 - to work around a cross platform issue.
    // When the keyboard appears, the passwords fields jump.
    // Copied from here: https://github.com/material-components/material-components-android/issues/1046
    public class PasswordTextInputLayout : TextInputLayout
    {
        public PasswordTextInputLayout(Context context)
            : base(context)
        { }

        public PasswordTextInputLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }

        public PasswordTextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        { }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            try
            {
                // Turns the toggle off and on before the base restore. Any exception from these
                // steps or from the restore is discarded, and the view keeps whatever state it had
                // reached.
                PasswordVisibilityToggleEnabled = false;
                PasswordVisibilityToggleEnabled = true;
                base.OnRestoreInstanceState(state);
            }
            catch (Exception)
            {
            }
        }
    }
}
