/*
 * Checks, for frequencies from 0.5 to 4.75 in steps of 0.25, that SineWave stays within 0 to 1 and
 * SquareWave returns only 0 or 1.
 */
using Haplous.Core;
using Xunit;

namespace Haplous.Tests
{
    public class WavesTests
    {
        [Fact]
        public void ASineWaveStaysBetweenZeroAndOneAndASquareWaveIsEitherZeroOrOne()
        {
            for (var frequency = 0.5; frequency < 5; frequency += 0.25)
            {
                var sine = Waves.SineWave(frequency);
                var square = Waves.SquareWave(frequency);

                Assert.InRange(sine, 0, 1);
                Assert.True(square == 0 || square == 1);
            }
        }
    }
}
