/*
 * Decrypts byte arrays with DES, using the key and IV serialized on an EncryptionHelper found in
 * the scene. The single-argument-pair DecryptData fetches those values and calls the overload
 * taking a KeyRing. That overload decrypts through DecryptFromMemory and then resizes the result
 * to the expected size.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;

public class EncryptionHelper : MonoBehaviour
{
    private static EncryptionHelper s_instance = null;
    public static EncryptionHelper Instance
    {
        get
        {
            // Searched in the scene on each access until one is found. Null when the scene has
            // none, and DecryptData then returns null.
            if (s_instance == null)
            {
                s_instance = GameObject.FindObjectOfType(typeof(EncryptionHelper)) as EncryptionHelper;
            }
            return s_instance;
        }
    }

    [SerializeField]
    private byte[] Key;

    [SerializeField]
    private byte[] IV;

    [Serializable]
    public class KeyRing
    {
        public byte[] Key { get; set; }
        public byte[] IV { get; set; }
    }

    private static MD5 s_hasher;

    private static MD5 Hasher
    {
        get
        {
            if (s_hasher == null)
            {
                s_hasher = MD5.Create();
            }

            return s_hasher;
        }
    }

    public static byte[] DecryptData(int size, byte[] encryptedData)
    {
        KeyRing keyRing = null;
        byte[] result = null;

        if (Instance != null)
        {
            keyRing = new KeyRing()
            {
                Key = Instance.Key,
                IV = Instance.IV
            };
            result = DecryptData(size, keyRing, encryptedData);
        }

        return result;
    }


    /// <summary>
    /// A null key ring returns the input unchanged. Otherwise the output is resized to size, which
    /// trims or zero-pads it; for example, 24 decrypted bytes with size 20 keep the first 20.
    /// </summary>
    public static byte[] DecryptData(int size, KeyRing keyRing, byte[] encryptedData)
    {
        if (keyRing != null)
        {
            byte[] result = DecryptFromMemory(encryptedData, keyRing.Key, keyRing.IV);
            if (result != null)
            {
                Array.Resize(ref result, size);
                return result;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return encryptedData;
        }
    }





    /// <summary>
    /// Returns null after a CryptographicException, for example a wrong key or bad padding.
    /// </summary>
    public static byte[] DecryptFromMemory(byte[] data, byte[] key, byte[] IV)
    {
        try
        {
            // Create a decrytor to perform the stream transform.
            ICryptoTransform decryptor = new DESCryptoServiceProvider().CreateDecryptor(key, IV);
            byte[] result = decryptor.TransformFinalBlock(data, 0, data.Length);
            return result;
        }
        catch (CryptographicException ex)
        {
            DebugUtils.FatalAssert(ex.Message);
            return null;
        }
    }

}
