/*
 * These wave functions return values between 0 and 1 from the current millisecond of the second,
 * so at frequency 1 they complete one cycle per second.
 */
using System;

namespace Haplous.Core
{
	public static class Waves
	{
		public static double SineWave(double frequency)
		{
			// For example, with frequency 1 at millisecond 250: sin(π·0.5) = 1, and 0.5 + 1/2
			// gives 1.0.
			return 0.5 + (Math.Sin(frequency * Math.PI * (DateTime.Now.Millisecond / 500.0)) / 2.0);
		}

		public static double SquareWave(double frequency)
		{
			// For example, with frequency 2 at millisecond 300: 600 % 1000 = 600, which is above
			// 500, so the result is 1.0.
			return DateTime.Now.Millisecond * frequency % 1000.0 > 500.0 ? 1.0 : 0.0;
		}
	}
}
