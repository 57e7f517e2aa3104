/*
 * Flags choosing which checks Validation applies to a string; only the Null flag rejects null,
 * because the Empty and WhiteSpace checks skip null values.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Haplous
{
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames"), Flags]
    public enum StringMustNotBe
    {
        Null = 1,
        Empty = 2,
        WhiteSpace = 4,
        NullOrEmpty = Null | Empty,
        NullOrEmptyOrWhiteSpace = Null | Empty | WhiteSpace
    }
}
