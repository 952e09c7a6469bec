/*
 * Two static helpers: adding a byte offset to a pointer through 64-bit arithmetic, and a string
 * test that treats null, empty and all-whitespace text alike.
 */
using System;
using UnityEngine;

namespace LibUnitySVM.Extensions
{
    public class SVMNETExtensions
    {

        public static IntPtr IntPtrAdd(IntPtr pointer, int offset)
        {
            return new IntPtr(pointer.ToInt64() + offset);
        }

        public static bool IsNullOrWhiteSpace(string value)
        {
            if (value == null)
            {
                return true;
            }

            // An empty string never enters the loop, so it returns true just like null does.
            for (var i = 0; i < value.Length; i++)
            {
                if (!Char.IsWhiteSpace(value[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
