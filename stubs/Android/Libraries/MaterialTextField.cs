// Stands in for Google.Android.Material.TextField: the text input layout (hint, helper text, error, password toggle) and its edit text.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : EditText
    {
        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public TextInputEditText(Context context) : base(context) { }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class TextInputLayout : LinearLayout
    {
        bool _passwordVisible;
        string _hint, _helperText, _error;
        TextView _indicator;

        public TextInputLayout(Context context) : base(context) { }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        /// <summary>The label of the field, shown by the edit text inside while it is empty.</summary>
        public string Hint
        {
            get => _hint;
            set
            {
                _hint = value;
                if (EditText != null) EditText.Hint = value;
            }
        }

        public string HelperText
        {
            get => _helperText;
            set { _helperText = value; ShowIndicator(); }
        }

        /// <summary>The error shown under the field instead of the helper text; null or empty shows none.</summary>
        public string Error
        {
            get => _error;
            set { _error = value; ShowIndicator(); }
        }

        public bool PasswordVisibilityToggleEnabled { get; set; }

        public Typeface Typeface { get; set; }

        /// <summary>The edit text inside this layout, as on a phone the first one among its children.</summary>
        public EditText EditText
        {
            get
            {
                for (var i = 0; i < ChildCount; i++)
                    if (GetChildAt(i) is EditText edit) return edit;
                return null;
            }
        }

        /// <summary>The line under the field: the error if there is one, else the helper text.</summary>
        void ShowIndicator()
        {
            if (_indicator == null)
            {
                _indicator = new TextView(Context);
                AddView(_indicator);
            }
            _indicator.Text = string.IsNullOrEmpty(_error) ? _helperText : _error;
            _indicator.Visibility = string.IsNullOrEmpty(_indicator.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>What tapping the eye icon does: shows the password as text, or hides it again.</summary>
        public void PasswordVisibilityToggleRequested(bool shouldSkipAnimations)
        {
            if (!PasswordVisibilityToggleEnabled || EditText == null) return;
            _passwordVisible = !_passwordVisible;
            EditText.TransformationMethod = _passwordVisible ? null : PasswordTransformationMethod.Instance;
        }
    }
}
