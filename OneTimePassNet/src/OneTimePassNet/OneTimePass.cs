/*
 * Holds one party's key material for a key exchange and then encrypts text under the agreed
 * secret. SetEnv stores the generator and modulus and draws a first private key from DHK.
 * GeneratePublicKey derives the value to hand to the peer. ComputeSharedSecret combines the peer's
 * public key with the private key and passes the result to AES as its passphrase. Each step checks
 * state set by the one before it and returns 0 instead of a key when that state is missing.
 */
using System;
using System.Numerics;

namespace OneTimePassNet
{
    public class OneTimePass
    {
        private DHK mDh;
        private AES mAes;
        private ulong mPvk;
        private ulong mPbk;
        private ulong mGn;
        private ulong mPn;
        private ulong mSsk;
        private ulong mMaxLen;
        /// <summary>
        /// Only the SetEnv overloads set this flag, and key generation and secret computation are
        /// gated on it.
        /// </summary>
        private bool mSetEnv = false;

        public OneTimePass(Random rnd = null)
        {
            mDh = new DHK(rnd);
            mAes = new AES();
        }

        // Without a maximum length the private key ranges over the whole group, below pn.
        public void SetEnv(ulong gn, ulong pn, ulong maxlen = 0)
        {
            mGn = gn;
            mPn = pn;
            mMaxLen = maxlen > 0 ? maxlen : pn - 1;
            mPvk = mDh.GetRandom(1, mMaxLen);
            mSetEnv = true;
        }

        public void SetEnv(string gn, string pn, string maxlen = "0")
        {
            // The explicit BigInteger-to-ulong conversion throws OverflowException for values
            // outside the ulong range, so oversized decimal input is rejected, not truncated.
            mGn = (ulong)BigInteger.Parse(gn);
            mPn = (ulong)BigInteger.Parse(pn);
            var parsedMaxLen = (ulong)BigInteger.Parse(maxlen);
            // A maxlen of "0" matches the numeric overload's default: with pn "23" the bound
            // becomes 22.
            mMaxLen = parsedMaxLen > 0 ? parsedMaxLen : mPn - 1;
            mPvk = mDh.GetRandom(1, mMaxLen);
            mSetEnv = true;
        }

        public ulong GetGn()
        {
            return mGn;
        }

        public ulong GetPn()
        {
            return mPn;
        }

        public ulong GeneratePrivateKey()
        {
            if (mSetEnv)
            {
                // This replaces the private key but leaves mPbk unchanged, so GeneratePublicKey
                // must run again before the public key matches.
                mPvk = mDh.GetPrivateKey(mMaxLen);
                return mPvk;
            }
            return 0;
        }

        public ulong GeneratePublicKey()
        {
            if (mSetEnv && mGn != 0 && mPvk != 0)
            {
                mPbk = mDh.GetPublicKey(mPvk, mGn, mPn);
                return mPbk;
            }
            return 0;
        }

        public ulong GetPublicKey()
        {
            // This returns 0 until GeneratePublicKey has succeeded.
            return mPbk;
        }

        public ulong ComputeSharedSecret(ulong publicKey)
        {
            if (mSetEnv && mPvk != 0 && mPn != 0)
            {
                mSsk = mDh.GetSharedSecretKey(publicKey, mPvk, mPn);
                // The secret's decimal text becomes the passphrase, so two sides that reach the
                // same number share the same passphrase.
                mAes.SetPassphrase(mSsk.ToString());
                return mSsk;
            }
            return 0;
        }

        public ulong ComputeSharedSecret(string publicKey)
        {
            if (mSetEnv && mPvk != 0 && mPn != 0)
            {
                mSsk = mDh.GetSharedSecretKey((ulong)BigInteger.Parse(publicKey), mPvk, mPn);
                mAes.SetPassphrase(mSsk.ToString());
                return mSsk;
            }
            return 0;
        }

        public string Encrypt(string plainText)
        {
            // This uses the passphrase set by the most recent successful ComputeSharedSecret.
            return mAes.Encrypt(plainText);
        }

        public string Decrypt(string cypherText)
        {
            return mAes.Decrypt(cypherText);
        }
    }
}
