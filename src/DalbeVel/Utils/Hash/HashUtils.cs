/*
 * Mixes integer hashes into one value, either a pair at a time or by folding an array from left to
 * right.
 */
using System.Runtime.CompilerServices;

namespace DalbeVel.Utils.Hash
{
    public static class HashUtils
    {
        public static int Combine(int lhsHash, int rhsHash)
        {
            int kMagicConstant1 = unchecked((int)0xE1C88647);
            // Addition binds tighter than XOR, so lhsHash is XORed with the whole sum of the other
            // terms.
            return lhsHash ^ rhsHash + kMagicConstant1 + (lhsHash << 6) + (lhsHash >> 2);
        }

        public static int Combine(int[] hashes)
        {
            int count = hashes.Length;
            // An empty array throws here, and a single element is returned unchanged.
            int result = hashes[0];

            for (int i = 1; i < count; ++i)
            {
                result = Combine(result, hashes[i]);
            }

            return result;
        }
    }
}
