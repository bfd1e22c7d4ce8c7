/*
 * Encrypts and decrypts strings and byte arrays with a password, and computes MD5 hex digests. The
 * string methods convert text with Encoding.Default and Base64 and hand the bytes to EncryptBytes
 * or DecryptBytes. Those two derive a 16-byte key from the password with PasswordDeriveBytes, take
 * the cipher from CreateAlgorithm and stream the data through a CryptoStream into memory.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class CryptoHelper
{
    public static string EncryptString(string text, string password)
    {
        Encoding encoding = Encoding.Default;
        byte[] plainBytes = encoding.GetBytes(text);
        byte[] encryptedBytes = EncryptBytes(plainBytes, password);
        return Convert.ToBase64String(encryptedBytes);
    }

    public static string DecryptString(string text, string password)
    {
        Encoding encoding = Encoding.Default;
        byte[] encryptedBytes = Convert.FromBase64String(text);
        byte[] plainBytes = DecryptBytes(encryptedBytes, password);
        return encoding.GetString(plainBytes);
    }

    public static byte[] DecryptBytes(byte[] data, string password)
    {
        SymmetricAlgorithm algorithm = CreateAlgorithm();
        // Key and IV are built exactly as in EncryptBytes. A different password gives a different
        // key, and FlushFinalBlock then usually throws a CryptographicException because the
        // padding check fails.
        ICryptoTransform transform = algorithm.CreateDecryptor(new PasswordDeriveBytes(password, null).GetBytes(16), new byte[16]);
        MemoryStream output = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
        cryptoStream.Write(data, 0, data.Length);
        // FlushFinalBlock processes the last block and its padding; without it the output would
        // lack its final block.
        cryptoStream.FlushFinalBlock();
        return output.ToArray();
    }

    public static byte[] EncryptBytes(byte[] data, string password)
    {
        SymmetricAlgorithm algorithm = CreateAlgorithm();
        ICryptoTransform transform = algorithm.CreateEncryptor(new PasswordDeriveBytes(password, null).GetBytes(16), new byte[16]);
        MemoryStream output = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
        cryptoStream.Write(data, 0, data.Length);
        cryptoStream.FlushFinalBlock();
        return output.ToArray();
    }

    public static string ComputeMd5Hash(string text)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
        }

        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString(Resources.LogStrings.HexByteFormat()));
        }
        return builder.ToString();
    }

    internal static SymmetricAlgorithm CreateAlgorithm()
    {
        // Both byte methods call this, so changing the cipher here changes encryption and
        // decryption together. A 16-byte key makes this AES-128.
        return new AesManaged();
    }

    public static string Name
    {
        get { return Resources.LogStrings.SettingsEncryptionPassword(); }
    }
}
