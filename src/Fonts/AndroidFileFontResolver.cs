/*
 * Supplies PdfSharp with font bytes read straight from the Android system font folder.
 * ResolveTypeface picks a file path from the bold and italic flags alone, ignoring familyName, and
 * returns that path as the face name. PdfSharp later passes that face name to GetFont, which reads
 * the whole file into a byte array.
 */
using System;
using System.IO;
using PdfSharp.Fonts;

namespace MineTra.Fonts
{
    public class AndroidFileFontResolver : IFontResolver
    {
        public byte[] GetFont(string faceName)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The face name is used as a file path, so a missing file makes File.Open throw
                // instead of returning null.
                using (FileStream fs = File.Open(faceName, FileMode.Open, FileAccess.Read))
                {
                    fs.CopyTo(ms);
                    ms.Position = 0;

                    return ms.ToArray();
                }
            }

        }

        /// <summary>
        /// Gets the first existing file among the given names.
        /// </summary>
        string GetFirstExisting(params string[] names)
        {
            // Paths are tried in the given order and the first that exists wins; null is returned
            // when none of them exist.
            foreach (string name in names)
                if (File.Exists(name))
                    return name;

            return null;
        }

        public PdfSharp.Fonts.FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string filename = null;
            // Each style tries a Source Sans Pro file first and a Droid Sans file second. Bold
            // italic falls back to the plain bold file and italic falls back to the regular file,
            // so the slant is lost in those fallbacks.
            if (isBold & isItalic)
            {
                filename = GetFirstExisting("/system/fonts/SourceSansPro-BoldItalic.ttf",
                                            "/system/fonts/DroidSans-Bold.ttf");
            }
            else if (isBold)
            {
                filename = GetFirstExisting("/system/fonts/SourceSansPro-Bold.ttf",
                                            "/system/fonts/DroidSans-Bold.ttf");

            }
            else if (isItalic)
            {
                filename = GetFirstExisting("/system/fonts/SourceSansPro-Italic.ttf",
                                            "/system/fonts/DroidSans.ttf");

            }
            else
            {
                filename = GetFirstExisting("/system/fonts/SourceSansPro-Regular.ttf",
                                            "/system/fonts/DroidSans.ttf");

            }
            return new PdfSharp.Fonts.FontResolverInfo(filename);
        }
    }
}
