/*
 * Encrypts a string with Rijndael in CBC mode, using 256-bit blocks and zero padding. It writes
 * through a CryptoStream into memory and returns Base64. The singleton is created on its own
 * GameObject the first time Instance is read.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System;

public class UnityPhpEncoder : MonoBehaviour {
	
	protected static UnityPhpEncoder _instance = null;
	public static UnityPhpEncoder Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("UnityPhpEncoder").AddComponent<UnityPhpEncoder> ();
			}
			return _instance;
		}
	}
	
	protected string _ivKey = "IV_PLACEHOLDER000000000000000000";
	protected string _privateKey = "KEY_PLACEHOLDER0";

	public string Encrypt(string plainStr)
	{
		//register Algorithm
        RijndaelManaged chiperKey = new RijndaelManaged();
		chiperKey.KeySize = 256;
		chiperKey.BlockSize = 256;
		chiperKey.Mode = CipherMode.CBC;
		// Zero padding fills the last 32-byte block with zero bytes, which the decrypting side
		// must strip. The IV must be 32 bytes to match the block size.
		chiperKey.Padding = PaddingMode.Zeros;
		chiperKey.IV = Encoding.UTF8.GetBytes(_ivKey);
		chiperKey.Key = Encoding.UTF8.GetBytes(_privateKey);

        ICryptoTransform encryptor = chiperKey.CreateEncryptor();

        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

		//encrypt data
		byte [] plainText = System.Text.Encoding.UTF8.GetBytes(plainStr);

		cryptoStream.Write(plainText, 0,plainText.Length);
		// FlushFinalBlock writes the last padded block; calling ToArray before it would miss that
		// block.
		cryptoStream.FlushFinalBlock();

        byte [] chiperPlainText = memoryStream.ToArray();
        
        return Convert.ToBase64String(chiperPlainText);
	}
}
