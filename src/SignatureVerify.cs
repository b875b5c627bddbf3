/*
 * Checks, on Android, that the running app is signed with the expected certificate. It walks from
 * Unity's current activity to the package manager, reads the package's signatures, and compares
 * the first signature's Java hashCode and the MD5 of its bytes with the values stored in Const.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SignatureVerify
{
    /// <summary>
    /// Filled by IsCorrect with the values from the last check, even when they do not match; they
    /// stay 0 and empty until it runs.
    /// </summary>
    internal static int currentHash = 0;
    internal static string myMD5 = "";

    public static bool IsCorrect()
    {
        bool isTrue = true;

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = jo.Call<AndroidJavaObject>("getPackageManager");

        string tmpmyPackageName = jo.Call<string>("getPackageName");

        int tmpGET_SIGNATURES = pm.GetStatic<int>("GET_SIGNATURES");


        AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", tmpmyPackageName, tmpGET_SIGNATURES);


        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");


        // 获取签名
        if (null != signatures && 0 < signatures.Length)
        {

            // 获取当前签名的哈希值
            int hashCode = signatures[0].Call<int>("hashCode");

            // 当前程序签名的MD5
            byte[] signatureByte = signatures[0].Call<byte[]>("toByteArray");


            currentHash = hashCode;
            myMD5 = GetMD5Hash(signatureByte);

            // Both the hash code and the MD5 must match; a package with no signatures returns
            // false before any comparison.
            isTrue = (currentHash == Const.myHashCode) && (myMD5 == Const.myMD5);

            return isTrue;
        }
        else
            return false;
    }



    private static string GetMD5Hash(byte[] bytedata)
    {
        try
        {
            MD5 md5Hash = new MD5CryptoServiceProvider();
            //Create Md5 Hash
            byte[] data = md5Hash.ComputeHash(bytedata);

            StringBuilder sbuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, e.g. 0x0A gives 0a, so the 16-byte
                // MD5 yields a 32-character string to compare with Const.myMD5.
                sbuilder.Append(data[i].ToString("x2"));
            }

            //Return the Hexadecimal Md5 String
            return sbuilder.ToString();

        }
        catch (Exception ex)
        {
            // Any failure is rethrown as a plain Exception carrying only the original message.
            throw new Exception("GetMD5Hash() fail,error:" + ex.Message);
        }
    }
}
