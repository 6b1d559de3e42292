/*
 * Draws a random int between min and max from four random bytes.
 */
using System;
using System.Security.Cryptography;

namespace CALVILIO.POS.Common.Extensions
{
    public static class RandomNumberGeneratorExtensions
    {
        public static int Next(this RandomNumberGenerator rng, int min, int max)
        {
            uint val = uint.MaxValue;
            // Redrawing uint.MaxValue keeps the ratio below 1, so for non-negative bounds max is
            // never returned: min 1, max 7 tops out at 6.99..., truncated to 6.
            while (val == uint.MaxValue)
            {
                var bytes = new byte[4];
                rng.GetBytes(bytes);
                val = BitConverter.ToUInt32(bytes, 0);
            }

            return (int)(min + (max - min) * (val / (double)uint.MaxValue));
        }
    }
}
