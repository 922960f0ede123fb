using System;
using System.Linq;
using System.Text;
using Hashing;
using Xunit;

namespace Launcher.Tests
{
    public class ChaCha20CipherTests
    {
        // RFC 8439, section 2.4.2.
        [Fact]
        public void Decrypt_GivesTheRfc8439Plaintext()
        {
            byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            byte[] nonce = { 0, 0, 0, 0, 0, 0, 0, 0x4a, 0, 0, 0, 0 };
            byte[] ciphertext = Hex(
                "6e2e359a2568f98041ba0728dd0d6981e97e7aec1d4360c20a27afccfd9fae0b" +
                "f91b65c5524733ab8f593dabcd62b3571639d624e65152ab8f530c359f0861d8" +
                "07ca0dbf500d6a6156a38e088a22b65e52bc514d16ccf806818ce91ab7793736" +
                "5af90bbf74a35be6b40b8eedf2785e42874d");
            using (var cipher = new ChaCha20Cipher(key, nonce, 1))
                Assert.Equal("Ladies and Gentlemen of the class of '99: If I could offer you only one tip for the future, sunscreen would be it.",
                    Encoding.ASCII.GetString(cipher.Decrypt(ciphertext)));
        }

        private static byte[] Hex(string hex) =>
            Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
    }
}
