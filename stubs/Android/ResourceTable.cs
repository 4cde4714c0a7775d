// Stands in for the Android resource system: the app's generated Resource ids and its Resources/ folder (values, layouts, menus).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    sealed class ResourceTable
    {
        static readonly Dictionary<string, string> TypeToClass = new Dictionary<string, string>
        {
            ["string"] = "String", ["dimen"] = "Dimension", ["color"] = "Color", ["drawable"] = "Drawable", ["layout"] = "Layout", ["id"] = "Id",
            ["style"] = "Style", ["attr"] = "Attribute", ["mipmap"] = "Mipmap", ["font"] = "Font", ["menu"] = "Menu", ["integer"] = "Integer",
            ["bool"] = "Boolean", ["array"] = "Array", ["anim"] = "Animation", ["animator"] = "Animator", ["raw"] = "Raw", ["xml"] = "Xml", ["plurals"] = "Plurals"
        };
        readonly Type _resourceClass;
        readonly string _resDir;
        readonly bool _framework;
        readonly Dictionary<string, Dictionary<string, int>> _ids = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<int, (string Type, string Name)> _names = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string Type, string Name), string> _values = new Dictionary<(string, string), string>();
        readonly Dictionary<string, string[]> _arrays = new Dictionary<string, string[]>();
        readonly Dictionary<string, Dictionary<string, int>> _enums = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, string> _files = new Dictionary<string, string>();

        public ResourceTable(Type resourceClass, string resDir, bool framework)
        {
            _resourceClass = resourceClass;
            _resDir = resDir;
            _framework = framework;
            if (resourceClass != null) ReadIds(resourceClass);
            if (resDir != null && Directory.Exists(resDir)) ReadFolder(resDir);
        }

        public static ResourceTable Framework { get; } = CreateFramework();
        static ResourceTable CreateFramework()
        {
            var t = new ResourceTable(null, null, true);
            // The framework table holds only these dimensions, three colours and the platform's id
            // constants. These dimensions are fixed values, while Android reads them from the
            // device's own framework resources, where they can differ.
            t.Add("dimen", "navigation_bar_height", Android.Resource.Dimension.NavigationBarHeight);
            t.Add("dimen", "status_bar_height", Android.Resource.Dimension.StatusBarHeight);
            t._values[("dimen", "navigation_bar_height")] = "48dp";
            t._values[("dimen", "status_bar_height")] = "24dp";
            t._values[("color", "white")] = "#ffffffff";
            t._values[("color", "black")] = "#ff000000";
            t._values[("color", "transparent")] = "#00000000";
            foreach (var f in typeof(Android.Resource.Id).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)) t.Add("id", char.ToLowerInvariant(f.Name[0]) + f.Name.Substring(1), (int)f.GetRawConstantValue());
            return t;
        }

        void Add(string type, string name, int id)
        {
            if (!_ids.TryGetValue(type, out var d)) _ids[type] = d = new Dictionary<string, int>();
            d[name] = id;
            if (!_names.ContainsKey(id)) _names[id] = (type, name);
        }

        // The app's Resource class (as Xamarin generates it): a type named Resource with a nested Layout class.
        public static Type FindResourceClass(Assembly preferred)
        {
            bool IsResource(Type t) => t.Name == "Resource" && t.Namespace != "Android" && t.GetNestedType("Layout", BindingFlags.Public | BindingFlags.NonPublic) != null;
            Type[] TypesOf(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } }
            return TypesOf(preferred).FirstOrDefault(IsResource)
                ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(ResourceTable).Assembly).SelectMany(TypesOf).FirstOrDefault(IsResource);
        }

        // As the Xamarin build does at start-up: the libraries' Resource classes (static, not const, fields) take the app's ids.
        public static void UpdateLibraryIds(Type appResource)
        {
            if (appResource == null) return;
            Type[] TypesOf(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } }
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            foreach (var library in AppDomain.CurrentDomain.GetAssemblies().Where(a => a != appResource.Assembly).SelectMany(TypesOf).Where(t => t.Name == "Resource" && t != appResource && t.Namespace != "Android"))
                foreach (var nested in library.GetNestedTypes(flags))
                {
                    var appNested = appResource.GetNestedType(nested.Name, flags);
                    if (appNested == null) continue;
                    foreach (var f in nested.GetFields(flags).Where(f => !f.IsLiteral && !f.IsInitOnly && f.FieldType == typeof(int)))
                        if (appNested.GetField(f.Name, flags) is FieldInfo appField && appField.FieldType == typeof(int)) f.SetValue(null, appField.GetValue(null));
                }
        }

        void ReadIds(Type resourceClass)
        {
            foreach (var kv in TypeToClass)
            {
                var nested = resourceClass.GetNestedType(kv.Value, BindingFlags.Public | BindingFlags.NonPublic);
                if (nested == null) continue;
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    if (f.FieldType == typeof(int)) Add(kv.Key, _framework ? char.ToLowerInvariant(f.Name[0]) + f.Name.Substring(1) : f.Name, (int)f.GetValue(null));
            }
        }

        void ReadFolder(string resDir)
        {
            foreach (var dir in Directory.GetDirectories(resDir))
            {
                var folder = System.IO.Path.GetFileName(dir);
                var type = folder.Split('-')[0];
                if (type == "values")
                {
                    // Only the unqualified values folder is read, so folders such as values-night
                    // or values-de are skipped; Android picks the values folder that best matches
                    // the device configuration.
                    if (folder != "values") continue;
                    foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal)) ReadValues(XDocument.Load(file));
                    continue;
                }
                foreach (var file in Directory.GetFiles(dir))
                {
                    var name = System.IO.Path.GetFileName(file);
                    var dot = name.IndexOf('.');
                    var entry = dot < 0 ? name : name.Substring(0, dot);
                    foreach (var key in new[] { type + "/" + entry, type + "/?" + entry.ToLowerInvariant() })
                        if (!_files.ContainsKey(key) || folder == type) _files[key] = file;
                }
            }
        }

        void ReadValues(XDocument doc)
        {
            if (doc.Root == null) return;
            foreach (var e in doc.Root.Elements())
            {
                var name = e.Attribute("name")?.Value;
                if (name == null) continue;
                switch (e.Name.LocalName)
                {
                    case "string": _values[("string", name)] = UnescapeString(e); break;
                    case "color": case "dimen": case "integer": case "bool": case "fraction": _values[(e.Name.LocalName, name)] = e.Value.Trim(); break;
                    case "item": _values[(e.Attribute("type")?.Value ?? "item", name)] = e.Value.Trim(); break;
                    case "string-array": case "array": case "integer-array": _arrays[name] = e.Elements("item").Select(i => UnescapeString(i)).ToArray(); break;
                    case "attr": ReadAttr(e); break;
                    case "declare-styleable": foreach (var a in e.Elements("attr")) ReadAttr(a); break;
                }
            }
        }

        void ReadAttr(XElement attr)
        {
            var name = attr.Attribute("name")?.Value;
            var values = attr.Elements().Where(x => x.Name.LocalName == "enum" || x.Name.LocalName == "flag").ToList();
            if (name == null || values.Count == 0) return;
            if (!_enums.TryGetValue(name, out var d)) _enums[name] = d = new Dictionary<string, int>();
            foreach (var v in values)
            {
                var raw = v.Attribute("value")?.Value ?? "0";
                d[v.Attribute("name")?.Value ?? ""] = raw.StartsWith("0x") ? int.Parse(raw.Substring(2), NumberStyles.HexNumber) : int.Parse(raw, CultureInfo.InvariantCulture);
            }
        }

        static string UnescapeString(XElement e)
        {
            var s = string.Concat(e.Nodes().Select(n => n is XText t ? t.Value : n.ToString()));
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\@", "@").Replace("\\?", "?");
        }

        // ---- names and ids ----

        public string TryEntryName(int id) => _names.TryGetValue(id, out var n) ? n.Name : Framework != this && Framework._names.TryGetValue(id, out n) ? n.Name : null;
        (string Type, string Name) Entry(int id)
        {
            if (_names.TryGetValue(id, out var n)) return n;
            if (!_framework && Framework._names.TryGetValue(id, out n)) return n;
            throw new Resources.NotFoundException("Unable to find resource ID #0x" + id.ToString("x"));
        }
        public string EntryName(int id) => Entry(id).Name;
        public string TypeName(int id) => Entry(id).Type;
        public string FullName(int id) { var e = Entry(id); return (_names.ContainsKey(id) && !_framework ? AndroidHost.PackageName : "android") + ":" + e.Type + "/" + e.Name; }

        public int Identifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            var colon = name.IndexOf(':');
            if (colon >= 0) { defPackage = name.Substring(0, colon); name = name.Substring(colon + 1); }
            var slash = name.IndexOf('/');
            if (slash >= 0) { defType = name.Substring(0, slash); name = name.Substring(slash + 1); }
            var table = defPackage == "android" && !_framework ? Framework : this;
            return defType != null && table._ids.TryGetValue(defType, out var d) && d.TryGetValue(name, out var id) ? id : 0;
        }

        // "@+id/x", "@id/x", "@layout/x", "@android:id/x" -> id (null when it is not a reference or unknown).
        public int? ReferenceId(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return null;
            var r = reference.Substring(1).TrimStart('+');
            var id = Identifier(r, null, null);
            return id == 0 ? (int?)null : id;
        }

        string RawValue(string type, int id)
        {
            var e = Entry(id);
            var table = _names.ContainsKey(id) ? this : Framework;
            if (table._values.TryGetValue((type, e.Name), out var v)) return v;
            throw new Resources.NotFoundException(type + " resource ID #0x" + id.ToString("x") + " (" + e.Name + ")");
        }

        public string Value(string type, int id) => Resolve(RawValue(type, id));

        string Resolve(string raw)
        {
            for (var depth = 0; raw != null && raw.StartsWith("@") && depth < 10; depth++)
            {
                var id = ReferenceId(raw) ?? throw new Resources.NotFoundException(raw);
                var e = Entry(id);
                var table = _names.ContainsKey(id) ? this : Framework;
                if (!table._values.TryGetValue((e.Type, e.Name), out raw)) throw new Resources.NotFoundException(e.Type + "/" + e.Name);
            }
            return raw;
        }

        public string String(int id)
        {
            if (Entry(id).Type != "string") throw new Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return Value("string", id);
        }

        public string[] StringArray(int id) => _arrays.TryGetValue(EntryName(id), out var a) ? a.Select(ResolveString).ToArray() : throw new Resources.NotFoundException("Array resource ID #0x" + id.ToString("x"));

        // A layout attribute's text: a literal, or a string reference (a missing string leaves the text empty, with a log line).
        public string ResolveString(string raw)
        {
            if (raw == null || !raw.StartsWith("@")) return raw?.Replace("\\n", "\n");
            try { return Resolve(raw); }
            catch (Resources.NotFoundException) { AndroidHost.Log("missing resource " + raw); return ""; }
        }

        public int Color(int id)
        {
            var e = Entry(id);
            var table = _names.ContainsKey(id) ? this : Framework;
            if (table._values.TryGetValue(("color", e.Name), out var raw)) return ColorValue(raw);
            var selector = table.FilePath("color", e.Name);
            if (selector != null) return SelectorDefault(XDocument.Load(selector));
            throw new Resources.NotFoundException("Color resource ID #0x" + id.ToString("x") + " (" + e.Name + ")");
        }

        int SelectorDefault(XDocument doc)
        {
            var items = doc.Root?.Elements().Where(x => x.Name.LocalName == "item").ToList() ?? new List<XElement>();
            // The default colour comes from the last item with no state_ attribute, or else the
            // last item. Android scans a selector in order and uses the first item whose states
            // match.
            var plain = items.LastOrDefault(i => !i.Attributes().Any(a => a.Name.LocalName.StartsWith("state_"))) ?? items.LastOrDefault();
            var color = plain?.Attribute(XName.Get("color", XmlAttributeSet.AndroidNs))?.Value;
            var value = color == null ? 0 : ColorValue(color);
            var alpha = plain?.Attribute(XName.Get("alpha", XmlAttributeSet.AndroidNs))?.Value;
            if (alpha != null && float.TryParse(Resolve(alpha), NumberStyles.Float, CultureInfo.InvariantCulture, out var af))
                value = (int)((uint)value & 0x00ffffff) | ((int)Math.Round(((uint)value >> 24) * af) << 24);
            return value;
        }

        public int ColorValue(string raw)
        {
            if (raw.StartsWith("@"))
            {
                var id = ReferenceId(raw) ?? throw new Resources.NotFoundException(raw);
                return Color(id);
            }
            // A theme attribute reference such as "?attr/x" gives 0 here (transparent black),
            // where Android resolves it through the current theme.
            if (raw.StartsWith("?")) return 0;
            var hex = raw.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            var v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6) v |= 0xff000000;
            return unchecked((int)v);
        }

        public float Dimension(int id) => DimensionPixels(Value("dimen", id));

        static readonly Regex DimensionPattern = new Regex(@"^\s*(-?[0-9]*\.?[0-9]+)\s*(dp|dip|sp|px|pt|in|mm)?\s*$");
        public float DimensionPixels(string value)
        {
            value = Resolve(value);
            var m = DimensionPattern.Match(value ?? "");
            if (!m.Success) throw new Resources.NotFoundException("Not a dimension: " + value);
            var number = float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            var dm = AndroidHost.Resources.DisplayMetrics;
            return m.Groups[2].Value switch
            {
                "dp" or "dip" => TypedValue.ApplyDimension(ComplexUnitType.Dip, number, dm),
                "sp" => TypedValue.ApplyDimension(ComplexUnitType.Sp, number, dm),
                "pt" => TypedValue.ApplyDimension(ComplexUnitType.Pt, number, dm),
                "in" => TypedValue.ApplyDimension(ComplexUnitType.In, number, dm),
                "mm" => TypedValue.ApplyDimension(ComplexUnitType.Mm, number, dm),
                _ => number
            };
        }

        // "match_parent"/"wrap_content"/a dimension -> layout size in pixels.
        public int LayoutSize(string value)
        {
            if (value == null) return Android.Views.ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent") return Android.Views.ViewGroup.LayoutParams.MatchParent;
            if (value == "wrap_content") return Android.Views.ViewGroup.LayoutParams.WrapContent;
            return (int)Math.Round(DimensionPixels(value));
        }

        public Drawable Drawable(int id)
        {
            var e = Entry(id);
            if (e.Type == "color") return new ColorDrawable(new Android.Graphics.Color(Color(id))) { ResourceId = id, ResourceName = e.Name };
            if (e.Type != "drawable" && e.Type != "mipmap") throw new Resources.NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
            var file = FilePath(e.Type, e.Name);
            // As on the phone, a <shape> drawable is a GradientDrawable.
            var d = file != null && file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && XDocument.Load(file).Root?.Name.LocalName == "shape" ? new Android.Graphics.Drawables.GradientDrawable() : new Drawable();
            d.ResourceId = id;
            d.ResourceName = e.Name;
            // For a PNG the intrinsic size is the file's own pixel width and height, read from its
            // header. Android scales a bitmap by the ratio of the device density to the density of
            // the folder it came from.
            if (file != null) { var (w, h) = ImageSize(file); d.IntrinsicWidth = w; d.IntrinsicHeight = h; }
            return d;
        }

        (int, int) ImageSize(string file)
        {
            try
            {
                if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                {
                    var b = new byte[24];
                    using (var s = File.OpenRead(file)) if (s.Read(b, 0, 24) < 24) return (-1, -1);
                    return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
                }
                if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                {
                    var root = XDocument.Load(file).Root;
                    var w = root?.Attribute(XName.Get("width", XmlAttributeSet.AndroidNs))?.Value;
                    var h = root?.Attribute(XName.Get("height", XmlAttributeSet.AndroidNs))?.Value;
                    if (w != null && h != null) return ((int)DimensionPixels(w), (int)DimensionPixels(h));
                }
            }
            catch (Exception) { }
            return (-1, -1);
        }

        public string FilePath(string type, string name) => _files.TryGetValue(type + "/" + name, out var f) || _files.TryGetValue(type + "/?" + name.ToLowerInvariant(), out f) ? f : null;

        public XDocument LoadXml(string type, int id)
        {
            var e = Entry(id);
            var path = FilePath(type, e.Name) ?? throw new Resources.NotFoundException(type + " resource " + e.Name + " (#0x" + id.ToString("x") + ") has no file under " + (_resDir ?? "Resources"));
            return XDocument.Load(path);
        }

        public XDocument LoadLayout(int id) => LoadXml("layout", id);

        // Styleable int[] -> attribute name per index, from the Styleable class (e.g. RoundedButton + RoundedButton_style = 0).
        public string[] StyleableAttributeNames(int[] attrs)
        {
            var names = new string[attrs?.Length ?? 0];
            if (attrs == null) return names;
            var styleable = _resourceClass?.GetNestedType("Styleable", BindingFlags.Public | BindingFlags.NonPublic);
            var field = styleable?.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(f => f.FieldType == typeof(int[]) && ReferenceEquals(f.GetValue(null), attrs));
            if (field != null)
            {
                foreach (var f in styleable.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    if (f.FieldType == typeof(int) && f.Name.StartsWith(field.Name + "_"))
                    {
                        var index = (int)f.GetValue(null);
                        if (index >= 0 && index < names.Length) names[index] = f.Name.Substring(field.Name.Length + 1);
                    }
            }
            for (var i = 0; i < names.Length; i++)
                if (names[i] == null && _names.TryGetValue(attrs[i], out var n) && n.Type == "attr") names[i] = n.Name;
            return names;
        }

        public int? EnumValue(string attrName, string raw)
        {
            if (attrName == null || !_enums.TryGetValue(attrName, out var d)) return null;
            var total = 0;
            foreach (var part in raw.Split('|'))
            {
                if (!d.TryGetValue(part.Trim(), out var v)) return null;
                total |= v;
            }
            return total;
        }
    }
}
