// Part of the phone (stubs/Phone): a command the phone cannot carry out.
using System;

namespace Phone
{
    /// <summary>
    /// A command the phone cannot carry out; the phone says why and goes on.
    /// </summary>
    public class PhoneException : Exception
    {
        /// <summary>Creates it with the reason.</summary>
        public PhoneException(string message) : base(message)
        {
        }
    }
}
