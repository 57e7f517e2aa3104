/*
 * Extension methods that check arguments and property values, throwing ArgumentNullException or
 * ArgumentOutOfRangeException. Messages come from the Resources strings or from literals,
 * formatted with the invariant culture and the caller's parameter name. Nothing is returned on
 * success except from NotNull, which returns its input so it can be used inline. ValidatedNotNull
 * and AssertionMethod let code analysers treat the argument as non-null after the call returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using JetBrains.Annotations;
using Haplous.Properties;

namespace Haplous
{
    internal static class Validation
    {
        /// <summary>
        /// Returns the same reference, so a call can be written as value.NotNull().Member. The
        /// reported parameter name is always "any", whatever the caller's variable is called.
        /// </summary>
        [DebuggerStepThrough, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), NotNull, UsedImplicitly]
        public static T NotNull<T>([CanBeNull] this T any)
            where T : class
        {
            if (any == null)
                throw new ArgumentNullException("any", "The 'any' argument was found to be null, it must not be null.");

            return any;
        }

        [AssertionMethod, DebuggerStepThrough, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), UsedImplicitly]
        public static void ValidateArgument<T>([NoEnumeration, CanBeNull, ValidatedNotNull] this T argument, [NotNull, InvokerParameterName] string argumentName)
            where T : class
        {
            // argumentName becomes the exception's ParamName and is also inserted into the
            // Resources message.
            if (argument == null)
                throw new ArgumentNullException(argumentName, string.Format(CultureInfo.InvariantCulture, Resources.Error_PropertyMustNotBeNull, argumentName));
        }

        /// <summary>
        /// When validations has no flags (0), no checks run at all. Either flag triggers the null
        /// check, because emptiness cannot be tested on null. For example, with Empty and an empty
        /// array, the null check passes, MoveNext returns false, and ArgumentOutOfRangeException is
        /// thrown.
        /// </summary>
        [AssertionMethod, DebuggerStepThrough, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), UsedImplicitly]
        public static void ValidateArgument<T>([NoEnumeration, CanBeNull, ValidatedNotNull] this IEnumerable<T> argument, [NotNull, InvokerParameterName] string argumentName, EnumMustNotBe validations)
        {
            // ReSharper disable AssignNullToNotNullAttribute
            if (validations.HasFlag(EnumMustNotBe.Null) || validations.HasFlag(EnumMustNotBe.Empty))
                if (argument == null)
                    throw new ArgumentNullException(argumentName, string.Format(CultureInfo.InvariantCulture, Resources.Error_PropertyMustNotBeNull, argumentName));
            // ReSharper restore AssignNullToNotNullAttribute

            if (validations.HasFlag(EnumMustNotBe.Empty))
            {
                // Only the first element is requested, so a lazy sequence is started but not fully
                // enumerated. NoEnumeration marks this for the analyser.
                // ReSharper disable once PossibleNullReferenceException
                using (var enumerator = argument.GetEnumerator())
                if (!enumerator.MoveNext())
                    throw new ArgumentOutOfRangeException(argumentName, string.Format(CultureInfo.InvariantCulture, Resources.Error_MustContainAtLeastOneItem, argumentName));
            }
        }

        /// <summary>
        /// additionalInformation is appended to the format string itself, so it goes through
        /// string.Format together with the message. Example with NullOrEmptyOrWhiteSpace and "  ":
        /// the value is not null, its Length of 2 passes the Empty check, and Trim().Length is 0,
        /// so the whitespace exception is thrown.
        /// </summary>
        [AssertionMethod, DebuggerStepThrough, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode"), UsedImplicitly]
        public static void ValidateArgument([ValidatedNotNull, CanBeNull] this string argument, [NotNull, InvokerParameterName] string argumentName, StringMustNotBe validations, [CanBeNull] string additionalInformation = null)
        {
            // Computed once; because the Empty and WhiteSpace checks below skip null, a null
            // string passes unless the Null flag is set.
            var isNull = argument == null;

            // ReSharper disable AssignNullToNotNullAttribute
            if (validations.HasFlag(StringMustNotBe.Null))
                if (isNull)
                    throw new ArgumentNullException(argumentName, string.Format(CultureInfo.InvariantCulture, Resources.Error_PropertyMustNotBeNull + (additionalInformation ?? ""), argumentName));
            // ReSharper restore AssignNullToNotNullAttribute

            // ReSharper disable PossibleNullReferenceException
            if (validations.HasFlag(StringMustNotBe.Empty))
                if (!isNull)
                    if (argument.Length <= 0)
                        throw new ArgumentOutOfRangeException(argumentName, argument, string.Format(CultureInfo.InvariantCulture, "'{0}' must not be an empty string." + (additionalInformation ?? ""), argumentName));

            // Trim removes Unicode whitespace, so a string made only of spaces or tabs fails here
            // even though it passed the Empty check.
            if (validations.HasFlag(StringMustNotBe.WhiteSpace))
                if (!isNull)
                    if (argument.Trim().Length <= 0)
                        throw new ArgumentOutOfRangeException(argumentName, argument, string.Format(CultureInfo.InvariantCulture, "'{0}' must not contain only whitespace." + (additionalInformation ?? ""), argumentName));
            // ReSharper restore PossibleNullReferenceException
        }

        /// <summary>
        /// A negative minLength or maxLength turns that bound off. A null value skips both length
        /// checks, so it passes whenever canBeNull is true.
        /// </summary>
        [UsedImplicitly, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void ValidateProperty([CanBeNull] this string value, [NotNull] string propertyName, bool canBeNull, int minLength, int maxLength)
        {
            if (!canBeNull && value == null)
                throw new ArgumentNullException(propertyName, string.Format(CultureInfo.InvariantCulture, Resources.Error_PropertyMustNotBeNull, propertyName));

            // Example: "abc" with minLength 5 has Length 3, which is less than 5, so the too-short
            // message is thrown with 5 as its second format value.
            if (minLength >= 0 && value != null && value.Length < minLength)
                throw new ArgumentOutOfRangeException(propertyName, string.Format(CultureInfo.InvariantCulture, Resources.Error_PropertyTooShort, propertyName, minLength));

            // Example: maxLength -1 means no upper limit, while maxLength 2 with "abc" (Length 3)
            // throws the too-long message.
            if (maxLength >= 0 && value != null && value.Length > maxLength)
                throw new ArgumentOutOfRangeException(propertyName, string.Format(CultureInfo.InvariantCulture, Resources.Error_PropertyTooLong, propertyName, maxLength));
        }

        [UsedImplicitly, SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static void ValidateEnumArgument([NotNull] this Enum argument, [NotNull, InvokerParameterName] string argumentName)
        {
            // IsDefined accepts only values declared as named members, so (DirectionKind)7 fails.
            // A flags combination passes only if it has its own member: EnumMustNotBe.NullOrEmpty
            // (3) passes, but StringMustNotBe.Null | WhiteSpace (5) fails.
            if (Enum.IsDefined(argument.GetType(), argument))
                return;

            throw new ArgumentOutOfRangeException(argumentName, argument, string.Format(CultureInfo.InvariantCulture, Resources.Error_InvalidEnumeration, argumentName, argument.GetType().Name, argument));
        }
    }
}
