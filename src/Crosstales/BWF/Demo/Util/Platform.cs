/*
 * Enumerates platforms for the demo utilities, numbered from 0 in declared order with Unsupported
 * last at 7.
 */
using System;

namespace Crosstales.BWF.Demo.Util
{
    /// <summary>Enum for platforms.</summary>
    public enum Platform
    {
        OSX,
        Windows,
        IOS,
        Android,
        WSA,
        MaryTTS,
        Web,
        Unsupported
    }
}
