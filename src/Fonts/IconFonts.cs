/*
 * Exposes one-character strings as static fields. They are grouped into three-frame scan
 * animations for plain, Bluetooth, NFC and combined scanning, plus one empty frame and four single
 * icons.
 */
namespace MineTra.Fonts
{
    public class IconFonts
    {
        public IconFonts()
        {
        }

        /// <summary>
        /// These fields are static and not readonly, so any assignment changes the character for
        /// every reader. No instance is needed to use them.
        /// </summary>
        public static string ScanAnimationEmpty = "\uE948";
        public static string ScanAnimation_1 = "\uE91D";
        public static string ScanAnimation_2 = "\uE91E";
        public static string ScanAnimation_3 = "\uE91F";

        public static string ScanBluetoothAnimation_1 = "\uE93A";
        public static string ScanBluetoothAnimation_2 = "\uE93B";
        public static string ScanBluetoothAnimation_3 = "\uE93C";

        public static string ScanNfcAnimation_1 = "\uE93D";
        public static string ScanNfcAnimation_2 = "\uE93E";
        public static string ScanNfcAnimation_3 = "\uE93F";

        public static string ScanBluetoothNfcAnimation_1 = "\uE937";
        public static string ScanBluetoothNfcAnimation_2 = "\uE938";
        public static string ScanBluetoothNfcAnimation_3 = "\uE939";

        public static string NfcIcon = "\uE942";
        public static string BluetoothIcon = "\uE935";
        public static string MenuIcon = "\uE946";
        public static string GearIcon = "\uE924";
    }
}
