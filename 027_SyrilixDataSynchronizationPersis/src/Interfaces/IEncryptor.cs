namespace Syrilix.Data.Synchronization.Persistence.Interfaces
{
    /// <summary>
    /// Interface for encryption
    /// </summary>
    public interface IEncryptor
    {
        /// <summary>
        /// Encrypts the plain text.
        /// </summary>
        /// <param name="plainText">The plain text.</param>
        /// <returns></returns>
        string Encrypt(string plainText);

        /// <summary>
        /// Decrypts the cipherText.
        /// </summary>
        /// <param name="cipherText">The cipher text.</param>
        /// <returns></returns>
        string Decrypt(string cipherText);
    }
}
