/*
 * Provides a lazily created singleton for Rijndael encryption and decryption with 128-bit blocks,
 * MD5 hex hashing and device details. EncryptLocalText and DecryptLocalText form a matching pair
 * that uses the default padding. The byte Decrypt overloads use a key hashed from both stored
 * strings and no padding, then cut the plaintext at an end marker. DecryptJSON uses the hashed
 * private key as both key and IV. The hash methods feed the key derivations, and PublicKey hashes
 * the device identifier.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;

public class Security : MonoBehaviour {
	
	protected static Security _instance = null;
	/// <summary>
	/// Creates a GameObject named Security the first time Instance is read. Awake does not assign
	/// _instance, so a component added any other way is not reused.
	/// </summary>
	public static Security Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject ("Security").AddComponent<Security> ();
			}
			return _instance;
		}
	}

	protected string _ivKey = "IV_PLACEHOLDER00";
	protected string _privateKey = "KEY_PLACEHOLDER0";
	protected string deviceMacAddr = string.Empty;

	public string PublicKey{
		get{
			// Takes the first 16 of the 32 hex characters of the MD5 of the device identifier,
			// giving 16 ASCII bytes, the size of a 128-bit key.
			return GenerateHash(UserDeviceID).Substring(0,16);
		}
	}
	public string PrivateKey{
		get{
			return GenerateHash(_privateKey).Substring(0,16);
		}
	}
	
	void Awake(){
	}

	/// <summary>
	/// Uses the default PKCS7 padding, unlike the Decrypt overloads, so its output is read back by
	/// DecryptLocalText.
	/// </summary>
	public string Encrypt(string plainStr)
	{
        RijndaelManaged chiperKey = new RijndaelManaged();
		chiperKey.KeySize = 128;
		chiperKey.BlockSize = 128;
		chiperKey.Mode = CipherMode.CBC;
		// The IV and key setters need the UTF-8 bytes to be exactly 16 long, to match the 128-bit
		// block and key sizes.
		chiperKey.IV = Encoding.UTF8.GetBytes(_ivKey);
		chiperKey.Key = Encoding.UTF8.GetBytes(_privateKey);

		//encrypt data
		byte [] plainText = System.Text.Encoding.UTF8.GetBytes(plainStr);
		ICryptoTransform crypto = chiperKey.CreateEncryptor();
		byte [] chiperPlainText = crypto.TransformFinalBlock(plainText, 0, plainText.Length);
		
		return System.Convert.ToBase64String(chiperPlainText).TrimEnd();
	}
	
	public string EncryptLocalText(string plain){
		// Empty input returns an empty string without encrypting; a null string throws on Length.
		if(plain.Length <=0 )
            return string.Empty;
        return Encrypt(plain);
	}
	
	
	public string DecryptLocalText(string cipher){
		if(cipher.Length <=0 )
            return string.Empty;
		
		//decrypt cipher
		byte [] cipher2Byte =  Convert.FromBase64String(cipher);
        RijndaelManaged chiperKey = new RijndaelManaged();
		chiperKey.KeySize = 128;
		chiperKey.BlockSize = 128;
		chiperKey.Mode = CipherMode.CBC;
		chiperKey.IV = Encoding.UTF8.GetBytes(_ivKey);
		chiperKey.Key = Encoding.UTF8.GetBytes(_privateKey);
		ICryptoTransform crypto = chiperKey.CreateDecryptor();
		
		
		byte [] pText = crypto.TransformFinalBlock(cipher2Byte,0,cipher2Byte.Length);
		string pString = System.Text.Encoding.UTF8.GetString(pText);
		
		// TrimEnd removes trailing whitespace, so plaintext that ended in spaces or newlines comes
		// back shorter.
		return pString.TrimEnd();
	}
	
	public string Decrypt (string encryptedText){
        // Derives the key from the first 16 hex characters of the MD5 of the IV string followed by
        // the private key string, not from _privateKey directly.
        string key = GenerateHash(_ivKey + _privateKey).Substring(0, 16);
        return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedText), key)).TrimEnd((char)0);
    }
    public byte[] Decrypt(byte[] encryptedText)
    {
        string key = GenerateHash(_ivKey + _privateKey).Substring(0, 16);
        return Decrypt(encryptedText, key);
    }

    /// <summary>
    /// Decrypts with no padding, so encryptedBytes must be a multiple of 16 long. It then looks for
    /// the end marker in the last 106 bytes and returns everything before it, or an empty array
    /// when the marker is not found.
    /// </summary>
    protected byte[] Decrypt(byte[] encryptedBytes, string key)
    {
		var endMarker = "EOFEDT";
		
		var markerBytes = Encoding.UTF8.GetBytes (endMarker);
		Array.Reverse (markerBytes);
		
		// Allows 100 bytes of slack plus the 6 marker bytes. A plaintext shorter than 106 bytes
		// makes the start negative, and Array.Copy throws.
		var tailLength = 100 + markerBytes.Length;

        RijndaelManaged cryptCipher = new RijndaelManaged();
        cryptCipher.KeySize = 128;
        cryptCipher.BlockSize = 128;
        cryptCipher.Mode = CipherMode.CBC;
        cryptCipher.Padding = PaddingMode.None;
        cryptCipher.IV = Encoding.UTF8.GetBytes(_ivKey);
        cryptCipher.Key = Encoding.UTF8.GetBytes(key);

        var decryptor = cryptCipher.CreateDecryptor();

        byte[] plainText = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
        byte[] ret = new byte[] { };
		
		var lastPatternStartPosition = plainText.Length - tailLength;
		
			
		var lastPattern = new byte[tailLength];
		
		
		Array.Copy (plainText, lastPatternStartPosition, lastPattern, 0, tailLength);	
		// Reversing the tail and the marker lets the loop scan backwards from the end. Zero bytes
		// that fill the last block are skipped.
		Array.Reverse (lastPattern);
		
		var hasil = false;
		var posHasil = 0;
		
		var  j = 0;
		
		for(var i = 0 ; i < lastPattern.Length;i++){
			if(lastPattern[i] == 0){
				continue;
			}
			if(lastPattern[i] == markerBytes[j]){
				j++;
				if(j == markerBytes.Length){
					hasil = true;
				    posHasil = lastPattern.Length -1 - i;
					break;
				}
			}else{
				hasil = false;
				// A mismatch restarts the match but does not test the current byte again against
				// the first marker byte.
				j = 0;
			}
			
		}
		
		
		if (hasil){
			markerBytes = null;
			// posHasil is the tail index of the marker's first byte. For example, a 160-byte
			// plaintext has its tail start at 54; a marker at bytes 140 to 145 completes at
			// reversed index 19, so posHasil is 86 and contentLength is 140.
			var contentLength = posHasil + lastPatternStartPosition;
			
			ret = new byte[contentLength];
			
			Array.Copy(plainText,ret,contentLength);
			
			plainText = null;
		} 

        return ret;
    }


    public string DecryptJSON(string encryptedText)
    {
        RijndaelManaged cryptCipher = new RijndaelManaged();
        cryptCipher.KeySize = 128;
        cryptCipher.BlockSize = 128;
        cryptCipher.Mode = CipherMode.CBC;
        cryptCipher.Padding = PaddingMode.None;
        // PrivateKey serves as both IV and key. With no padding, the decoded bytes must be a
        // multiple of 16 long.
        cryptCipher.IV = Encoding.UTF8.GetBytes(PrivateKey);
        cryptCipher.Key = Encoding.UTF8.GetBytes(PrivateKey);

        var decryptor = cryptCipher.CreateDecryptor();

        var dec = Convert.FromBase64CharArray(encryptedText.ToCharArray(), 0, encryptedText.Length);

        byte[] plainText = decryptor.TransformFinalBlock(dec, 0, dec.Length); 

        // Strips the trailing NUL characters left by zero-filled final blocks.
        return System.Text.Encoding.UTF8.GetString(plainText).TrimEnd((char)0);
    }
	
	public string GenerateHash(string msg){
		MD5 md5Hash = MD5.Create();
		
		// Encodes characters outside ASCII as '?' before hashing.
		byte[] data =  System.Text.Encoding.ASCII.GetBytes(msg);
		byte[] HashData = md5Hash.ComputeHash(data);
		
		StringBuilder sBuilder = new StringBuilder();
		for (int i = 0; i < HashData.Length; i++) {
			// Writes each byte as two lowercase hex digits, giving 32 characters for the 16-byte
			// MD5.
			sBuilder.Append(HashData[i].ToString("x2"));
		}
		
		return sBuilder.ToString();
	}
	
	public string GenerateHash(byte [] msg){
		MD5 md5Hash = MD5.Create();
		
		byte[] HashData = md5Hash.ComputeHash(msg);
		
		StringBuilder sBuilder = new StringBuilder();
		for (int i = 0; i < HashData.Length; i++) {
			sBuilder.Append(HashData[i].ToString("x2"));
		}
		
		return sBuilder.ToString();
	}
	
	public string UserInformation{
		get{
			return UserDeviceID;
		}
	}
	
	public string UserDeviceID{
		get{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
	
	public string UserDeviceOS{
		get{
			return Application.platform.ToString();
		}
	}
}
