using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace QualaTix.Common
{
    /// <summary>
    /// 문자열 변환 (전화번호 표시, 설정에 저장하는 값의 암호화/복호화)
    /// </summary>
    public static class StringConverter
    {
        /// <summary>
        /// Key material of the settings cipher: the values are kept from casual reading in the
        /// user settings file, not from someone holding this program.
        /// </summary>
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("QualaTix.Common.StringConverter");

        private const string Passphrase = "QualaTix settings";

        /// <summary>
        /// 전화번호에 '-'를 넣어 표시용 문자열로 바꿉니다. StringToTelStringConverter도 이 규칙을 씁니다.
        /// </summary>
        /// <param name="tel">전화번호 (숫자만)</param>
        /// <returns>'-'가 들어간 전화번호</returns>
        public static string ToTelString(this string tel)
        {
            if (tel == null)
            {
                return string.Empty;
            }

            // Dashes are inserted only for lengths 8 to 12; any other length, including empty, is
            // returned unchanged.
            switch (tel.Length)
            {
                case 8:
                    // 15881234 becomes 1588-1234.
                    tel = tel.Insert(4, "-");
                    break;

                case 9:
                    // A 9-digit number starting with 02 splits 2-3-4, as 021234567 to 02-123-4567.
                    if (tel.Substring(0, 2) == "02")
                    {
                        tel = tel.Insert(2, "-");
                        tel = tel.Insert(6, "-");
                    }
                    else
                    {
                        tel = tel.Insert(2, "-");
                        // Other 9-digit numbers split 2-4-3; the second index counts the first dash already
                        // inserted.
                        tel = tel.Insert(7, "-");
                    }
                    break;

                case 10:
                    // A 10-digit 02 number splits 2-4-4, as 0212345678 to 02-1234-5678.
                    if (tel.Substring(0, 2) == "02")
                    {
                        tel = tel.Insert(2, "-");
                        tel = tel.Insert(7, "-");
                    }
                    else
                    {
                        // Other 10-digit numbers split 3-3-4, as 0311234567 to 031-123-4567.
                        tel = tel.Insert(3, "-");
                        tel = tel.Insert(7, "-");
                    }
                    break;

                case 11:
                    // 01012345678 becomes 010-1234-5678.
                    tel = tel.Insert(3, "-");
                    tel = tel.Insert(8, "-");
                    break;

                case 12:
                    // 12 digits split 4-4-4, as 050412345678 to 0504-1234-5678.
                    tel = tel.Insert(4, "-");
                    tel = tel.Insert(9, "-");
                    break;
            }
            return tel;
        }

        /// <summary>
        /// 설정에 저장할 값을 암호화합니다 (AES, Base64). 빈 문자열은 빈 문자열로 남습니다.
        /// </summary>
        public static string ToEncrypt(this string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return plain;
            }

            using (var aes = Aes.Create())
            {
                byte[] encKey, macKey;
                CreateKeys(out encKey, out macKey);
                aes.Key = encKey;
                // A fresh random IV on every call means the same text encrypts to a different
                // string each time. The IV is written first so ToDecrypt can read it back.
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var data = Encoding.UTF8.GetBytes(plain);
                        cs.Write(data, 0, data.Length);
                    }
                    // Read after the CryptoStream is disposed, because disposal writes the final
                    // padded block. ToArray still works on the closed MemoryStream.
                    var body = ms.ToArray();
                    using (var hmac = new HMACSHA256(macKey))
                    {
                        // The MAC covers the IV and the cipher text together. The layout is IV(16)
                        // | cipher | MAC(32). A 5-byte value pads to 16, giving 16 + 16 + 32 = 64
                        // bytes, which is 88 Base64 characters.
                        var mac = hmac.ComputeHash(body);
                        var result = new byte[body.Length + mac.Length];
                        Buffer.BlockCopy(body, 0, result, 0, body.Length);
                        Buffer.BlockCopy(mac, 0, result, body.Length, mac.Length);
                        return Convert.ToBase64String(result);
                    }
                }
            }
        }

        /// <summary>
        /// ToEncrypt로 만든 값을 복호화합니다. 빈 문자열은 빈 문자열로 남고,
        /// ToEncrypt가 만들지 않은 값이면 CryptographicException (또는 FormatException)을 던집니다.
        /// </summary>
        public static string ToDecrypt(this string cipher)
        {
            if (string.IsNullOrEmpty(cipher))
            {
                return cipher;
            }

            // Text that is not Base64 throws FormatException here, before any key is derived.
            var data = Convert.FromBase64String(cipher);
            byte[] encKey, macKey;
            CreateKeys(out encKey, out macKey);
            // These are the AES IV size and the HMAC-SHA256 tag size. The shortest value ToEncrypt
            // writes is 16 + 16 + 32 = 64 bytes, one padded block.
            const int ivLength = 16, macLength = 32;
            if (data.Length < ivLength + 16 + macLength)
            {
                throw new CryptographicException("Not a value written by ToEncrypt.");
            }

            // The MAC is checked before decrypting, so an altered value fails here and never
            // reaches the padding check.
            using (var hmac = new HMACSHA256(macKey))
            {
                var mac = hmac.ComputeHash(data, 0, data.Length - macLength);
                // Every byte difference is ORed together with no early exit, so the loop takes the
                // same time wherever the bytes differ.
                var diff = 0;
                for (var i = 0; i < macLength; i++)
                {
                    diff |= mac[i] ^ data[data.Length - macLength + i];
                }
                if (diff != 0)
                {
                    throw new CryptographicException("Not a value written by ToEncrypt.");
                }
            }

            using (var aes = Aes.Create())
            {
                aes.Key = encKey;
                var iv = new byte[ivLength];
                Buffer.BlockCopy(data, 0, iv, 0, ivLength);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    // Decrypts only the bytes between the leading IV and the trailing MAC.
                    var plain = decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength - macLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static void CreateKeys(out byte[] encKey, out byte[] macKey)
        {
            // PBKDF2 with 1000 iterations. The two GetBytes calls return consecutive output, so
            // the keys differ. Changing the passphrase, the salt, the count or the order of the
            // calls makes every stored value unreadable.
            using (var kdf = new Rfc2898DeriveBytes(Passphrase, Salt, 1000))
            {
                encKey = kdf.GetBytes(32);
                macKey = kdf.GetBytes(32);
            }
        }
    }
}
