using System;
using System.Text;
using System.Security.Cryptography;

namespace Utils
{
    public class PhproxyproCrypt
        {
            public static string md5(string str)
            {
                try
                {
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    byte[] bytes = Encoding.UTF8.GetBytes(str);
                    byte[] bytes2 = md5.ComputeHash(bytes);
                    md5.Clear();
                    string text = "";
                    for (int i = 0; i < bytes2.Length; i++)
                    {
                        text += bytes2[i].ToString("X").PadLeft(2, '0');
                    }
                    str = text.ToLower();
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
                    pwd += StrRight(md5(host), 2);
                    str += StrRight(md5(str), 4);
                }
                ulong multiplier;
                string text = "";
                for (int j = 0; j < pwd.Length; j++)
                {
                    text += (byte)pwd[j];
                }
                int num = text.Length / 5;
                // When the digits' count is a multiple of 5, the fifth position is past the end and
                // adds no digit.
                multiplier = ulong.Parse(text[num].ToString() + text[num * 2] + text[num * 3] + text[num * 4] + (num * 5 < text.Length ? text[num * 5].ToString() : ""));
                if (multiplier < 2)
                {
                    multiplier = 2;
                }
                ulong increment = (ulong)Math.Ceiling((double)pwd.Length / 2.0);
                ulong modulus = (ulong)(Math.Pow(2.0, 31.0) - 1.0);
                int random = PhproxyproCrypt.random(10000000, 99999999);
                text += random;
                while (text.Length > 10)
                {
                    text = (ulong.Parse(text.Substring(0, 10)) + ulong.Parse(text.Substring(10, text.Length - 10))).ToString();
                }
                ulong seed = ulong.Parse(text);
                seed = (multiplier * seed + increment) % modulus;
                string text2 = "";
                // Each UTF-8 byte of the text, not each character, becomes two hex digits.
                str = Encoding.GetEncoding(28591).GetString(Encoding.UTF8.GetBytes(str));
                for (int k = 0; k < str.Length; k++)
                {
                    int num4 = (int)str[k];
                    int num6 = num4 ^ (int)(seed * 255UL / modulus);
                    text2 += num6.ToString("x2");
                    seed = (multiplier * seed + increment) % modulus;
                }
                text2 += random.ToString("x8");
                return text2;
            }

            public static string encrypt_Web_Url(string str)
            {
                string ss = UtilsTools.RandomStr(6, 2);
                return ss + encrypt(str, ss);
            }
        }
}
