/*
 * Stores serializable objects in PlayerPrefs as Base64 text of their BinaryFormatter bytes and
 * reads them back, using one shared static formatter.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class PlayerPrefsSerializer
{

	public static BinaryFormatter bf = new BinaryFormatter ();

	public static void Save (string prefKey, object serializableObject)
	{
		MemoryStream memStr1 = new MemoryStream ();

		bf.Serialize (memStr1, serializableObject);
		string s = Convert.ToBase64String (memStr1.ToArray ());
		PlayerPrefs.SetString (prefKey, s);
	}

	/// <summary>
	/// Returns null when the key is missing or holds an empty string. Otherwise it decodes and
	/// deserializes the stored value.
	/// </summary>
	public static object Load (string prefKey)
	{
		string savedData = PlayerPrefs.GetString (prefKey, string.Empty);
		if (savedData == string.Empty) {
			return null;
		}
		MemoryStream memStr2 = new MemoryStream (Convert.FromBase64String (savedData));
		
		return bf.Deserialize (memStr2);
	}

	/// <summary>
	/// For a missing key, returns default(T) boxed as object. Unlike Load, it does not treat an
	/// empty stored string as missing, and the cast throws if the stored type is not T.
	/// </summary>
	public static object Load<T> (string prefKey)
	{
		if (!PlayerPrefs.HasKey (prefKey)) {
			return default(T);
		}
		string savedData = PlayerPrefs.GetString (prefKey);
		
		MemoryStream memStr2 = new MemoryStream (Convert.FromBase64String (savedData));

		return (T)bf.Deserialize (memStr2);
	}
}
