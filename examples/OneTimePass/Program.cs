/*
 * Creates two OneTimePass parties in one process. Bob takes Alice's parameters, each side makes a
 * private and then a public key, and both shared secrets are printed for comparison. Alice then
 * encrypts the argument text, or a default line, and Bob decrypts it.
 */
using System;
using OneTimePassNet;

// Two parties agree a key over Diffie-Hellman and exchange one encrypted line.
static class Program
{
    static void Main(string[] args)
    {
        string line = args.Length > 0 ? string.Join(" ", args) : "hello from alice";
        var alice = new OneTimePass();
        var bob = new OneTimePass();
        alice.SetEnv(5, 4294967291);
        // Both sides need the same generator and modulus, or their secrets differ.
        bob.SetEnv(alice.GetGn(), alice.GetPn());
        alice.GeneratePrivateKey();
        bob.GeneratePrivateKey();
        ulong alicePublic = alice.GeneratePublicKey();
        ulong bobPublic = bob.GeneratePublicKey();

        Console.WriteLine("alice secret: " + alice.ComputeSharedSecret(bobPublic));
        Console.WriteLine("bob secret:   " + bob.ComputeSharedSecret(alicePublic));
        string cypher = alice.Encrypt(line);
        Console.WriteLine("sent:         " + cypher);
        Console.WriteLine("bob reads:    " + bob.Decrypt(cypher));
    }
}
