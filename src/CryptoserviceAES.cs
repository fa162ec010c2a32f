/*
 * AES helpers built on Aes.Create with a key and IV from the caller: text is written through a
 * CryptoStream into memory and returned as raw bytes or Base64, and DecryptStringFromBytes_Aes
 * reverses the byte form with the same key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;


public static class CryptoserviceAES
{
    #region Encrypt

    /// <summary>
    /// Key must be 16, 24 or 32 bytes and IV 16 bytes, or the setters throw; the default CBC mode
    /// with PKCS7 padding fills output to whole 16-byte blocks, so 5 characters of ASCII text
    /// become 16 bytes.
    /// </summary>
    public static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
    {
        byte[] encrypted;
        using (Aes aesAlg = Aes.Create()) {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msEncrypt = new MemoryStream()) {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
                        swEncrypt.Write(plainText);
                    }
                    // Read only after the writer's disposal closes the CryptoStream and flushes
                    // the final padded block; reading earlier would lose that block.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
        return encrypted;
    }

    public static string EncryptStringToString_Aes(string plainText, byte[] Key, byte[] IV)
    {
        // Create an Aes object
        // with the specified key and IV. 
        using (Aes aesAlg = Aes.Create()) {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            // Create the streams used for encryption. 
            using (MemoryStream msEncrypt = new MemoryStream()) {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
                    //Write all data to the stream.
                    swEncrypt.Write(plainText);
                }

                // Base64 of 16 cipher bytes gives 24 characters.
                return Convert.ToBase64String(msEncrypt.ToArray());
            }
        }
    }

    #endregion

    #region Decrypt

    public static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        string plaintext = null;
        using (Aes aesAlg = Aes.Create()) {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            using (MemoryStream msDecrypt = new MemoryStream(cipherText)) {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {
                        // A wrong key or IV, or corrupted input, usually fails at the padding
                        // check and throws CryptographicException instead of returning text.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }
        return plaintext;
    }

    #endregion
}
