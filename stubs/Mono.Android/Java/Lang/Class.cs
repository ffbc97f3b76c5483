// Stand-in for Mono.Android: Java.Lang.Class, the Java class of a .NET type.
namespace Java.Lang
{
    /// <summary>
    /// Names the class of the objects a call asks for, e.g. the type of an intent's extra.
    /// </summary>
    public sealed class Class
    {
        private Class(System.Type type)
        {
            Type = type;
        }

        /// <summary>
        /// The .NET type this class stands for.
        /// </summary>
        public System.Type Type { get; }

        /// <summary>
        /// The class of the type.
        /// </summary>
        public static Class FromType(System.Type type)
        {
            return new Class(type);
        }
    }
}
