using System;
using System.Linq;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// Runs the phone from its first start and finds what it printed after a command.
    /// </summary>
    public static class Screens
    {
        /// <summary>The first start: licence accepted, permissions done.</summary>
        public static readonly string[] FirstStart = { "tap Accept", "tap Done", "answer OK" };

        /// <summary>Starts the phone for the first time over the folder and gives it the commands.</summary>
        public static string First(PhoneRun phone, params string[] commands)
        {
            return phone.Run(FirstStart.Concat(commands).ToArray());
        }

        /// <summary>What the phone printed after the command's given occurrence (counted from 0; -1 the last).</summary>
        public static string After(string output, string command, int occurrence = -1)
        {
            var screens = ("\n" + output).Split("\n> ").Where(s => s.StartsWith(command + "\n", StringComparison.Ordinal)).ToList();
            Assert.True(screens.Count > 0, "not run: " + command);
            return screens[occurrence < 0 ? screens.Count + occurrence : occurrence];
        }
    }
}
