using System;
using System.Text;

namespace SupplierPreferences
{
    /// <summary>
    /// Helper class for encrypting and decrypting text using simple XOR with a shared key.
    /// The same shared XOR key must exist in the 'Encoder' example core DLL so it can decrypt text.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Shared simple encryption key. This must be same in your Encoder example.
        /// </summary>
        static readonly byte[] Key = Encoding.UTF8.GetBytes("SHARED_KEY_PLACEHOLDER");

        /// <summary>
        /// Converts an encrypted Base-64 string back into the original string. It returns null if the input text is Null or Empty.
        /// </summary>
        /// <param name="text">Base-64 encoded encrypted string.</param>
        /// <returns>Original, unencrypted string.</returns>
        public static string Decrypt(string text)
        {
            // Encrypt("") gives "", but this returns null for it, so an empty string does not
            // round-trip.
            if (String.IsNullOrEmpty(text))
            {
                return null;
            }

            // Input that is not valid Base-64 throws FormatException.
            var decrypted = SimpleDecrypt(Convert.FromBase64String(text));

            return decrypted;
        }
    
        /// <summary>
        /// Performs a simple encryption, then returns it as base-64 encoded string. The same text results in the same encoded text every time.
        /// </summary>
        /// <param name="text">String to encrypt.</param>
        /// <returns>Base-64 encoded encrypted string.</returns>
        public static string Encrypt(string text)
        {
            // A null text throws ArgumentNullException.
            return Convert.ToBase64String(SimpleEncrypt(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// Decrypts the data using XOR, because it is such a simple and fast encryption that works very well here. I do not recommend using
        /// it for more serious encryption uses. If you would like to encrypt more serious things, there are a lot of other EncryptionAlgorithm options
        /// built into the .NET Framework.
        /// </summary>
        /// <param name="data">Data to decrypt</param>
        /// <param name="key">Optional key, otherwise uses Helper.Key</param>
        /// <returns>Decrypted string</returns>
        internal static string SimpleDecrypt(byte[] data, byte[] key = null)
        {
            if (key == null)
            {
                key = Key;
            }

            var encrypted = new byte[data.Length];

            // An empty key throws DivideByZeroException at i % key.Length.
            for (var i = 0; i < data.Length; i++)
            {
                // The position term (i + 1) is XORed in along with the key byte, and XOR undoes
                // itself, so this matches SimpleEncrypt step for step. For example, 0x41 at i = 0
                // becomes 0x41 ^ k ^ 1, and XOR with k ^ 1 gives 0x41 again. The cast keeps only
                // the low byte, so at i = 255 the term 256 adds nothing.
                encrypted[i] = (byte)(data[i] ^ key[i % key.Length] ^ ((i + 1)));
            }

           // Bytes from a wrong key are not rejected. Invalid UTF-8 becomes replacement
           // characters.
           return Encoding.UTF8.GetString(encrypted);
        }

        /// <summary>
        /// Encrypts the data using XOR, because it is such a simple and fast encryption that works very well here. I do not recommend using
        /// it for more serious encryption uses. If you would like to encrypt more serious things, there are a lot of other EncryptionAlgorithm options
        /// built into the .NET Framework.
        /// </summary>
        /// <param name="data">Data to encrypt</param>
        /// <param name="key">Optional key, otherwise uses Helper.Key</param>
        /// <returns>Encrypted data</returns>
        internal static byte[] SimpleEncrypt(byte[] data, byte[] key = null)
        {
            if (key == null)
            {
                key = Key;
            }

            var encrypted = new byte[data.Length];

            for (var i = 0; i < data.Length; i++)
            {
                encrypted[i] = (byte)(data[i] ^ ((i + 1)) ^ (key[i % key.Length]));
            }

            return encrypted;
        }
    }
}
