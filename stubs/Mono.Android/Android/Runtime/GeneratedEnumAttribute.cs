// Stand-in for Mono.Android: Android.Runtime.GeneratedEnumAttribute, which marks a parameter bound from a Java int constant.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Marks a parameter or return value whose enum was generated from Java int constants.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
