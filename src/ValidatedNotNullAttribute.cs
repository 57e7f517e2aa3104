using System;

namespace Haplous
{
	/// <summary>
	/// Tells code analysis that a parameter is not null once the method that it marks returns.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	internal sealed class ValidatedNotNullAttribute : Attribute
	{
	}
}
