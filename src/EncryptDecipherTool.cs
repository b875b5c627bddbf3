/*
 * Encrypts UTF-8 text with AES in ECB mode with PKCS7 padding and returns Base64, and Decipher
 * reverses it; the one-argument overloads use the class's built-in key.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System;

public class EncryptDecipherTool
{
    static string key = "YOUR_32_CHAR_AES_KEY_PLACEHOLDER";

    //加密方法
    public static string Encrypt(string content)
    {
        return Encrypt(content, key);
    }

    public static string Encrypt(string content, string k)
    {
        // 256-AES key
        byte[] keyArray = Encoding.UTF8.GetBytes(k);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(content);
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
    
    public static string Decipher(string content)
    {
        return Decipher(content, key);
    }

    public static string Decipher(string content, string k)
    {
        byte[]keyArray = Encoding.UTF8.GetBytes(k);
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();

        // Input must be Base64 from Encrypt with the same key; bad Base64 throws FormatException,
        // and a wrong key usually fails the padding check with CryptographicException.
        var toDecipherArray = Convert.FromBase64String(content);
        byte[] resultArray = cTransform.TransformFinalBlock(toDecipherArray, 0, toDecipherArray.Length);
        return Encoding.UTF8.GetString(resultArray);
    }
}
