using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace Hashing
{
    /// <summary>
    /// The RFC 8439 ChaCha20 stream cipher: a 32-byte key, a 12-byte nonce and the block counter
    /// that the key stream starts at.
    /// </summary>
    public sealed class ChaCha20Cipher : IDisposable
    {
        private readonly ChaCha7539Engine engine = new ChaCha7539Engine();

        public ChaCha20Cipher(byte[] key, byte[] nonce, int counter)
        {
            engine.Init(false, new ParametersWithIV(new KeyParameter(key), nonce));
            // The engine starts at block 0; running it over whole 64-byte blocks moves it on to
            // the given counter.
            byte[] skipped = new byte[64 * counter];
            engine.ProcessBytes(skipped, 0, skipped.Length, skipped, 0);
        }

        public byte[] Decrypt(byte[] ciphertext)
        {
            byte[] plaintext = new byte[ciphertext.Length];
            engine.ProcessBytes(ciphertext, 0, ciphertext.Length, plaintext, 0);
            return plaintext;
        }

        public void Dispose()
        {
            engine.Reset();
        }
    }
}
