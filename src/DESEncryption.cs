/*
 * Encrypts strings with DES under a password. Encrypt makes a random IV, derives an 8-byte key
 * with PBKDF2 using that IV as the salt, and returns Base64 of the IV followed by the ciphertext
 * of the UTF-8 text. TryDecrypt reverses this: it reads the first 8 bytes as both IV and salt. On
 * empty input or any exception it returns false with an empty string instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
    const int Iterations = 1000;
    // n.b. Salt size should be the same as the block size of the symmetric algorithm 
    // used (e.g. for AES it would be 128 bits = 16 bytes). DES in this case.

    public string Encrypt(string plainText, string password)
    {
        if (plainText == null)
            throw new ArgumentNullException("plainText");
        if (string.IsNullOrEmpty(password))
            throw new ArgumentNullException("password");

        DESCryptoServiceProvider cipher = new DESCryptoServiceProvider();
        cipher.GenerateIV();
        var pass = new Rfc2898DeriveBytes(password, cipher.IV, Iterations);
        var key = pass.GetBytes(8);
        using (var memoryStream = new MemoryStream())
        using (var cryptoStream = new CryptoStream(memoryStream, cipher.CreateEncryptor(key, cipher.IV), CryptoStreamMode.Write))
        {
            // The IV goes into the underlying stream ahead of the cipher output, so the result is
            // laid out as 8 IV bytes then ciphertext.
            memoryStream.Write(cipher.IV, 0, cipher.IV.Length);

            var bytes = Encoding.UTF8.GetBytes(plainText);
            cryptoStream.Write(bytes, 0, bytes.Length);
            // Writes the final padded block; without it ToArray would miss the last block.
            cryptoStream.FlushFinalBlock();

            return Convert.ToBase64String(memoryStream.ToArray());
        }
    }

    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {

        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        try
        {
            var bytes = Convert.FromBase64String(cipherText);
            using (var memoryStream = new MemoryStream(bytes))
            {
                var intialVector = new byte[8];
                DESCryptoServiceProvider cipher = new DESCryptoServiceProvider();

                // Consumes the 8-byte IV prefix so the CryptoStream below starts at the
                // ciphertext.
                memoryStream.Read(intialVector, 0, intialVector.Length);

                // The key can only be reproduced with the same salt and iteration count that
                // Encrypt used.
                var pass = new Rfc2898DeriveBytes(password, intialVector, Iterations);
                var key = pass.GetBytes(8);

                using (var cryptoStream = new CryptoStream(memoryStream, cipher.CreateDecryptor(key, intialVector), CryptoStreamMode.Read))
                using (var streamReader = new StreamReader(cryptoStream))
                {
                    plainText = streamReader.ReadToEnd();
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            // Invalid Base64 and padding errors from a wrong key all end here as a false result.
            Console.WriteLine(e);
            plainText = string.Empty;
            return false;
        }
    }
}
