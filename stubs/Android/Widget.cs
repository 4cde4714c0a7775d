// Stands in for Android.Widget of the Mono.Android API: text, buttons, images, layouts, lists, toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum ToastLength { Short = 0, Long = 1 }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14,
        CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21
    }

    public class TextView : View
    {
        string _text = "";
        Java.Lang.ICharSequence _formatted;
        IInputFilter[] _filters = new IInputFilter[0];
        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text { get => _text; set => SetTextCore(value, null); }
        public Java.Lang.ICharSequence TextFormatted { get => _formatted ?? new Java.Lang.String(_text); set => SetTextCore(value?.ToString(), value); }
        void SetTextCore(string value, Java.Lang.ICharSequence formatted)
        {
            value ??= "";
            foreach (var f in _filters)
            {
                var r = f.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannableString(""), 0, 0);
                if (r != null) value = r.ToString();
            }
            var old = _text;
            var before = new Java.Lang.String(old);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(before, 0, old.Length, value.Length));
            foreach (var w in _watchers.ToList()) w.BeforeTextChanged(before, 0, old.Length, value.Length);
            _text = value;
            _formatted = formatted != null && formatted.ToString() == value ? formatted : null;
            if (Selection > value.Length || this is EditText) Selection = value.Length;
            var now = new Java.Lang.String(value);
            OnTextChanged(now, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(now, 0, old.Length, value.Length));
            foreach (var w in _watchers.ToList()) w.OnTextChanged(now, 0, old.Length, value.Length);
            var editable = new SpannableStringBuilder(value);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in _watchers.ToList()) w.AfterTextChanged(editable);
        }
        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
        internal int Selection { get; set; }
        public void SetText(string text) => Text = text;
        // Id 0 is what GetIdentifier gives for a string missing here: as in layouts, the text stays empty, with a log line.
        public void SetText(int resid) { if (resid == 0) AndroidHost.Log("missing string resource"); Text = resid == 0 ? "" : Resources.GetString(resid); }
        /// <summary>
        /// The buffer type is ignored in this stub, unlike Android, which uses it to decide whether
        /// the stored text is spannable or editable.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;
        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);
        /// <summary>
        /// Append goes through the full replace path in this stub. Filters run on the whole string,
        /// and watchers see a change from 0 over the old length, unlike Android, which reports an
        /// insertion at the old end.
        /// </summary>
        public void Append(string text) => Text = _text + text;
        public int Length() => _text.Length;
        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);
        public bool OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public Color CurrentTextColorValue { get; private set; } = Color.Black;
        public int CurrentTextColor => CurrentTextColorValue.ToArgb();
        public ColorStateList TextColors { get; private set; }
        public void SetTextColor(Color color) { CurrentTextColorValue = color; TextColors = ColorStateList.ValueOf(color); }
        public void SetTextColor(ColorStateList colors) { TextColors = colors; CurrentTextColorValue = new Color(colors?.DefaultColor ?? 0); }
        /// <summary>
        /// The hint color is ignored in this stub, unlike Android, where it sets the color used to
        /// draw the hint text.
        /// </summary>
        public void SetHintTextColor(Color color) { }
        public float TextSize { get; set; } = 14 * 3f;
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public Typeface Typeface { get; set; }
        public TypefaceStyle TypefaceStyle { get; private set; }
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
        public int TextAppearance { get; private set; }
        /// <summary>
        /// Only the resource id is recorded in this stub, unlike Android, which applies the style's
        /// text color, size and typeface to the view.
        /// </summary>
        public void SetTextAppearance(int resId) => TextAppearance = resId;
        public void SetTextAppearance(Context context, int resId) => TextAppearance = resId;
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// Only MaxLines is set in this stub, unlike Android, where SetLines fixes both the minimum
        /// and the maximum line count to the given number.
        /// </summary>
        public void SetLines(int lines) => MaxLines = lines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public bool AllCaps { get; private set; }
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
        public IMovementMethod MovementMethod { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public bool LinksClickable { get; set; } = true;
        public Color HighlightColor { get; set; }
        public IInputFilter[] GetFilters() => _filters;
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];
        readonly Drawable[] _compound = new Drawable[4];
        public Drawable[] GetCompoundDrawables() => (Drawable[])_compound.Clone();
        public Drawable[] GetCompoundDrawablesRelative() => (Drawable[])_compound.Clone();
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { _compound[0] = left; _compound[1] = top; _compound[2] = right; _compound[3] = bottom; }
        /// <summary>
        /// No bounds are set on the drawables in this stub, unlike Android, where this overload
        /// sizes each drawable to its intrinsic width and height.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => SetCompoundDrawables(left, top, right, bottom);
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) =>
            SetCompoundDrawables(D(left), D(top), D(right), D(bottom));
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) => SetCompoundDrawablesWithIntrinsicBounds(start, top, end, bottom);
        Drawable D(int id) => id == 0 ? null : Resources.GetDrawable(id, null);
        public int CompoundDrawablePadding { get; set; }
        public override string ToString() => base.ToString() + " \"" + _text + "\"";
        protected internal override int ContentSize(bool width)
        {
            var lines = Math.Max(1, Math.Min(MaxLines, _text.Split('\n').Length));
            return width ? PaddingLeft + PaddingRight + (int)(_text.Split('\n').Max(l => l.Length) * TextSize * 0.55f) : PaddingTop + PaddingBottom + (int)(lines * TextSize * 1.25f);
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) => Focusable = FocusableInTouchMode = true;
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) => Focusable = FocusableInTouchMode = true;
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Focusable = FocusableInTouchMode = true;
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Focusable = FocusableInTouchMode = true;
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// A fresh copy of the text is built on each read in this stub. Edits to it never reach the
        /// view, unlike Android, which returns the view's live editable buffer.
        /// </summary>
        public IEditable EditableText => new SpannableStringBuilder(Text);
        public int SelectionStart => Selection;
        public int SelectionEnd => Selection;
        public void SetSelection(int index) { if (index < 0 || index > Length()) throw new Java.Lang.IndexOutOfBoundsException("setSpan (" + index + " ... " + index + ") ends beyond length " + Length()); Selection = index; }
        /// <summary>
        /// A range selection collapses to a single caret at stop in this stub, unlike Android,
        /// which selects from start to stop.
        /// </summary>
        public void SetSelection(int start, int stop) => SetSelection(stop);
        /// <summary>
        /// The caret is put at the end in this stub, unlike Android, which selects the whole text
        /// from 0 to its length.
        /// </summary>
        public void SelectAll() => Selection = Length();
    }

    public class CompoundButton : Button
    {
        bool _checked;
        IOnCheckedChangeListener _listener;
        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                OnCheckedChanged(value);
                _listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
        internal virtual void OnCheckedChanged(bool isChecked) { }
        public virtual void Toggle() => Checked = !Checked;
        /// <summary>
        /// True is always returned in this stub, unlike Android, which returns whether a click
        /// listener handled the click.
        /// </summary>
        public override bool PerformClick() { Toggle(); base.PerformClick(); return true; }
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;
        public ColorStateList ButtonTintList { get; set; }
        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
        public interface IOnCheckedChangeListener : Java.Lang.IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Switch(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ImageResource { get; private set; }
        public Drawable Drawable { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public virtual void SetImageResource(int resId) { ImageResource = resId; Drawable = resId == 0 ? null : Resources.GetDrawable(resId, null); }
        public virtual void SetImageDrawable(Drawable drawable) { ImageResource = 0; Drawable = drawable; }
        public virtual void SetImageBitmap(Bitmap bm) { ImageResource = 0; ImageBitmap = bm; Drawable = bm == null ? null : new BitmapDrawable(bm); }
        /// <summary>
        /// The URI is ignored in this stub and an empty drawable is shown, unlike Android, which
        /// loads the image from the URI.
        /// </summary>
        public void SetImageURI(Android.Net.Uri uri) { ImageResource = 0; Drawable = new Drawable(); }
        public ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(int color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(new Color(color), mode);
        public void ClearColorFilter() => ColorFilter = null;
        public ColorStateList ImageTintList { get; set; }
        public ScaleType CurrentScaleType { get; private set; } = ScaleType.FitCenter;
        public void SetScaleType(ScaleType scaleType) => CurrentScaleType = scaleType;
        public ScaleType GetScaleType() => CurrentScaleType;
        public bool AdjustViewBounds { get; set; }
        public int ImageAlpha { get; set; } = 255;
        protected internal override int ContentSize(bool width)
        {
            var size = width ? Drawable?.IntrinsicWidth ?? -1 : Drawable?.IntrinsicHeight ?? -1;
            return (width ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom) + (size >= 0 ? size : AndroidHost.WrapContentHeight);
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string _name;
            ScaleType(string name) => _name = name;
            public static readonly ScaleType Center = new ScaleType("CENTER");
            public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
            public static readonly ScaleType CenterInside = new ScaleType("CENTER_INSIDE");
            public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
            public static readonly ScaleType FitEnd = new ScaleType("FIT_END");
            public static readonly ScaleType FitStart = new ScaleType("FIT_START");
            public static readonly ScaleType FitXy = new ScaleType("FIT_XY");
            public static readonly ScaleType Matrix = new ScaleType("MATRIX");
            public override string ToString() => _name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) => Clickable = Focusable = true;
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) => Clickable = Focusable = true;
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Clickable = Focusable = true;
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) => Clickable = Focusable = true;
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class ProgressBar : View
    {
        int _progress, _max = 100, _min;
        // A plain progress bar is the indeterminate spinner; the horizontal style and seek bars show a value.
        public ProgressBar(Context context) : base(context) => Indeterminate = !(this is SeekBar);
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) => Indeterminate = !(this is SeekBar) && !((attrs as XmlAttributeSet)?.StyleAttribute?.Contains("Horizontal") ?? false);
        /// <summary>
        /// The style attribute argument is dropped in this stub, so a horizontal style given only
        /// through defStyleAttr still leaves the bar indeterminate, unlike Android, which applies
        /// that style.
        /// </summary>
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual int Max { get => _max; set { _max = value; if (_progress > value) SetProgressCore(value, false); } }
        public virtual int Min { get => _min; set { _min = value; if (_progress < value) SetProgressCore(value, false); } }
        public virtual int Progress { get => _progress; set => SetProgressCore(value, false); }
        /// <summary>
        /// The animate flag is ignored in this stub. Progress jumps straight to the value, unlike
        /// Android, which can animate the change.
        /// </summary>
        public void SetProgress(int progress, bool animate) => SetProgressCore(progress, false);
        internal void SetProgressCore(int value, bool fromUser)
        {
            value = Math.Max(_min, Math.Min(_max, value));
            if (value == _progress) return;
            _progress = value;
            OnProgressRefresh(value, fromUser);
        }
        internal virtual void OnProgressRefresh(int progress, bool fromUser) { }
        public bool Indeterminate { get; set; }
        public ColorStateList ProgressTintList { get; set; }
        public ColorStateList ProgressBackgroundTintList { get; set; }
        public ColorStateList IndeterminateTintList { get; set; }
        public Drawable ProgressDrawable { get; set; }
    }

    public class SeekBar : ProgressBar
    {
        IOnSeekBarChangeListener _listener;
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => _listener = l;
        public Drawable Thumb { get; set; }
        internal override void OnProgressRefresh(int progress, bool fromUser)
        {
            _listener?.OnProgressChanged(this, progress, fromUser);
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, fromUser));
        }
        // A user drag: start tracking, move to the value, stop tracking.
        internal void Drag(int value)
        {
            _listener?.OnStartTrackingTouch(this);
            StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            SetProgressCore(value, true);
            _listener?.OnStopTrackingTouch(this);
            StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }
        public interface IOnSeekBarChangeListener : Java.Lang.IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
        public class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar) => SeekBar = seekBar;
            public SeekBar SeekBar { get; }
        }
        public class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar) => SeekBar = seekBar;
            public SeekBar SeekBar { get; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        public Drawable Foreground { get; set; }
        /// <summary>
        /// Only margins are read from XML in this stub. layout_gravity is not parsed, so Gravity
        /// stays 0, unlike Android, which reads it into the child's layout params.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => FillMargins(new LayoutParams(0, 0), attrs);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) => Gravity = gravity;
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Orientation Orientation { get; set; }
        public float WeightSum { get; set; }
        protected internal override int ChildPosition(View child, bool horizontal) => StackedPosition(child, horizontal, Orientation == Orientation.Horizontal);
        protected internal override int? ChildShare(View child, bool width)
        {
            if ((Orientation == Orientation.Horizontal) != width || !(child.LayoutParameters is LayoutParams lp) || (lp.Weight <= 0 && (width ? lp.Width : lp.Height) != 0)) return null;
            var room = width ? Width - PaddingLeft - PaddingRight : Height - PaddingTop - PaddingBottom;
            float weights = 0;
            foreach (var c in Children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var cl = c.LayoutParameters as LayoutParams;
                room -= width ? (cl?.LeftMargin ?? 0) + (cl?.RightMargin ?? 0) : (cl?.TopMargin ?? 0) + (cl?.BottomMargin ?? 0);
                if (cl != null && (cl.Weight > 0 || (width ? cl.Width : cl.Height) == 0)) weights += Math.Max(cl.Weight, 0.0001f);
                else room -= width ? c.Width : c.Height;
            }
            return Math.Max(0, (int)(room * Math.Max(lp.Weight, 0.0001f) / (WeightSum > 0 ? WeightSum : weights)));
        }
        protected internal override int ContentSize(bool width)
        {
            if ((Orientation == Orientation.Horizontal) != width) return base.ContentSize(width);
            var last = Children.LastOrDefault(c => c.Visibility != ViewStates.Gone);
            if (last == null) return width ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
            var m = last.LayoutParameters as MarginLayoutParams;
            return (width ? last.Right + (m?.RightMargin ?? 0) + PaddingRight : last.Bottom + (m?.BottomMargin ?? 0) + PaddingBottom);
        }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        /// <summary>
        /// Apart from margins, only layout_weight is read from XML in this stub. layout_gravity is
        /// not parsed, unlike Android.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var lp = FillMargins(new LayoutParams(0, 0), attrs);
            if (attrs is XmlAttributeSet a && a.GetAndroid("layout_weight") is string w) lp.Weight = float.Parse(w, System.Globalization.CultureInfo.InvariantCulture);
            return lp;
        }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Orientation.Horizontal ? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) => Weight = weight;
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var lp = FillMargins(new LayoutParams(0, 0), attrs);
            // Only the sibling and parent rules listed below are read in this stub. Attributes
            // such as layout_alignTop, layout_alignBaseline or layout_alignLeft add no rule,
            // unlike Android, which parses every RelativeLayout rule.
            if (attrs is XmlAttributeSet a)
            {
                foreach (var (name, rule) in new[] { ("layout_below", LayoutRules.Below), ("layout_above", LayoutRules.Above), ("layout_toRightOf", LayoutRules.RightOf), ("layout_toEndOf", LayoutRules.EndOf), ("layout_toLeftOf", LayoutRules.LeftOf), ("layout_toStartOf", LayoutRules.StartOf) })
                    if (a.GetAndroid(name) is string v && a.Table.ReferenceId(v) is int id) lp.AddRule(rule, id);
                foreach (var (name, rule) in new[] { ("layout_alignParentBottom", LayoutRules.AlignParentBottom), ("layout_alignParentTop", LayoutRules.AlignParentTop), ("layout_alignParentRight", LayoutRules.AlignParentRight), ("layout_alignParentEnd", LayoutRules.AlignParentEnd), ("layout_alignParentLeft", LayoutRules.AlignParentLeft), ("layout_alignParentStart", LayoutRules.AlignParentStart), ("layout_centerInParent", LayoutRules.CenterInParent), ("layout_centerVertical", LayoutRules.CenterVertical), ("layout_centerHorizontal", LayoutRules.CenterHorizontal) })
                    if (a.GetAndroid(name) == "true") lp.AddRule(rule);
            }
            return lp;
        }
        protected internal override int ChildPosition(View child, bool horizontal)
        {
            if (!(child.LayoutParameters is LayoutParams lp)) return base.ChildPosition(child, horizontal);
            View Sibling(LayoutRules r) { var id = lp.GetRule(r); return id > 0 ? Children.FirstOrDefault(c => c.Id == id) : null; }
            if (horizontal)
            {
                if ((Sibling(LayoutRules.RightOf) ?? Sibling(LayoutRules.EndOf)) is View after) return after.Right + lp.LeftMargin;
                if (lp.GetRule(LayoutRules.AlignParentRight) != 0 || lp.GetRule(LayoutRules.AlignParentEnd) != 0) return Width - PaddingRight - lp.RightMargin - child.Width;
                if (lp.GetRule(LayoutRules.CenterInParent) != 0 || lp.GetRule(LayoutRules.CenterHorizontal) != 0) return (Width - child.Width) / 2;
                return PaddingLeft + lp.LeftMargin;
            }
            if (Sibling(LayoutRules.Below) is View below) return below.Bottom + lp.TopMargin;
            if (Sibling(LayoutRules.Above) is View above) return above.Top - lp.BottomMargin - child.Height;
            if (lp.GetRule(LayoutRules.AlignParentBottom) != 0) return Height - PaddingBottom - lp.BottomMargin - child.Height;
            if (lp.GetRule(LayoutRules.CenterInParent) != 0 || lp.GetRule(LayoutRules.CenterVertical) != 0) return (Height - child.Height) / 2;
            return PaddingTop + lp.TopMargin;
        }
        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) => _rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;
            public void RemoveRule(LayoutRules verb) => _rules.Remove(verb);
            public int GetRule(LayoutRules verb) => _rules.TryGetValue(verb, out var s) ? s : 0;
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Both smooth calls jump at once in this stub, unlike Android, which animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        /// <summary>
        /// This stub only scrolls to the top or bottom and always returns true, unlike Android,
        /// which also moves focus and returns whether the scroll happened.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(ScrollX, direction == FocusSearchDirection.Up ? 0 : Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height)); return true; }
        public bool FillViewport { get; set; }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// Both smooth calls jump at once in this stub, unlike Android, which animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(direction == FocusSearchDirection.Left ? 0 : Math.Max(0, (GetChildAt(0)?.Width ?? 0) - Width), ScrollY); return true; }
        public bool HorizontalScrollBarEnabled { get; set; }
    }

    public interface IAdapter : Java.Lang.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public event EventHandler DataSetChanged;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.FromValue(this[position]);
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public interface IOnItemClickListener : Java.Lang.IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    // A list built from a BaseAdapter: every item view is created, a tap on one raises the item click.
    public class ListView : AdapterView
    {
        IListAdapter _adapter;
        AdapterView.IOnItemClickListener _listener;
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old) old.DataSetChanged -= OnDataSetChanged;
                _adapter = value;
                if (_adapter is BaseAdapter b) b.DataSetChanged += OnDataSetChanged;
                Populate();
            }
        }
        public void SetOnItemClickListener(AdapterView.IOnItemClickListener listener) => _listener = listener;
        void OnDataSetChanged(object sender, EventArgs e) => Populate();
        void Populate()
        {
            RemoveAllViews();
            if (_adapter == null) return;
            for (var i = 0; i < _adapter.Count; i++)
            {
                var position = i;
                var view = _adapter.GetView(i, null, this);
                view.Click += (s, e) => PerformItemClick(view, position, _adapter.GetItemId(position));
                AddView(view);
            }
        }
        public bool PerformItemClick(View view, int position, long id)
        {
            _listener?.OnItemClick(this, view, position, id);
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return _listener != null || ItemClick != null;
        }
    }

    public class ListPopupWindow : Java.Lang.Object
    {
        readonly Context _context;
        IListAdapter _adapter;
        AdapterView.IOnItemClickListener _listener;
        ListView _list;
        public ListPopupWindow(Context context) => _context = context;
        public ListPopupWindow(Context context, IAttributeSet attrs) => _context = context;
        public View AnchorView { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Modal { get; set; }
        public bool IsShowing { get; private set; }
        public Drawable BackgroundDrawable { get; private set; }
        public ListView ListView => _list;
        public void SetAdapter(IListAdapter adapter) => _adapter = adapter;
        public void SetBackgroundDrawable(Drawable d) => BackgroundDrawable = d;
        public void SetOnItemClickListener(AdapterView.IOnItemClickListener listener) => _listener = listener;
        public event EventHandler ItemClick;
        public void Show()
        {
            _list = new ListView(_context);
            _list.SetOnItemClickListener(_listener);
            _list.Adapter = _adapter;
            IsShowing = true;
            AndroidHost.OpenWindow(new HostWindow("popup", _list, this, Dismiss));
            _list.DispatchAttached(true);
        }
        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.CloseWindow(this);
            _list.DispatchAttached(false);
        }
    }

    public class Toast : Java.Lang.Object
    {
        Toast(Context context, string text, ToastLength duration) { Context = context; Text = text; Duration = duration; }
        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(context, text?.ToString(), duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.Resources.GetString(resId), duration);
        public void SetText(string text) => Text = text;
        /// <summary>
        /// The duration is ignored when showing in this stub. Only the text is passed on, unlike
        /// Android, which keeps the toast up for a short or long time.
        /// </summary>
        public void Show() => AndroidHost.ShowToast(Text);
        /// <summary>
        /// Cancel does nothing in this stub, unlike Android, which hides a toast that is showing or
        /// stops one that is queued.
        /// </summary>
        public void Cancel() { }
    }

    public class VideoView : SurfaceView
    {
        Android.Media.MediaPlayer.IOnPreparedListener _prepared;
        public VideoView(Context context) : base(context) { }
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public VideoView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected VideoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string VideoPath { get; private set; }
        public bool IsPlaying { get; private set; }
        // No decoder here: the video counts as prepared as soon as its path is set.
        public void SetVideoPath(string path)
        {
            VideoPath = path;
            AndroidHost.MainLoop.Post(() => _prepared?.OnPrepared(new Android.Media.MediaPlayer()), 0, this);
        }
        public void SetVideoURI(Android.Net.Uri uri) => SetVideoPath(uri?.ToString());
        public void SetOnPreparedListener(Android.Media.MediaPlayer.IOnPreparedListener l) => _prepared = l;
        public void Start() => IsPlaying = VideoPath != null;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() => IsPlaying = false;
        /// <summary>
        /// Resume does nothing in this stub, unlike Android, which reopens the video after playback
        /// was stopped.
        /// </summary>
        public void Resume() { }
        /// <summary>
        /// The position is ignored in this stub, unlike Android, which seeks the video to the given
        /// millisecond.
        /// </summary>
        public void SeekTo(int msec) { }
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SurfaceView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Hour and Minute start at 0 in this stub, unlike Android, where a new TimePicker shows
        /// the current time.
        /// </summary>
        public int Hour { get; set; }
        public int Minute { get; set; }
        public void SetIs24HourView(Java.Lang.Boolean is24) => Is24HourView = is24?.BooleanValue() ?? false;
        public bool Is24HourView { get; private set; }
    }
}
