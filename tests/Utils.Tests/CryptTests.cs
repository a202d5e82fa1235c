/*
 * Checks PhproxyproCrypt by decoding its output with a separate implementation of the decoder.
 * Decrypt turns the password and the trailing eight-hex-digit salt into the seed of a linear
 * congruential generator, and XORs each hex byte pair with a generator value scaled into 0 to 254.
 * The tests confirm the output layout, round trips for ASCII and UTF-8 text and for five- and
 * six-character passwords, that output varies between calls, and how a host extends the password.
 */
using System;
using System.Text;
using Utils;
using Xunit;

namespace Utils.Tests
{
    public class CryptTests
    {
        /// <summary>
        /// The proxy's side: the same generator, seeded from the password and the 8-hex-digit salt.
        /// </summary>
        private static string Decrypt(string data, string pwd)
        {
            string text = "";
            foreach (char c in pwd)
            {
                // Appends each character's code in decimal, so "ABCDEF" gives "656667686970".
                text += (byte)c;
            }
            int num = text.Length / 5;
            // For that 12-digit string num is 2, and the digits at 2, 4, 6, 8 and 10 give a
            // multiplier of 66667; "ABCDE" gives 10 digits, so index 10 is missing and four digits
            // give 6666.
            ulong multiplier = Math.Max(2UL, ulong.Parse("" + text[num] + text[num * 2] + text[num * 3] + text[num * 4] + (num * 5 < text.Length ? "" + text[num * 5] : "")));
            ulong increment = (ulong)Math.Ceiling(pwd.Length / 2.0);
            ulong modulus = 2147483647;
            text += Convert.ToInt32(data.Substring(data.Length - 8), 16);
            while (text.Length > 10)
            {
                // Adds the first ten digits to the rest as numbers until at most ten digits
                // remain.
                text = (ulong.Parse(text.Substring(0, 10)) + ulong.Parse(text.Substring(10))).ToString();
            }
            ulong seed = (multiplier * ulong.Parse(text) + increment) % modulus;
            byte[] plain = new byte[(data.Length - 8) / 2];
            for (int k = 0; k < plain.Length; k++)
            {
                plain[k] = (byte)(Convert.ToInt32(data.Substring(k * 2, 2), 16) ^ (int)(seed * 255UL / modulus));
                seed = (multiplier * seed + increment) % modulus;
            }
            return Encoding.UTF8.GetString(plain);
        }

        [Fact]
        public void EncryptWebUrl_StartsWithItsPasswordAndDecryptsBack()
        {
            for (int i = 0; i < 50; i++)
            {
                string url = "http://www.example.com/path?q=" + i;
                string data = PhproxyproCrypt.encrypt_Web_Url(url);
                Assert.Matches("^[0-9A-Z]{6}[0-9a-f]+$", data);
                Assert.Equal(url, Decrypt(data.Substring(6), data.Substring(0, 6)));
            }
        }

        [Fact]
        public void Encrypt_WithAndWithoutHostDecryptsBack()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", PhproxyproCrypt.md5("abc"));
            string plain = PhproxyproCrypt.encrypt("http://a.example/", "ABCDEF");
            // The 17 bytes make 34 hex digits, followed by the 8-digit salt.
            Assert.Equal(2 * 17 + 8, plain.Length);
            Assert.Equal("http://a.example/", Decrypt(plain, "ABCDEF"));
            // The same input encrypts differently on a second call, so the salt changes between
            // calls.
            Assert.NotEqual(plain, PhproxyproCrypt.encrypt("http://a.example/", "ABCDEF"));

            string hosted = PhproxyproCrypt.encrypt("http://a.example/", "ABCDEF", "proxy.example");
            // With a host, the decoder's password gains the last two hex digits of the host's MD5,
            // and the URL comes back followed by the last four hex digits of its own MD5.
            string pwd = "ABCDEF" + PhproxyproCrypt.md5("proxy.example").Substring(30);
            Assert.Equal("http://a.example/" + PhproxyproCrypt.md5("http://a.example/").Substring(28), Decrypt(hosted, pwd));

            Assert.Equal("http://a.example/中文", Decrypt(PhproxyproCrypt.encrypt("http://a.example/中文", "ABCDEF"), "ABCDEF"));
            Assert.Equal("http://a.example/", Decrypt(PhproxyproCrypt.encrypt("http://a.example/", "ABCDE"), "ABCDE"));
        }
    }
}
