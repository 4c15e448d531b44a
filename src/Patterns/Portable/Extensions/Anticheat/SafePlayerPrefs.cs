/*
 * Saves ints, floats and strings in PlayerPrefs with a hash of each value, and on reading returns
 * the caller's default when the value and its hash disagree. Every setter writes two entries: the
 * value under its key, and its hash under a key built from the hash of CHECKSUM plus that key.
 * DeleteKey and the getters derive that second key the same way.
 */
namespace Patterns.Portable.Extensions.Anticheat
{
	using UnityEngine;

	public class SafePlayerPrefs
	{
		public const string CHECH_SUM_KEY = "CHECKSUM";

		public static int GenerateChecksum(string keyValue)
		{
			return keyValue.GetHashCode();
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey((CHECH_SUM_KEY + key).GetHashCode().ToString());
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.SetInt((CHECH_SUM_KEY + key).GetHashCode().ToString(), value.GetHashCode());
		}

		public static string GetString(string key, string defaultValue = "")
		{
			var outString = PlayerPrefs.GetString(key, defaultValue);
			// A checksum that was never written reads as 0, so an unhashed or hand-edited string
			// falls back to defaultValue.
			var checksum = PlayerPrefs.GetInt((CHECH_SUM_KEY + key).GetHashCode().ToString());
			if (outString.GetHashCode() != checksum)
			{
				outString = defaultValue;
			}

			return outString;
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			// An int hashes to itself, so SetInt("Coins", 50) stores 50 both under Coins and under
			// the derived checksum key.
			PlayerPrefs.SetInt((CHECH_SUM_KEY + key).GetHashCode().ToString(), value.GetHashCode());
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			var outInt = PlayerPrefs.GetInt(key, defaultValue);
			var checkSum = PlayerPrefs.GetInt((CHECH_SUM_KEY + key).GetHashCode().ToString());
			// The value is reset only when the checksum differs both from defaultValue and from
			// the value's hash.
			if (checkSum != defaultValue && outInt.GetHashCode() != checkSum)
			{
				Debug.LogError(key + " Has Been Modified");
				outInt = defaultValue;
			}

			return outInt;
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
			PlayerPrefs.SetInt((CHECH_SUM_KEY + key).GetHashCode().ToString(), value.GetHashCode());
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			float outFloat = defaultValue;

			outFloat = PlayerPrefs.GetFloat(key, defaultValue);
			var checkSum = PlayerPrefs.GetInt((CHECH_SUM_KEY + key).GetHashCode().ToString());
			if (checkSum != defaultValue && outFloat.GetHashCode() != checkSum)
			{
				outFloat = defaultValue;
			}

			return outFloat;
		}
	}
}
