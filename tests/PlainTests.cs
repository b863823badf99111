/*
 * Checks the singletons that need no scene. Each test rebuilds the expected cipher or value itself
 * with RijndaelManaged and compares it with what the code under test returns. Field reads private
 * key fields by reflection so the keys can be derived the same way the code derives them.
 * Transform runs a whole buffer through one cipher. ZeroFilled supplies the zero padding that the
 * PaddingMode.None ciphers here need.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

// Jobs 24 to 27 and 29: the parts that need no scene and no server.
public class PlainTests
{
    /// <summary>
    /// Only instance non-public fields are searched; a missing field gives null from GetField, so
    /// GetValue throws and the test fails instead of skipping the check.
    /// </summary>
    static string Field(object target, string name)
    {
        return (string)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// One TransformFinalBlock call handles the whole buffer; with PaddingMode.None its length must
    /// already be a multiple of the block size.
    /// </summary>
    static byte[] Transform(ICryptoTransform transform, byte[] data) { return transform.TransformFinalBlock(data, 0, data.Length); }

    static byte[] ZeroFilled(string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        // Rounds the length up to the next multiple of 16 bytes, and Array.Resize fills the new
        // bytes with zeros. For example, the 12-byte JSON below becomes 16 bytes, while a text of
        // exactly 16 bytes gains no extra block.
        Array.Resize(ref data, (data.Length + 15) / 16 * 16);
        return data;
    }

    [Fact]
    public void SecurityEncryptsAndDecryptsTrafficAndLocalText()
    {
        Security security = Security.Instance;
        string cipher = security.EncryptLocalText("alice");
        Assert.NotEqual("alice", cipher);
        // Both calls return the same cipher for the same text, so the encryption is deterministic,
        // with no fresh IV per call.
        Assert.Equal(cipher, security.Encrypt("alice"));
        Assert.Equal("alice", security.DecryptLocalText(cipher));
        Assert.Equal(string.Empty, security.EncryptLocalText(string.Empty));
        Assert.Equal(string.Empty, security.DecryptLocalText(string.Empty));

        // A JSON reply as the server sends it: zero-filled, key and IV from the private key's hash.
        byte[] key = Encoding.UTF8.GetBytes(security.PrivateKey);
        // The first 16 hex characters of the hash become 16 UTF-8 bytes, a 128-bit key; the same
        // bytes also serve as the IV.
        Assert.Equal(security.GenerateHash(Field(security, "_privateKey")).Substring(0, 16), security.PrivateKey);
        using (RijndaelManaged aes = new RijndaelManaged { Key = key, IV = key, Padding = PaddingMode.None })
        {
            // Encrypts zero-filled JSON the way the server does, so DecryptJSON must drop the
            // trailing zero bytes to give back the exact string.
            string reply = Convert.ToBase64String(Transform(aes.CreateEncryptor(), ZeroFilled("[{\"id\":\"7\"}]")));
            Assert.Equal("[{\"id\":\"7\"}]", security.DecryptJSON(reply));
        }

        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", security.GenerateHash("abc"));
        Assert.Equal(security.GenerateHash("abc"), security.GenerateHash(Encoding.ASCII.GetBytes("abc")));
        // PublicKey is derived like PrivateKey, but from the device identifier.
        Assert.Equal(security.GenerateHash(SystemInfo.deviceUniqueIdentifier).Substring(0, 16), security.PublicKey);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, security.UserInformation);
        Assert.Equal("LinuxPlayer", security.UserDeviceOS);
    }

    [Fact]
    public void SecurityDecryptsDataUpToItsEndMarkerOnly()
    {
        Security security = Security.Instance;
        string iv = Field(security, "_ivKey");
        // Unlike DecryptJSON, the key here hashes the IV field followed by the private key field,
        // and the IV is the IV field's own bytes.
        byte[] key = Encoding.UTF8.GetBytes(security.GenerateHash(iv + Field(security, "_privateKey")).Substring(0, 16));
        // With the marker the text is 120 + 7 + 6 = 133 bytes, zero-filled to 144, so it spans
        // nine blocks and the marker lies well past the first.
        string payload = new string('x', 120) + "payload";
        using (RijndaelManaged aes = new RijndaelManaged { Key = key, IV = Encoding.UTF8.GetBytes(iv), Padding = PaddingMode.None })
        {
            byte[] marked = Transform(aes.CreateEncryptor(), ZeroFilled(payload + "EOFEDT"));
            // Only the bytes before the marker come back; the marker and the zero fill after it
            // are dropped. The string overload takes base64 and returns text.
            Assert.Equal(payload, Encoding.UTF8.GetString(security.Decrypt(marked)));
            Assert.Equal(payload, security.Decrypt(Convert.ToBase64String(marked)));
            byte[] unmarked = Transform(aes.CreateEncryptor(), ZeroFilled(payload));
            // Without the marker the result is empty, not the whole plaintext.
            Assert.Empty(security.Decrypt(unmarked));
        }
    }

    [Fact]
    public void UnityPhpEncoderEncryptsWithA256BitBlock()
    {
        UnityPhpEncoder encoder = UnityPhpEncoder.Instance;
        string cipher = encoder.Encrypt("hello php");
        // The check mirrors the encoder's format: a 256-bit block with zero padding, whose
        // trailing zeros TrimEnd removes below.
        using (RijndaelManaged aes = new RijndaelManaged { BlockSize = 256, Padding = PaddingMode.Zeros })
        {
            aes.Key = Encoding.UTF8.GetBytes(Field(encoder, "_privateKey"));
            aes.IV = Encoding.UTF8.GetBytes(Field(encoder, "_ivKey"));
            byte[] plain = Transform(aes.CreateDecryptor(), Convert.FromBase64String(cipher));
            // The 9 bytes of "hello php" are zero-padded to one 32-byte block, so the cipher is
            // exactly 32 bytes.
            Assert.Equal(32, Convert.FromBase64String(cipher).Length);
            Assert.Equal("hello php", Encoding.UTF8.GetString(plain).TrimEnd('\0'));
        }
    }

    [Fact]
    public void WSNodeDecrypterReadsTheNodesMessages()
    {
        WSNodeDecrypter decrypter = WSNodeDecrypter.Init;
        using (RijndaelManaged aes = new RijndaelManaged())
        {
            // The defaults are a 128-bit block and PKCS7 padding, so DecryptData must remove PKCS7
            // padding, unlike the zero-filled formats above.
            aes.Key = Encoding.ASCII.GetBytes(Field(decrypter, "keyString"));
            aes.IV = Encoding.ASCII.GetBytes(Field(decrypter, "ivString"));
            string message = "[{\"tipe\":\"ADMSTARTROUND\",\"content\":\"STR\"}]";
            string sent = Convert.ToBase64String(Transform(aes.CreateEncryptor(), Encoding.UTF8.GetBytes(message)));
            Assert.Equal(message, decrypter.DecryptData(sent));
        }
    }

    [Fact]
    public void UIModuleShortensNumbersAndSwitchesGroups()
    {
        // Each factor of 1000 adds a suffix, with its own rounding. 2345678 rounds to two decimals
        // as 2.35M, and 1234567890 to three as 1.235B. The float overloads must give the same
        // strings.
        Assert.Equal("999", UIModule.StringConverter(999));
        Assert.Equal("1.5K", UIModule.StringConverter(1500));
        Assert.Equal("2.35M", UIModule.StringConverter(2345678));
        Assert.Equal("1.235B", UIModule.StringConverter(1234567890));
        Assert.Equal("1.5K", UIModule.StringConverter(1500f));
        Assert.Equal("2.35M", UIModule.StringConverter(2345678f));
        Assert.Equal("1.235B", UIModule.StringConverter(1234567890f));

        CanvasGroup group = new GameObject("group").AddComponent<CanvasGroup>();
        // Alpha, interactable and blocksRaycasts switch together, so a hidden group also stops
        // taking clicks.
        UIModule.GroupSetter(group, false);
        Assert.Equal(0, group.alpha);
        Assert.False(group.interactable || group.blocksRaycasts);
        UIModule.GroupSetter(group, true);
        Assert.Equal(1, group.alpha);
        Assert.True(group.interactable && group.blocksRaycasts);
    }

    [Fact]
    public void PlayerIsActiveOnlyWithEveryBankField()
    {
        // A fresh complete player is built for each case, so each case below changes one field
        // only.
        Func<LLVUser> player = () => new LLVUser { aktf = "1", buybank = "b", buymethodid = "1", buyaccname = "n", sellbank = "b", sellmethodid = "1", sellaccname = "n" };
        Assert.True(player().Aktif());
        LLVUser blank = player();
        blank.aktf = string.Empty;
        // Of the flag values tried, an empty flag still counts as active and only "0" turns the
        // player off.
        Assert.True(blank.Aktif());
        LLVUser off = player();
        off.aktf = "0";
        Assert.False(off.Aktif());
        LLVUser noBuyBank = player();
        noBuyBank.buybank = string.Empty;
        // An empty bank field, whether on the buy or the sell side, is enough to make Aktif false.
        Assert.False(noBuyBank.Aktif());
        LLVUser noSellName = player();
        noSellName.sellaccname = string.Empty;
        Assert.False(noSellName.Aktif());
    }
}
