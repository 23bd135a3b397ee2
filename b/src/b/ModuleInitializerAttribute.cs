using System;

namespace System.Runtime.CompilerServices
{
    // net48 lacks it; the compiler recognises it by name.  Compiled into each module.
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
