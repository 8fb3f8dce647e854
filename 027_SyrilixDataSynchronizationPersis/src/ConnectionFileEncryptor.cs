/*
 * Encrypts and decrypts connection-file strings with one of two cipher classes, chosen by the
 * machine's FIPS algorithm policy. Encryption uses TripleDES when the policy is enabled and
 * Rijndael otherwise. When FIPS is off, decryption tries Rijndael first and falls back to
 * TripleDES, so text written under either setting can still be read.
 */
using System;
using Syrilix.Common;
using Syrilix.Data.Synchronization.Persistence.Interfaces;

using Logger = Syrilix.Diagnostics.Logger;
using LoggingLevel = Syrilix.Diagnostics.LoggingLevel;

namespace Syrilix.Data.Synchronization.Persistence
{
    public static class ConnectionFileEncryptor
    {
        #region Constants

        private const string FIPS_REGISTRY_KEY = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy\enabled";

        #endregion

        #region Static methods

        /// <summary>
        /// Read once when the type initializes. A missing value defaults to 0, and only a value
        /// whose string form is exactly "1" counts as enabled, so a policy change takes effect only
        /// after a process restart.
        /// </summary>
        private static readonly bool FipsEnabled = RegistryUtility.ReadValue(FIPS_REGISTRY_KEY, 0).ToString() == "1";

        private static IEncryptor _encryptor;

        /// <summary>
        /// Creates one encryptor on first use and reuses it for every later Encrypt call.
        /// </summary>
        private static IEncryptor GetEncryptor()
        {
            // Singleton
            return _encryptor ?? (_encryptor = FipsEnabled ? (IEncryptor) new TripleDESCiphering() : new RijndaelCiphering());
        }

        public static string Encrypt(string plainText)
        {
            var encryptor = GetEncryptor();

            try
            {
                return encryptor.Encrypt(plainText);
            }
            catch (Exception ex)
            {
                // Wraps any failure with the encryptor's ToString name, e.g. "Error encrypting
                // with RijndaelCiphering.", and keeps the original as the inner exception.
                throw new Exception($"Error encrypting with {encryptor}.", ex);
            }
        }

        public static string Decrypt(string cipherText)
        {
            // Decryption builds fresh cipher instances instead of the cached encryptor, because it
            // may need both ciphers.
            var fallbackEncryptor = new TripleDESCiphering();

            if (!FipsEnabled)
            {
                try
                {
                    var encryptor = new RijndaelCiphering();
                    return encryptor.Decrypt(cipherText);
                }
                catch (Exception ex)
                {
                    // A Rijndael failure, such as a FormatException from the Base64 step, is only
                    // logged, and control drops through to the TripleDES attempt.
                    Logger.Write(LoggingLevel.Info, "Decryption with 'Rijndael' failed with the following error: '{0}'. Using fallback to '{1}'.",
                        ex.Message,
                        fallbackEncryptor.ToString());
                }
            }

            try
            {
                return fallbackEncryptor.Decrypt(cipherText);
            }
            catch (Exception ex)
            {
                if (FipsEnabled)
                {
                    // Under FIPS only TripleDES is tried, so this message explains how to re-save
                    // the connection files.
                    throw new InvalidOperationException("An error occurred during decryption of the connection file - the most likely reason for this is that FIPS compliance has been enabled on the server and therefore the existing connection files can no longer be decrypted. To solve this, temporarily disable FIPS, save the connections without encryption, re-enable FIPS and finally save the connections with encryption again.", ex);
                }

                // Without FIPS the TripleDES error is rethrown unchanged, keeping its stack trace.
                throw;
            }
        }

        #endregion
    }
}
