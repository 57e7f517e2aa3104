/*
 * Flags choosing which checks Validation applies to a sequence argument; Empty also triggers the
 * null check.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Haplous
{
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames"), Flags]
    public enum EnumMustNotBe
    {
        Null = 1,
        Empty = 2,
        NullOrEmpty = Null | Empty
    }
}
