// Stands in for Android.Content.Res, Android.Util and the framework's Android.Resource ids of the Mono.Android API.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Id
        {
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int List = 16908298;
            public const int Message = 16908299;
            public const int Text1 = 16908308;
            public const int Title = 16908310;
            internal const int DecorView = 16909999;
        }
        public sealed class Dimension
        {
            internal const int NavigationBarHeight = 17105000;
            internal const int StatusBarHeight = 17105001;
        }
    }
}

namespace Android.Content
{
    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public Android.OS.LocaleList Locales => new Android.OS.LocaleList(Locale);
        public float FontScale { get; set; } = 1f;
        public int ScreenWidthDp { get; set; }
        public int ScreenHeightDp { get; set; }
    }

    public class AssetManager : Java.Lang.Object
    {
        readonly string _root;
        internal AssetManager(string root) => _root = root;
        string PathOf(string fileName) => System.IO.Path.Combine(_root ?? "", fileName.Replace('/', System.IO.Path.DirectorySeparatorChar));
        public Stream Open(string fileName)
        {
            var path = PathOf(fileName);
            if (_root == null || !File.Exists(path)) throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
        public Stream Open(string fileName, Access accessMode) => Open(fileName);
        public string[] List(string path)
        {
            var dir = PathOf(path);
            return Directory.Exists(dir) ? Directory.EnumerateFileSystemEntries(dir).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
        }
        public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; DefaultColor = colors.Length > 0 ? colors[colors.Length - 1] : 0; }
        internal ColorStateList(int color) : this(new[] { new int[0] }, new[] { color }) { }
        public int[][] States { get; }
        public int[] Colors { get; }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Color color) => new ColorStateList(color.ToArgb());
        public static ColorStateList ValueOf(int color) => new ColorStateList(color);
        /// <summary>
        /// Both arguments are ignored here and the last color is returned. Android picks the color
        /// of the first state spec that the state set matches, and otherwise returns defaultColor.
        /// </summary>
        public int GetColorForState(int[] stateSet, int defaultColor) => DefaultColor;
        public override string ToString() => new Color(DefaultColor).ToString();
    }

    public class TypedArray : Java.Lang.Object
    {
        readonly Resources _res;
        readonly string[] _names;
        readonly XmlAttributeSet _attrs;
        internal TypedArray(Resources res, IAttributeSet set, int[] attrs)
        {
            _res = res;
            _attrs = set as XmlAttributeSet;
            _names = res.Table.StyleableAttributeNames(attrs);
        }
        string Raw(int index) => index >= 0 && index < _names.Length && _names[index] != null ? _attrs?.GetValueByLocalName(_names[index]) : null;
        public int Length() => _names.Length;
        public bool HasValue(int index) => Raw(index) != null;
        public string GetString(int index) { var r = Raw(index); return r == null ? null : _res.Table.ResolveString(r); }
        public Java.Lang.ICharSequence GetText(int index) { var s = GetString(index); return s == null ? null : new Java.Lang.String(s); }
        public int GetInt(int index, int defValue)
        {
            var r = Raw(index);
            if (r == null) return defValue;
            if (int.TryParse(r, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v)) return v;
            if (r.StartsWith("0x") && int.TryParse(r.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return v;
            var e = _res.Table.EnumValue(_names[index], r);
            return e ?? throw new Java.Lang.NumberFormatException(r);
        }
        public int GetInteger(int index, int defValue) => GetInt(index, defValue);
        public bool GetBoolean(int index, bool defValue) { var r = Raw(index); return r == null ? defValue : _res.Table.ResolveString(r) == "true"; }
        public float GetFloat(int index, float defValue) { var r = Raw(index); return r == null ? defValue : float.Parse(_res.Table.ResolveString(r), CultureInfo.InvariantCulture); }
        public float GetDimension(int index, float defValue) { var r = Raw(index); return r == null ? defValue : _res.Table.DimensionPixels(_res.Table.ResolveString(r)); }
        /// <summary>
        /// Math.Round rounds halves to even and lets a small positive size become 0, so 2.5 gives 2
        /// and 0.4 gives 0. Android rounds halves up and keeps any non-zero size at least one
        /// pixel.
        /// </summary>
        public int GetDimensionPixelSize(int index, int defValue) { var r = Raw(index); return r == null ? defValue : (int)Math.Round(GetDimension(index, defValue)); }
        public int GetColor(int index, int defValue) { var r = Raw(index); return r == null ? defValue : _res.Table.ColorValue(r); }
        public int GetResourceId(int index, int defValue) { var r = Raw(index); return r == null ? defValue : _res.Table.ReferenceId(r) ?? defValue; }
        public Drawable GetDrawable(int index) { var id = GetResourceId(index, 0); return id == 0 ? null : _res.GetDrawable(id, null); }
        /// <summary>
        /// This does nothing here, while Android throws RuntimeException when an array is recycled
        /// twice.
        /// </summary>
        public void Recycle() { }
    }

    public class Resources : Java.Lang.Object
    {
        internal Resources(ResourceTable table, AssetManager assets, bool framework)
        {
            Table = table;
            Assets = assets;
            _framework = framework;
        }
        readonly bool _framework;
        internal ResourceTable Table { get; }
        public AssetManager Assets { get; }
        public static Resources System => AndroidHost.SystemResources;
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();
        internal Theme CurrentTheme { get; } = new Theme();
        public Theme NewTheme() => new Theme();

        public string GetString(int id) => Table.String(id);
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Java.Lang.String.Format(Table.String(id), formatArgs);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(Table.String(id));
        public string[] GetStringArray(int id) => Table.StringArray(id);
        public Color GetColor(int id) => new Color(Table.Color(id));
        /// <summary>
        /// The theme argument is ignored here, as it is in the other overloads that take a theme.
        /// </summary>
        public Color GetColor(int id, Theme theme) => new Color(Table.Color(id));
        public ColorStateList GetColorStateList(int id) => ColorStateList.ValueOf(Table.Color(id));
        public ColorStateList GetColorStateList(int id, Theme theme) => ColorStateList.ValueOf(Table.Color(id));
        public float GetDimension(int id) => Table.Dimension(id);
        /// <summary>
        /// A small positive value rounds up to 1, as on Android, but a small negative value gives 0
        /// here where Android gives -1. For -0.3, (int)(-0.3 + 0.5) is (int)0.2, which is 0.
        /// </summary>
        public int GetDimensionPixelSize(int id) { var v = Table.Dimension(id); var r = (int)(v + 0.5f); return r == 0 && v > 0 ? 1 : r; }
        public int GetDimensionPixelOffset(int id) => (int)Table.Dimension(id);
        public int GetInteger(int id) => int.Parse(Table.Value("integer", id), CultureInfo.InvariantCulture);
        public bool GetBoolean(int id) => Table.Value("bool", id) == "true";
        public Drawable GetDrawable(int id) => Table.Drawable(id);
        public Drawable GetDrawable(int id, Theme theme) => Table.Drawable(id);
        public int GetIdentifier(string name, string defType, string defPackage) => Table.Identifier(name, defType, defPackage);
        public string GetResourceName(int id) => Table.FullName(id);
        public string GetResourceEntryName(int id) => Table.EntryName(id);
        public string GetResourceTypeName(int id) => Table.TypeName(id);
        internal string NameOf(int id) => Table.TryEntryName(id) ?? id.ToString();

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// This does nothing, so in this stub a style never reaches a theme.
            /// </summary>
            public void ApplyStyle(int resId, bool force) { }
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet : Java.Lang.IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int IdAttributeResourceValue(int defaultValue);
        string StyleAttribute { get; }
    }

    // The attributes of one element of a layout XML file.
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<XAttribute> _attributes;
        internal XmlAttributeSet(XElement element, Android.Content.Res.ResourceTable table)
        {
            Element = element;
            Table = table;
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }
        public XElement Element { get; }
        internal Android.Content.Res.ResourceTable Table { get; }
        public int AttributeCount => _attributes.Count;
        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => _attributes[index].Value;
        public string GetAttributeValue(string namespaceUri, string name) =>
            (namespaceUri == null ? _attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName == "") : _attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName == namespaceUri))?.Value;
        public string GetValueByLocalName(string name) => _attributes.FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        public string GetAndroid(string name) => GetAttributeValue(AndroidNs, name);
        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue) { var v = GetAttributeValue(namespaceUri, attribute); return v == null ? defaultValue : Table.ReferenceId(v) ?? defaultValue; }
        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue) { var v = GetAttributeValue(namespaceUri, attribute); return v != null && int.TryParse(v, out var i) ? i : defaultValue; }
        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue) { var v = GetAttributeValue(namespaceUri, attribute); return v == null ? defaultValue : v == "true"; }
        public int IdAttributeResourceValue(int defaultValue) { var v = GetAndroid("id"); return v == null ? defaultValue : Table.ReferenceId(v) ?? defaultValue; }
        public string StyleAttribute => _attributes.FirstOrDefault(a => a.Name.LocalName == "style" && a.Name.NamespaceName == "")?.Value;
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 3f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xxhigh;
        public float ScaledDensity { get; set; } = 3f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2340;
        public float Xdpi { get; set; } = 480f;
        public float Ydpi { get; set; } = 480f;
    }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Px => value,
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => 0
        };
    }

    public static class Log
    {
        /// <summary>
        /// These return 0 after logging, while Android's Log methods return the number of bytes
        /// written.
        /// </summary>
        public static int Debug(string tag, string msg) { AndroidHost.Log("D/" + tag + ": " + msg); return 0; }
        public static int Info(string tag, string msg) { AndroidHost.Log("I/" + tag + ": " + msg); return 0; }
        public static int Warn(string tag, string msg) { AndroidHost.Log("W/" + tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg) { AndroidHost.Log("E/" + tag + ": " + msg); return 0; }
        public static int Verbose(string tag, string msg) { AndroidHost.Log("V/" + tag + ": " + msg); return 0; }
    }
}
