// Stands in for Android.Runtime of the Mono.Android API (JNI handle ownership, binding attributes, JavaCast).
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) => Name = name;
        public RegisterAttribute(string name, string signature, string connector) => Name = name;
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
        public bool Conditional { get; set; }
    }

    public interface IJavaObject : Java.Lang.IJavaObject { }

    public static class Extensions
    {
        /// <summary>
        /// Only a .NET cast here; Mono.Android's JavaCast checks the Java-side type and may return
        /// a new TResult wrapper.
        /// </summary>
        public static TResult JavaCast<TResult>(this Java.Lang.IJavaObject instance) where TResult : class, Java.Lang.IJavaObject => (TResult)(object)instance;
    }
}
