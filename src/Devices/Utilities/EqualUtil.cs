/*
 * Collects the outcome of many field comparisons and reports whether all of them passed. Each
 * AddCheck overload appends one boolean. IsEqual returns true only when every stored entry is
 * true, so an instance with no checks also reports true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MineTra.Devices.Utilities
{
    public class EqualUtil
    {
        /// <summary>
        /// Results only accumulate and are never cleared, so use one instance per comparison.
        /// </summary>
        List<bool> check = new List<bool>();
        public void AddCheck(string expected, string actual, bool ignoreCase = true)
        {
            check.Add(MineTra.Utilities.StringUtils.EqualsNoCase(expected, actual));
        }

        public void AddCheck(float expected, float actual,  bool equalNaN = true)
        {
            // The tolerance is far below one float step at ordinary magnitudes, so 1.0f against
            // 1.0000001f records false.
            var epsilon = 1.401e-42f;
            // Two NaNs count as a match only when equalNaN is set. Otherwise the difference is
            // NaN, the comparison below fails, and false is recorded.
            if(float.IsNaN(expected) && float.IsNaN(actual) && equalNaN)
            {
                check.Add(true);
                return;
            }
     
            if (Math.Abs(expected - actual) <= epsilon)
            {
                check.Add(true);
                return;
            }

            check.Add(false);
        }

        public void AddCheck(byte expected, byte actual)
        {
            check.Add(expected == actual);
        }
        public void AddCheck(UInt16 expected, UInt16 actual)
        {
            check.Add(expected == actual);
        }
        public void AddCheck(UInt32 expected, UInt32 actual)
        {
            check.Add(expected == actual);
        }
        public void AddCheck(Int32 expected, Int32 actual)
        {
            check.Add(expected == actual);
        }
        public void AddCheck(Int16 expected, Int16 actual)
        {
            check.Add(expected == actual);
        }
        public void AddCheck(SByte expected, SByte actual)
        {
            check.Add(expected == actual);
        }

        public bool IsEqual
        {
            get
            {
                return check.All(x => x);
            }
        }
    }
}
