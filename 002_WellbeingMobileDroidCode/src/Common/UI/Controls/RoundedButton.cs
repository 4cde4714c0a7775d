/*
 * Wraps an inflated button layout, chosen by a style attribute, in a RelativeLayout and adds a
 * loading spinner that replaces the label. XML attributes are read in two passes around Init. The
 * style is read before it, because Init inflates the layout for that style. The text is read after
 * it, because the Text setter needs the inflated button and spinner. Taps on the inner button are
 * forwarded as clicks of this control unless the spinner is showing or the button is disabled.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Debug = System.Diagnostics.Debug;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public class RoundedButton : RelativeLayout
    {
        /// <summary>
        /// Values match the integer read from the style attribute; the context-only constructor
        /// keeps the default, Primary.
        /// </summary>
        public enum ButtonStyle
        {
            Primary = 0,
            Secondary = 1,
            PrimaryInverted = 2,
            SecondaryDark = 3
        }
        
        #region Variables

        private const int                       ContentId = 7000001;

        private Context                         _context;
        private ConstraintLayout                _content;

        private Button                          _button;
        private ProgressBar                     _spinner;

        private ButtonStyle                     _buttonStyle;

        /// <summary>
        /// Label kept apart from the button's text so it can be restored after the spinner or
        /// HideText clears it.
        /// </summary>
        private string                          _text;

        /// <summary>
        /// False while the spinner is showing; checked by the forwarded click handler.
        /// </summary>
        private bool                            _clickEnabled = true;

        #endregion

        #region Constructors

        public RoundedButton(Context context) : base(context)
        {
            Init(context);
        }

        public RoundedButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            GetBeforeAttributes(context, attrs);

            Init(context);

            GetAfterAttributes(context, attrs);
        }

        public RoundedButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            GetBeforeAttributes(context, attrs);

            Init(context);

            GetAfterAttributes(context, attrs);
        }

        #endregion

        #region Properties

        public string                   Text
        {
            get => _text;
            set
            {
                _text = value;
                
                // Before Init finishes only the field is stored; while the spinner is visible the
                // new text waits for HideSpinner.
                if (_spinner == null || _button == null)
                {
                    return;
                }

                if (_spinner.Visibility == ViewStates.Gone)
                {
                    _button.Text = _text;
                }
            }
        }

        /// <summary>
        /// Reads and writes the inner button's state; the forwarded click handler checks it.
        /// </summary>
        public bool                     Enabled
        {
            get => _button.Enabled;
            set
            {
                if (_button == null)
                {
                    return;
                }

                _button.Enabled = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Blocks forwarded clicks and blanks the label while loading; the text itself stays in
        /// _text.
        /// </summary>
        public void ShowSpinner()
        {
            _clickEnabled = false;

            _spinner.Visibility = ViewStates.Visible;

            _button.Text = string.Empty;
        }

        public void HideSpinner()
        {
            _clickEnabled = true;

            _spinner.Visibility = ViewStates.Gone;

            _button.Text = _text;
        }

        /// <summary>
        /// Does nothing while the spinner is visible, so a loading button keeps its label hidden.
        /// </summary>
        public void ShowText()
        {
            if (_spinner.Visibility == ViewStates.Visible)
            {
                return;
            }

            _button.Text = _text;
        }

        public void HideText()
        {
            _button.Text = string.Empty;
        }

        #endregion

        private void GetBeforeAttributes(Context context, IAttributeSet attrs)
        {
            // Index 0 of the RoundedButton styleable holds the style; if it has no value,
            // _buttonStyle stays Primary. Exceptions are swallowed and the array is recycled in
            // every case.
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.RoundedButton, 0, 0);

            try
            {
                if (a.HasValue(0))
                {
                    _buttonStyle = (ButtonStyle)a.GetInt(0, 0);
                }
            }
            catch
            {
            }
            finally
            {
                a.Recycle();
            }
        }

        private void GetAfterAttributes(Context context, IAttributeSet attrs)
        {
            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.RoundedButton, 0, 0);

            try
            {
                // Index 1 holds the text; setting it through Text puts it on the button, since the
                // spinner is Gone right after Init.
                if (a.HasValue(1))
                {
                    Text = a.GetString(1);
                }
            }
            catch
            {
            }
            finally
            {
                a.Recycle();
            }
        }

        private void Init(Context context)
        {
            _context = context;

            LayoutInflater inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);

            // One layout resource per style; each must be a ConstraintLayout containing views with
            // the ids Button and Spinner.
            switch (_buttonStyle)
            {
                case ButtonStyle.Primary:
                    _content = inflater.Inflate(Resource.Layout.rounded_button_primary, null) as ConstraintLayout;
                    break;
                
                case ButtonStyle.Secondary:
                    _content = inflater.Inflate(Resource.Layout.rounded_button_secondary, null) as ConstraintLayout;
                    break;

                case ButtonStyle.PrimaryInverted:
                    _content = inflater.Inflate(Resource.Layout.rounded_button_primary_inverted, null) as ConstraintLayout;
                    break;

                case ButtonStyle.SecondaryDark:
                    _content = inflater.Inflate(Resource.Layout.rounded_button_secondary_dark, null) as ConstraintLayout;
                    break;
            }

            _content.Id = ContentId;
            
            var contentParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            // Aligning to all four parent edges stretches the content to this layout's size.
            contentParams.AddRule(LayoutRules.AlignParentStart);
            contentParams.AddRule(LayoutRules.AlignParentTop);
            contentParams.AddRule(LayoutRules.AlignParentEnd);
            contentParams.AddRule(LayoutRules.AlignParentBottom);

            _content.LayoutParameters = contentParams;

            AddView(_content);

            _button = _content.FindViewById<Button>(Resource.Id.Button);

            // Forwards the inner button's tap to this view's PerformClick, so handlers attached to
            // RoundedButton receive it, unless the spinner is blocking clicks or Enabled is false.
            _button.Click += (s, e) =>
                                 {
                                     if (!_clickEnabled)
                                     {
                                         return;
                                     }

                                     if (!Enabled)
                                     {
                                         return;
                                     }

                                     this.PerformClick();
                                 };

            _spinner = _content.FindViewById<ProgressBar>(Resource.Id.Spinner);

            // Hidden at start, so the Text setter and ShowText show the label until ShowSpinner is
            // called.
            _spinner.Visibility = ViewStates.Gone;
        }
    }
}
