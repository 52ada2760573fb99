/*
 * Exercises OneTimePass: two instances sharing the parameters from SetEnv derive equal shared
 * secrets from each other's public keys and can decrypt each other's text. The other tests pin the
 * zero results before SetEnv, the string overloads and the spread of private keys.
 */
using OneTimePassNet;
using Xunit;

namespace Soccer.Tests
{
    public class OneTimePassTests
    {
        [Fact]
        public void TwoPartiesAgreeAKeyAndExchangeAnEncryptedLine()
        {
            var alice = new OneTimePass();
            var bob = new OneTimePass();
            alice.SetEnv(5, 4294967291);
            // Bob copies alice's two parameters through GetGn and GetPn; the shared secret is then
            // fed both as a number and as a string.
            bob.SetEnv(alice.GetGn(), alice.GetPn());
            alice.GeneratePrivateKey();
            bob.GeneratePrivateKey();
            ulong a = alice.GeneratePublicKey(), b = bob.GeneratePublicKey();

            ulong sa = alice.ComputeSharedSecret(b), sb = bob.ComputeSharedSecret(a.ToString());

            Assert.NotEqual(0UL, sa);
            Assert.Equal(sa, sb);
            Assert.Equal("kick off", bob.Decrypt(alice.Encrypt("kick off")));
        }

        [Fact]
        public void WrongSecretCannotDecrypt()
        {
            var alice = new OneTimePass();
            var eve = new OneTimePass();
            alice.SetEnv(5, 4294967291);
            eve.SetEnv(5, 4294967291);
            alice.GeneratePrivateKey();
            eve.GeneratePrivateKey();
            // The two sides are handed different secrets directly, skipping the key exchange.
            alice.ComputeSharedSecret(12345);
            eve.ComputeSharedSecret(54321);

            string cypher = alice.Encrypt("secret");

            // Passes whether Decrypt throws or returns other text, since a mismatch makes the
            // inner Assert.Equal throw.
            Assert.ThrowsAny<System.Exception>(() => Assert.Equal("secret", eve.Decrypt(cypher)));
        }

        [Fact]
        public void CallsBeforeSetEnvReturnZero()
        {
            var pass = new OneTimePass();

            Assert.Equal(0UL, pass.GeneratePrivateKey());
            Assert.Equal(0UL, pass.GeneratePublicKey());
            Assert.Equal(0UL, pass.ComputeSharedSecret(7));
        }

        [Fact]
        public void StringOverloadsParseNumbers()
        {
            var pass = new OneTimePass();
            pass.SetEnv("5", "18446744073709551557");

            Assert.Equal(5UL, pass.GetGn());
            Assert.Equal(18446744073709551557UL, pass.GetPn());
            Assert.NotEqual(0UL, pass.GeneratePublicKey());
        }

        [Fact]
        public void ByDefaultThePrivateKeyIsDrawnFromTheWholeGroup()
        {
            var pass = new OneTimePass();
            pass.SetEnv(5, 18446744073709551557);

            // Contains passes if any one of three draws exceeds 1000003.
            Assert.Contains(new[] { pass.GeneratePrivateKey(), pass.GeneratePrivateKey(), pass.GeneratePrivateKey() }, k => k > 1000003);
        }
    }
}
