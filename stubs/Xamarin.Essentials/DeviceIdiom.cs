// Stand-in for Xamarin.Essentials: DeviceIdiom, the kind of device the app runs on.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A kind of device, compared by name.
    /// </summary>
    public readonly struct DeviceIdiom
    {
        private readonly string m_Name;

        private DeviceIdiom(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// A phone.
        /// </summary>
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        /// <summary>
        /// A tablet.
        /// </summary>
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        /// <summary>
        /// True for the same kind of device.
        /// </summary>
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.m_Name == right.m_Name;

        /// <summary>
        /// True for different kinds of device.
        /// </summary>
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => left.m_Name != right.m_Name;

        /// <summary>
        /// True for a DeviceIdiom of the same name.
        /// </summary>
        public override bool Equals(object obj) => obj is DeviceIdiom other && other == this;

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
