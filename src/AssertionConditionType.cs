/*
 * Conditions an assertion can test: true, false, null or not null.
 */
namespace Haplous
{
    public enum AssertionConditionType
    {
        IsTrue = 0,
        IsFalse = 1,
        IsNull = 2,
        IsNotNull = 3
    }
}
