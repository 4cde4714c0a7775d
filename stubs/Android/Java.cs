// Stands in for the Java.* part of the Mono.Android API (Java.Lang, Java.Util, Java.IO, Java.Interop).
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable { }
}

namespace Java.Lang
{
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

    public class Object : IJavaObject, Java.Interop.IJavaPeerable
    {
        static long _next;
        /// <summary>
        /// Handle here is a number from a process-wide counter that goes up with each new Object,
        /// not a JNI reference as in Mono.Android, so it only tells instances apart.
        /// </summary>
        readonly IntPtr _handle = new IntPtr(System.Threading.Interlocked.Increment(ref _next));
        public Object() { }
        /// <summary>
        /// Both arguments are ignored in this stub: the new Object gets its own counter handle,
        /// whereas Mono.Android wraps the given handle under the given ownership rule.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { }
        public IntPtr Handle => _handle;
        public bool IsDisposed { get; private set; }
        public void Dispose() { if (IsDisposed) return; IsDisposed = true; Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
        /// <summary>
        /// Class wraps the .NET type, so Name gives the .NET full name rather than the Java class
        /// name that Android returns.
        /// </summary>
        public virtual Class Class => new Class(GetType());
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(float value) => new Float(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => value is Integer i ? i.IntValue() : Convert.ToInt32(value?.ToString());
        public static explicit operator long(Object value) => value is Long l ? l.LongValue() : Convert.ToInt64(value?.ToString());
        public static explicit operator bool(Object value) => value is Boolean b ? b.BooleanValue() : bool.Parse(value?.ToString());
        public static explicit operator double(Object value) => Convert.ToDouble(value?.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        public static explicit operator float(Object value) => Convert.ToSingle(value?.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        public static Object FromValue(object value) => value switch
        {
            null => null,
            Object o => o,
            string s => new String(s),
            int i => new Integer(i),
            long l => new Long(l),
            bool b => new Boolean(b),
            double d => new Double(d),
            float f => new Float(f),
            _ => new JavaObjectWrapper(value)
        };
        public virtual object ToNetObject() => this;
    }

    public sealed class JavaObjectWrapper : Object
    {
        public JavaObjectWrapper(object value) => Value = value;
        public object Value { get; }
        public override object ToNetObject() => Value;
        public override string ToString() => Value?.ToString();
        public override bool Equals(object obj) => obj is JavaObjectWrapper w ? Equals(w.Value, Value) : Equals(obj, Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public class Class : Object
    {
        public Class(Type type) => Type = type;
        public Type Type { get; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);
    }

    public interface ICharSequence : IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public sealed class String : Object, ICharSequence, IComparable
    {
        readonly string _value;
        public String() : this("") { }
        public String(string value) => _value = value ?? "";
        public char CharAt(int index) => _value[index];
        public int Length() => _value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(_value.Substring(start, end - start));
        public override string ToString() => _value;
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public int CompareTo(object obj) => string.CompareOrdinal(_value, obj?.ToString());
        public override bool Equals(object obj) => obj is String s && s._value == _value || obj is string t && t == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override object ToNetObject() => _value;
        // Java format strings (%s, %d, %1$s, %%) as Android's getString(id, args) formats them.
        public static string Format(string format, params Object[] args)
        {
            var next = 0;
            return System.Text.RegularExpressions.Regex.Replace(format ?? "", @"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([a-zA-Z%])", m =>
            {
                var conv = m.Groups[5].Value;
                if (conv == "%") return "%";
                if (conv == "n") return "\n";
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                var arg = args != null && index < args.Length ? args[index]?.ToNetObject() : null;
                if ((conv == "f" || conv == "F") && arg is System.IConvertible c) return c.ToDouble(System.Globalization.CultureInfo.InvariantCulture).ToString("F" + (m.Groups[4].Success ? m.Groups[4].Value : "6"), System.Globalization.CultureInfo.InvariantCulture);
                return System.Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture) ?? "null";
            });
        }
    }

    public static class CharSequence
    {
        public static ICharSequence[] ArrayFromStringArray(string[] values) => Array.ConvertAll(values ?? new string[0], v => (ICharSequence)new String(v));
    }

    public sealed class Integer : Object
    {
        readonly int _value;
        public Integer(int value) => _value = value;
        public int IntValue() => _value;
        public static string ToHexString(int value) => value.ToString("x");
        /// <summary>
        /// A bad string throws System.FormatException from int.Parse, where Android throws
        /// Java.Lang.NumberFormatException.
        /// </summary>
        public static int ParseInt(string value) => int.Parse(value);
        public static Integer ValueOf(int value) => new Integer(value);
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i._value == _value;
        public override int GetHashCode() => _value;
        public override object ToNetObject() => _value;
    }

    public sealed class Long : Object
    {
        readonly long _value;
        public Long(long value) => _value = value;
        public long LongValue() => _value;
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Long l && l._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override object ToNetObject() => _value;
    }

    public sealed class Boolean : Object
    {
        readonly bool _value;
        public Boolean(bool value) => _value = value;
        public bool BooleanValue() => _value;
        public override string ToString() => _value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override object ToNetObject() => _value;
    }

    public sealed class Double : Object
    {
        readonly double _value;
        public Double(double value) => _value = value;
        public double DoubleValue() => _value;
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Double d && d._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override object ToNetObject() => _value;
    }

    public sealed class Float : Object
    {
        readonly float _value;
        public Float(float value) => _value = value;
        public float FloatValue() => _value;
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Float f && f._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public override object ToNetObject() => _value;
    }

    public static class Math
    {
        public static int Round(float value) => (int)System.Math.Floor(value + 0.5f);
        public static long Round(double value) => (long)System.Math.Floor(value + 0.5d);
    }

    public interface IRunnable : IJavaObject { void Run(); }

    public class Runnable : Object, IRunnable
    {
        readonly Action _handler;
        public Runnable() { }
        public Runnable(Action handler) => _handler = handler;
        public virtual void Run() => _handler?.Invoke();
    }

    public class Thread : Object
    {
        readonly Action _action;
        System.Threading.Thread _thread;
        public Thread(Action action) => _action = action;
        public Thread(IRunnable runnable) => _action = runnable.Run;
        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive as a normal
        /// Java thread would. A second Start call starts another thread instead of throwing.
        /// </summary>
        public void Start() { _thread = new System.Threading.Thread(() => _action()) { IsBackground = true }; _thread.Start(); }
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException() { }
        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException() { }
        public UnsupportedOperationException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException() { }
        public NumberFormatException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, "") { }
        public Locale(string language, string country) { Language = (language ?? "").ToLowerInvariant(); Country = (country ?? "").ToUpperInvariant(); }
        public string Language { get; }
        public string Country { get; }
        /// <summary>
        /// The locale is built from the .NET current culture, not the device's Java default. A
        /// culture name with no region, such as "en", gets "US". The invariant culture gives en_US.
        /// </summary>
        public static Locale Default
        {
            get
            {
                var c = System.Globalization.CultureInfo.CurrentCulture;
                var parts = c.Name.Split('-');
                return new Locale(parts.Length > 0 && parts[0] != "" ? parts[0] : "en", parts.Length > 1 ? parts[^1] : "US");
            }
        }
        public string ToLanguageTag() => Country == "" ? Language : Language + "-" + Country;
        public override string ToString() => Country == "" ? Language : Language + "_" + Country;
    }

    /// <summary>
    /// Negative indexes are stored and read back here, where Java's BitSet throws
    /// IndexOutOfBoundsException.
    /// </summary>
    public class BitSet : Java.Lang.Object
    {
        readonly HashSet<int> _bits = new HashSet<int>();
        public void Set(int index) => _bits.Add(index);
        public void Clear(int index) => _bits.Remove(index);
        public bool Get(int index) => _bits.Contains(index);
        public void Clear() => _bits.Clear();
    }
}

namespace Java.Util.Jar
{
    public class Attributes : Java.Lang.Object { }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }
}
