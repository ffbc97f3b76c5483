// The phone (stubs/Phone): the stand-in for the Android phone and the person holding it. It creates the
// Android Application and MineTra's MainActivity, runs their lifecycle as Android would, reads the user's
// actions from standard input, one a line, and prints the screen.
using System;
using System.IO;

namespace Phone
{
    /// <summary>
    /// Starts the phone: `--data DIR` names the folder that holds the phone's storage.
    /// </summary>
    public static class Program
    {
        /// <summary>Runs the phone until `quit`, the end of the input or the app's end.</summary>
        public static int Main(string[] args)
        {
            string data = "phone-data";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            SystemFonts.Provide();
            var phone = new Handset(Path.GetFullPath(data), Console.Out);
            phone.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!phone.Execute(line))
                {
                    break;
                }
            }
            phone.Stop();
            return 0;
        }
    }
}
