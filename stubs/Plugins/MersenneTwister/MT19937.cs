// Stand-in for the MersenneTwister plug-in (written from its callers in src): MT19937-64, seeded from
// the clock on first use; Int63 gives a non-negative 63-bit value.
using System;

namespace MersenneTwister
{
    public static class MT19937
    {
        private const int NN = 312;
        private const int MM = 156;
        private const ulong MatrixA = 0xB5026F5AA96619E9UL;
        private const ulong UpperMask = 0xFFFFFFFF80000000UL;
        private const ulong LowerMask = 0x7FFFFFFFUL;

        private static readonly ulong[] mt = new ulong[NN];
        private static int mti = NN + 1;
        private static readonly object sync = new object();

        public static long Int63()
        {
            return (long)(Next() >> 1);
        }

        private static void Seed(ulong seed)
        {
            mt[0] = seed;
            for (mti = 1; mti < NN; mti++)
            {
                mt[mti] = 6364136223846793005UL * (mt[mti - 1] ^ (mt[mti - 1] >> 62)) + (ulong)mti;
            }
        }

        private static ulong Next()
        {
            lock (sync)
            {
                if (mti >= NN)
                {
                    if (mti == NN + 1)
                    {
                        Seed((ulong)DateTime.UtcNow.Ticks);
                    }
                    Generate();
                }
                ulong x = mt[mti++];
                x ^= (x >> 29) & 0x5555555555555555UL;
                x ^= (x << 17) & 0x71D67FFFEDA60000UL;
                x ^= (x << 37) & 0xFFF7EEE000000000UL;
                x ^= x >> 43;
                return x;
            }
        }

        private static void Generate()
        {
            for (int i = 0; i < NN; i++)
            {
                ulong x = (mt[i] & UpperMask) | (mt[(i + 1) % NN] & LowerMask);
                ulong next = mt[(i + MM) % NN] ^ (x >> 1);
                if ((x & 1UL) != 0)
                {
                    next ^= MatrixA;
                }
                mt[i] = next;
            }
            mti = 0;
        }
    }
}
