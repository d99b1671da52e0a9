// Stand-in for Il2CppInterop, the bridge between managed mods and the game's Il2Cpp objects: an
// object base with a native Pointer, and the struct array wrapper that crosses to the engine.
using System;
using System.Threading;

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        static long _next;
        // A distinct value per object, as a native address would be.
        public IntPtr Pointer { get; internal set; } = NewPointer();
        internal static IntPtr NewPointer() => (IntPtr)Interlocked.Add(ref _next, 16);
    }
}

namespace Il2CppInterop.Runtime.InteropTypes.Arrays
{
    public sealed class Il2CppStructArray<T> where T : struct
    {
        readonly T[] _items;
        public Il2CppStructArray(T[] items) { _items = items; }
        public int Length => _items.Length;
        public T this[int i] => _items[i];
    }
}
