/*
 * Stores player settings and sign-in and time records in PlayerPrefs, one key each. A getter that
 * finds its key missing writes a default first and returns it, so later Has checks report true.
 * The volume setters accept only 0 to 1 and the sign-in count only non-negative values;
 * out-of-range input is logged and nothing is written. Only the privacy, joystick and last-time
 * setters call PlayerPrefs.Save themselves.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsManager
{
   private const string MUSIC_VOLUME_KEY = "music_volume";
   private const string EFFECT_VOLIME_KEY = "effect_volume";
   private const string SIGNDATE_KEY = "SignDate";
   private const string LASTTIME_KEY = "LastTime";
   private const string SIGNCOUNT_KEY = "SignCount";
   private const string PRIVACY_KEY = "privacy";
   private const string JOYSTICK_KEY = "joystick";

   public static void SetMusicVolume(float volume)
   {
      // Both ends are allowed; a value of 1.2, for example, leaves the stored volume unchanged.
      if (volume >= 0f && volume <= 1f)
      {
         PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, volume);
      }
      else
      {
         Debug.LogError("Master volume out of range");
      }
   }

   public static float GetMusicVolume()
   {
      if (hasMusicKey())
      {
         return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY);
      }
      else
      {
         // A missing key stores and returns full volume, 1.
         SetMusicVolume(1f);
         Debug.Log("No music Key, set to dafault value: 0.5");
         return 1f;
      }
   }

   public static bool hasMusicKey()
   {
      return PlayerPrefs.HasKey(MUSIC_VOLUME_KEY);
   }

   public static void SetSFXVolume(float volume)
   {
      if (volume >= 0f && volume <= 1f)
      {
         PlayerPrefs.SetFloat(EFFECT_VOLIME_KEY, volume);
      }
      else
      {
         Debug.LogError("Effect Sound out of range");
      }
   }


   public static float GetSFXVolume()
   {
      if (hasEffectKey())
      {
         return PlayerPrefs.GetFloat(EFFECT_VOLIME_KEY);
      }
      else
      {
         // Same default as music: a missing key stores and returns 1.
         SetSFXVolume(1f);
         Debug.Log("No Effect Sound Key, set to dafault value: 0.5");
         return 1f;
      }
   }

   public static bool hasEffectKey()
   {
      return PlayerPrefs.HasKey(EFFECT_VOLIME_KEY);
   }

   public static void SetSignInDate(DateTime date)
   {
      // Stored in the invariant culture's format, which DateTime.Parse reads back whatever the
      // device's culture is now.
      var dateString = date.ToString(CultureInfo.InvariantCulture);
      if (!AllExtension.IsNullOrEmpty(dateString))
      {
         PlayerPrefs.SetString(SIGNDATE_KEY, dateString);
      }
      else
      {
         Debug.LogError("date is notavailable");
      }
   }

   public static DateTime GetSignInDate()
   {
      if (hasSignInDateKey())
      {
         // Parses with the same invariant culture the setter writes with.
         return DateTime.Parse(PlayerPrefs.GetString(SIGNDATE_KEY), CultureInfo.InvariantCulture);
      }
      else
      {
         // A missing key stores and returns DateTime.MinValue.
         SetSignInDate(DateTime.MinValue);
         Debug.Log("No SIGNDATE_KEY, set to dafault value");
         return DateTime.MinValue;
      }
   }

   public static bool hasSignInDateKey()
   {
      return PlayerPrefs.HasKey(SIGNDATE_KEY);
   }

   public static void SetSignInCount(int count)
   {
      // Zero is allowed; a negative count is logged and not stored.
      if (count >= 0)
      {
         PlayerPrefs.SetInt(SIGNCOUNT_KEY, count);
      }
      else
      {
         Debug.LogError("date is notavailable");
      }
   }

   public static int GetSignInCount()
   {
      if (hasSignInCountKey())
      {
         return PlayerPrefs.GetInt(SIGNCOUNT_KEY);
      }
      else
      {
         SetSignInCount(0);
         Debug.Log("No SIGNCOUNT_KEY, set to dafault value 0");
         return 0;
      }
   }

   public static bool hasSignInCountKey()
   {
      return PlayerPrefs.HasKey(SIGNCOUNT_KEY);
   }

   public static void SetPrivacy(bool isAgree)
   {
      // Stored as 1 or 0 and saved to disk at once.
      PlayerPrefs.SetInt(PRIVACY_KEY, isAgree ? 1 : 0);
      PlayerPrefs.Save();
   }

   public static bool GetPrivacy()
   {
      if (HasPrivacyKey())
      {
         // Any nonzero stored int reads as true.
         return PlayerPrefs.GetInt(PRIVACY_KEY) != 0;
      }
      else
      {

         // A missing key stores false, so privacy reads as not agreed until SetPrivacy(true) is
         // called.
         SetPrivacy(false);
         Debug.Log("No PRIVACY_KEY, set to dafault value: false");
         return false;
      }
   }

   public static bool HasPrivacyKey()
   {
      return PlayerPrefs.HasKey(PRIVACY_KEY);
   }

   public static void SetJoyStick(bool isShow)
   {
      PlayerPrefs.SetInt(JOYSTICK_KEY, isShow ? 1 : 0);
      PlayerPrefs.Save();
   }

   public static bool GetJoyStick()
   {
      if (HasJoyStickKey())
      {
         return PlayerPrefs.GetInt(JOYSTICK_KEY) != 0;
      }
      else
      {
         // A missing key stores and returns false, as with privacy.
         SetJoyStick(false);
         Debug.Log("No JOYSTICK_KEY, set to dafault value: false");
         return false;
      }
   }

   private static bool HasJoyStickKey()
   {
      return PlayerPrefs.HasKey(JOYSTICK_KEY);
   }

   public static void SetLastTime(DateTime time)
   {
      // ToBinary packs the ticks together with the DateTime kind into one long, kept here as a
      // decimal string.
      PlayerPrefs.SetString(LASTTIME_KEY, time.ToBinary().ToString());
      PlayerPrefs.Save();
   }

   public static DateTime GetLastTime()
   {
      if (HasLasttimeKey())
      {
         // FromBinary restores the kind along with the ticks.
         return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(LASTTIME_KEY)));
      }
      else
      {
         // On first read, the current time from FunctionScript.GetCurrentTime is stored and
         // returned.
         var curTime = FunctionScript.GetCurrentTime();
         SetLastTime(curTime);
         Debug.Log("No lasttimekey Key, set to dafault value: now");
         return curTime;
      }
   }

   public static bool HasLasttimeKey()
   {
      return PlayerPrefs.HasKey(LASTTIME_KEY);
   }
}
