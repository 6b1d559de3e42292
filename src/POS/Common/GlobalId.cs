/*
 * Builds an eight-character string of lowercase letters and digits, choosing each position through
 * the Next extension on one shared cryptographic random generator.
 */
using System.Linq;
using System.Security.Cryptography;
using CALVILIO.POS.Common.Extensions;

namespace CALVILIO.POS.Common
{
    public static class GlobalId
    {
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        public static string Create()
        {
            const string ALLOWED = "abcdefghijklmnopqrstuvwxyz0123456789";
            int[] indexes = Enumerable.Repeat(0, 8).Select(x => random.Next(0, ALLOWED.Length)).ToArray();

            char[] charArray = indexes.Select(x => ALLOWED[x]).ToArray();

            return new string(charArray);
        }
    }
}
