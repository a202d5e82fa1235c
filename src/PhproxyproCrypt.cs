/*
 * Turns text into a keyed hex string by XOR-ing its UTF-8 bytes with values from a linear
 * congruential generator, and also gives an MD5 hex digest. encrypt builds the generator's
 * multiplier and seed from the key's decimal byte values. It mixes a fresh random 8-digit number
 * into the seed and appends that number in hex. encrypt_Web_Url puts its random key in front of
 * the result.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Utils
{
    public class PhproxyproCrypt
        {
            /// <summary>
            /// Returns 32 lowercase hex digits, or an empty string if any step throws, such as on
            /// null input.
            /// </summary>
            public static string md5(string str)
            {
                try
                {
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    byte[] bytes = Encoding.UTF8.GetBytes(str);
                    byte[] hash = md5.ComputeHash(bytes);
                    md5.Clear();
                    string hex = "";
                    for (int i = 0; i < hash.Length; i++)
                    {
                        hex += hash[i].ToString("X").PadLeft(2, '0');
                    }
                    str = hex.ToLower();
                    return str;
                }
                catch
                {
                    return "";
                }
            }

            private static int random(int min, int max)
            {
                return new Random(Guid.NewGuid().GetHashCode()).Next(min, max);
            }

            private static string StrRight(string str, int len)
            {
                return str.Substring(str.Length - len);
            }

            public static string encrypt(string str, string pwd, string host = "")
            {
                if (host != "")
                {
                    // With a host, the key gains the last 2 hex digits of md5(host), and the text
                    // gains the last 4 of its own md5 before it is encrypted.
                    pwd += StrRight(md5(host), 2);
                    str += StrRight(md5(str), 4);
                }
                ulong multiplier;
                string digits = "";
                for (int j = 0; j < pwd.Length; j++)
                {
                    // Each key char is cut to its low byte and written in decimal, so "ab" gives
                    // "9798".
                    digits += (byte)pwd[j];
                }
                // For "9798" fifth is 0, so digits[0] is taken five times and the multiplier is
                // 99999. An empty key leaves digits empty, and the indexing below throws.
                int fifth = digits.Length / 5;
                // When the digits' count is a multiple of 5, the fifth position is past the end and
                // adds no digit.
                multiplier = ulong.Parse(digits[fifth].ToString() + digits[fifth * 2] + digits[fifth * 3] + digits[fifth * 4] + (fifth * 5 < digits.Length ? digits[fifth * 5].ToString() : ""));
                if (multiplier < 2)
                {
                    multiplier = 2;
                }
                ulong increment = (ulong)Math.Ceiling(pwd.Length / 2.0);
                ulong modulus = (ulong)(Math.Pow(2.0, 31.0) - 1.0);
                int randomNumber = random(10000000, 99999999);
                digits += randomNumber;
                // Folds the number to at most 10 digits by adding the first 10 digits to the rest:
                // 979812345678 becomes 9798123456 + 78 = 9798123534.
                while (digits.Length > 10)
                {
                    digits = (ulong.Parse(digits.Substring(0, 10)) + ulong.Parse(digits.Substring(10, digits.Length - 10))).ToString();
                }
                ulong seed = ulong.Parse(digits);
                seed = (multiplier * seed + increment) % modulus;
                string result = "";
                // Each UTF-8 byte of the text, not each character, becomes two hex digits.
                str = Encoding.GetEncoding(28591).GetString(Encoding.UTF8.GetBytes(str));
                for (int k = 0; k < str.Length; k++)
                {
                    int code = str[k];
                    // seed stays below modulus, so the mask is 0..254 and each XOR result fits in
                    // two hex digits.
                    int encrypted = code ^ (int)(seed * 255UL / modulus);
                    result += encrypted.ToString("x2");
                    seed = (multiplier * seed + increment) % modulus;
                }
                // randomNumber needs at most 8 hex digits and is padded to 8, so the output has
                // two hex digits per byte plus 8.
                result += randomNumber.ToString("x8");
                return result;
            }

            public static string encrypt_Web_Url(string str)
            {
                string ss = UtilsTools.RandomStr(6, 2);
                return ss + encrypt(str, ss);
            }
        }
}
