// Stands in for Android.Text (spans, filters, watchers), Android.Text.Method, Android.Text.Style and Android.Text.Format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Android.Text
{
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144, NumberVariationPassword = 16, TextFlagNoSuggestions = 524288 }

    public interface ISpanned : ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable { }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string _text;
        readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> _spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();
        public SpannableString(string source) => _text = source ?? "";
        /// <summary>
        /// The spans of a spanned source are dropped here and only its text is kept; Android's
        /// SpannableString copies the spans.
        /// </summary>
        public SpannableString(ICharSequence source) => _text = source?.ToString() ?? "";
        public IReadOnlyList<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> Spans => _spans;
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Start -1: the words to mark were not found, as when a string missing here stands as "[Key]"; like a missing string, logged and left out.
            if (start == -1) { Android.App.AndroidHost.Log("span over text not found left out"); return; }
            if (start < 0 || end > _text.Length || start > end) throw new IndexOutOfBoundsException("setSpan (" + start + " ... " + end + ") ends beyond length " + _text.Length);
            _spans.RemoveAll(s => s.What == what);
            _spans.Add((what, start, end, flags));
        }
        public void RemoveSpan(Java.Lang.Object what) => _spans.RemoveAll(s => s.What == what);
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) => _spans.Where(s => s.Start < end && s.End > start && (type == null || type.Type.IsInstanceOfType(s.What))).Select(s => s.What).ToArray();
        public int GetSpanStart(Java.Lang.Object tag) => _spans.Where(s => s.What == tag).Select(s => s.Start).DefaultIfEmpty(-1).First();
        public int GetSpanEnd(Java.Lang.Object tag) => _spans.Where(s => s.What == tag).Select(s => s.End).DefaultIfEmpty(-1).First();
        public char CharAt(int index) => _text[index];
        public int Length() => _text.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(_text.Substring(start, end - start));
        public override string ToString() => _text;
        public IEnumerator<char> GetEnumerator() => _text.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// This builder has no Append, Insert, Replace or Delete, so its text never changes after
    /// construction; Android's SpannableStringBuilder is editable text.
    /// </summary>
    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(ICharSequence s, int start, int count, int after);
        void OnTextChanged(ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) => Editable = editable;
        public IEditable Editable { get; }
    }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) => Max = max;
        public int Max { get; }
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = Max - (dest.Length() - (dend - dstart));
            // The cut falls at keep chars even inside a surrogate pair; Android's LengthFilter
            // steps back one char so that a pair is never split, and returns empty if nothing is
            // left.
            if (keep >= end - start) return null;
            return keep <= 0 ? new Java.Lang.String("") : source.SubSequenceFormatted(start, start + keep);
        }
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(ICharSequence str) => str == null || str.Length() == 0;
        public enum TruncateAt { None = -1, Start = 0, Middle = 1, End = 2, Marquee = 3 }
    }

    public class TextPaint : Paint
    {
        public TextPaint() { }
        public TextPaint(PaintFlags flags) : base(flags) { }
        public bool UnderlineText { get; set; }
        public int LinkColor { get; set; }
        public int BgColor { get; set; }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public interface ITransformationMethod : IJavaObject { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public LinkMovementMethod() { }
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public ScrollingMovementMethod() { }
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public HideReturnsTransformationMethod() { }
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
    }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public PasswordTransformationMethod() { }
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        protected ClickableSpan() { }
        public abstract void OnClick(View widget);
        /// <summary>
        /// Only turns underlining on; Android's ClickableSpan also sets the paint color to the
        /// paint's LinkColor.
        /// </summary>
        public override void UpdateDrawState(TextPaint ds) { ds.UnderlineText = true; }
    }

    public abstract class ReplacementSpan : CharacterStyle
    {
        protected ReplacementSpan() { }
        public abstract int GetSize(Paint paint, ICharSequence text, int start, int end, Paint.FontMetricsInt fm);
        public abstract void Draw(Canvas canvas, ICharSequence text, int start, int end, float x, int top, int y, int bottom, Paint paint);
        public override void UpdateDrawState(TextPaint tp) { }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) => ForegroundColor = color;
        public Color ForegroundColor { get; }
        public override void UpdateDrawState(TextPaint tp) => tp.Color = ForegroundColor;
    }

    public class UnderlineSpan : CharacterStyle
    {
        public override void UpdateDrawState(TextPaint tp) => tp.UnderlineText = true;
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(TypefaceStyle style) => Style = style;
        public TypefaceStyle Style { get; }
        /// <summary>
        /// Leaves the paint unchanged, so bold or italic never shows; Android's StyleSpan applies
        /// the style to the paint's typeface.
        /// </summary>
        public override void UpdateDrawState(TextPaint tp) { }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        // The stand-in phone uses the 24-hour clock unless the host says otherwise.
        public static bool Use24HourClock { get; set; } = true;
        /// <summary>
        /// The context is ignored; Android reads the user's 12- or 24-hour setting and falls back
        /// on the locale.
        /// </summary>
        public static bool Is24HourFormat(Context context) => Use24HourClock;
    }
}
