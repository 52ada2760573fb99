using System;
using System.Numerics;
using System.Security.Cryptography;

namespace OneTimePassNet
{
    /// <summary>
    /// Diffie-Hellman key agreement on ulong numbers.
    /// </summary>
    public class DHK
    {
        private Random mRnd;
        private RandomNumberGenerator mCsp;

        // Without a given Random the keys come from the cryptographic generator.
        public DHK(Random rnd = null)
        {
            mRnd = rnd;
            if (rnd == null)
                mCsp = RandomNumberGenerator.Create();
        }

        // a random number in [min, max)
        public ulong GetRandom(ulong min, ulong max)
        {
            if (max <= min)
                return min;
            var bytes = new byte[8];
            if (mRnd != null)
                mRnd.NextBytes(bytes);
            else
                mCsp.GetBytes(bytes);
            return min + BitConverter.ToUInt64(bytes, 0) % (max - min);
        }

        public ulong GetPrivateKey(ulong maxLen)
        {
            return GetRandom(1, maxLen);
        }

        // g^privateKey mod p
        public ulong GetPublicKey(ulong privateKey, ulong gn, ulong pn)
        {
            return (ulong)BigInteger.ModPow(gn, privateKey, pn);
        }

        // otherPublicKey^privateKey mod p
        public ulong GetSharedSecretKey(ulong otherPublicKey, ulong privateKey, ulong pn)
        {
            return (ulong)BigInteger.ModPow(otherPublicKey, privateKey, pn);
        }
    }
}
