using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES with a SHA-256 key from the key string; the random IV is stored before the cipher text,
/// all in Base64. Decrypting anything else, such as plain JSON, throws.
/// </summary>
public static class Encryptor
{
    public static string Encrypt(string plain, string key)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            byte[] iv = RandomNumberGenerator.GetBytes(16);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv);
            byte[] output = new byte[iv.Length + cipher.Length];
            iv.CopyTo(output, 0);
            cipher.CopyTo(output, iv.Length);
            return Convert.ToBase64String(output);
        }
    }

    public static string Decrypt(string cipher, string key)
    {
        byte[] input = Convert.FromBase64String(cipher);
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(key);
            byte[] plain = aes.DecryptCbc(input.AsSpan(16), input.AsSpan(0, 16));
            return Encoding.UTF8.GetString(plain);
        }
    }

    private static byte[] DeriveKey(string key)
    {
        return SHA256.HashData(Encoding.UTF8.GetBytes(key));
    }
}
