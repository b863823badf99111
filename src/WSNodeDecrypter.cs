/*
 * Decrypts Base64 text with Rijndael in CBC mode, using 128-bit blocks, a 256-bit key and PKCS7
 * padding, and reads the result as text. One instance is created through Init and kept across
 * scene loads.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class WSNodeDecrypter : MonoBehaviour {
	
	protected static WSNodeDecrypter _instance = null;
	public static WSNodeDecrypter Init{
		get{
			// Unity's bool check also treats a destroyed component as missing, so a new GameObject
			// is made after destruction.
			if(!_instance){
				_instance = new GameObject("Node Decrypt").AddComponent<WSNodeDecrypter>();
			}
			return _instance;
		}
	}
	
	
	private string keyString = "KEY_PLACEHOLDER_0000000000000000";
	private string ivString  = "IV_PLACEHOLDER00";
	
    private string stdkey = "STD_KEY_PLACEHOLDER";
    private string stdiv  = "STD_IV_PLACEHOLDER";

    private string AuthorizationCode = "AUTHORIZATION_CODE_PLACEHOLDER";

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public string DecryptData(string code){ 
		byte [] keyBytes = Encoding.ASCII.GetBytes(keyString);
		byte [] ivBytes = Encoding.ASCII.GetBytes(ivString);
		
		using(RijndaelManaged rijndael = new RijndaelManaged()
			  {Key = keyBytes, IV = ivBytes, Mode = CipherMode.CBC})
		{
			// CreateDecryptor receives keyBytes and ivBytes explicitly, so changing the sizes
			// after the initializer does not change the key used. keyString must give 32 bytes and
			// ivString 16; invalid Base64 throws FormatException.
			rijndael.BlockSize = 128;
			rijndael.KeySize = 256;
			using(MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(code)))
			using(CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(keyBytes,ivBytes), CryptoStreamMode.Read))
			{
				return new StreamReader(cryptoStream).ReadToEnd();
			}
		}
	}
	

}
