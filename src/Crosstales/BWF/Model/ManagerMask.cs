/*
 * Flag bits that choose validation managers and combine with OR, so BadWord | Domain gives 2 | 4 =
 * 6; All is a separate bit.
 */
using System;

namespace Crosstales.BWF.Model
{
    /// <summary>Managers masks for validation.</summary>
    [Flags]
    public enum ManagerMask
    {
        None = 0,
        All = 1 << 0,
        BadWord = 1 << 1,
        Domain = 1 << 2,
        Capitalization = 1 << 3,
        Punctuation = 1 << 4
    }
}
