// Stand-in for Xamarin.Essentials: DevicePlatform, the operating system the app runs on.
namespace Xamarin.Essentials
{
    /// <summary>
    /// An operating system, compared by name.
    /// </summary>
    public readonly struct DevicePlatform
    {
        private readonly string m_Name;

        private DevicePlatform(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// Android.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        /// <summary>
        /// iOS.
        /// </summary>
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        /// <summary>
        /// True for the same operating system.
        /// </summary>
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.m_Name == right.m_Name;

        /// <summary>
        /// True for different operating systems.
        /// </summary>
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => left.m_Name != right.m_Name;

        /// <summary>
        /// True for a DevicePlatform of the same name.
        /// </summary>
        public override bool Equals(object obj) => obj is DevicePlatform other && other == this;

        /// <summary>
        /// The name's hash.
        /// </summary>
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;

        /// <summary>
        /// The name.
        /// </summary>
        public override string ToString() => m_Name ?? string.Empty;
    }
}
