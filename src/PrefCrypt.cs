using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Purchase flags in PlayerPrefs, kept as a keyed hash of the key and value rather than the value
/// itself; a missing or altered entry reads false. Only a completed purchase sets one.
/// </summary>
public static class PrefCrypt
{
    static readonly byte[] secret = Encoding.UTF8.GetBytes("PrefCrypt.purchase");

    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetString(key) == Seal(key, true);
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetString(key, Seal(key, value));
    }

    static string Seal(string key, bool value)
    {
        using (HMACSHA256 hmac = new HMACSHA256(secret))
        {
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(key + (value ? ":1" : ":0"))));
        }
    }
}
