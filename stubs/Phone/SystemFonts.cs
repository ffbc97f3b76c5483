// Part of the phone (stubs/Phone), the stand-in for the Android phone: the fonts an Android system image
// keeps in /system/fonts (DroidSans, DroidSans-Bold), which apps read as plain files. The phone provides
// them from Debian's fonts-dejavu-core as links to the DejaVu Sans faces.
using System;
using System.IO;

namespace Phone
{
    /// <summary>
    /// Lays out /system/fonts as an Android phone has it, from the fonts installed on this machine.
    /// </summary>
    public static class SystemFonts
    {
        const string Folder = "/system/fonts";
        const string Source = "/usr/share/fonts/truetype/dejavu";

        static readonly string[,] s_Faces =
        {
            { "DroidSans.ttf", "DejaVuSans.ttf" },
            { "DroidSans-Bold.ttf", "DejaVuSans-Bold.ttf" },
        };

        /// <summary>Links each missing system font to its DejaVu face; says so on standard error where it cannot.</summary>
        public static void Provide()
        {
            try
            {
                for (int i = 0; i < s_Faces.GetLength(0); i++)
                {
                    string path = Path.Combine(Folder, s_Faces[i, 0]), source = Path.Combine(Source, s_Faces[i, 1]);
                    if (!File.Exists(path) && File.Exists(source))
                    {
                        Directory.CreateDirectory(Folder);
                        File.CreateSymbolicLink(path, source);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("[phone] no system fonts in " + Folder + ": " + e.Message);
            }
        }
    }
}
