/*
 * Stand-in for the Java and runtime glue of Mono.Android: Java.Lang.Object, Java.IO.File,
 * Java.Nio.ByteBuffer, Android.Runtime and Android.Util. Plain .NET objects, no Java VM.
 */
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    /// <summary>
    /// Dispose does nothing here; in Mono.Android it releases the object's Java peer reference.
    /// </summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        private ByteBuffer(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }

        public static ByteBuffer Wrap(byte[] data) => new ByteBuffer(data);
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }

    public static class Extensions
    {
        public static T? JavaCast<T>(this Java.Lang.Object? instance) where T : class => (T?)(object?)instance;
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public class SparseArray : Java.Lang.Object
    {
        private readonly List<Java.Lang.Object> _values = new List<Java.Lang.Object>();

        /// <summary>
        /// The key is ignored, so values stay in insertion order, whereas Android sorts them by key
        /// for ValueAt.
        /// </summary>
        public void Append(int key, Java.Lang.Object value) => _values.Add(value);

        public int Size() => _values.Count;

        public Java.Lang.Object? ValueAt(int index) => _values[index];
    }
}
