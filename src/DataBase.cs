/*
 * Holds inspector-set game data: item costs, per-category tattoo counts, lock flags, sprites and
 * the coinForAds amount. It also holds a fixed table of accounts, each pairing a short code with
 * an array of strings. DataSave is a small serializable record of coins and item lock flags, in a
 * form that BinaryFormatter-based saving such as PlayerPrefsSerializer can write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Networking;
using UniRx;

public class DataBase : MonoBehaviour
{

	public string accountID;
	public List<int> itemCostList;
	public List<int> tattooNumInCategory;

	public List<bool> tattooIsLockList;
	public List<Sprite> tattooBtnSpriteList;
	public List<Sprite> tattooSpriteList;

	public int coinForAds = 50;

	/// <summary>
	/// Six entries, each with a five-string value array in the same order, so a given index means
	/// the same field in every entry.
	/// </summary>
	public Accounts[] accounts = new Accounts[] {  
			new Accounts ("BB", new string[] {
			"com.jalsazo.*",
			"JalsaZo",
			"#jalsazo",
			"white",
			"https://docs.example/privacy-policy-1"

	}),
			new Accounts ("BBA", new string[] {
			"com.norrirel.*",
			"NorriRel+Apps",
			"#norrirelapps",
			"white",
			"https://docs.example/privacy-policy-2"

	}),
			new Accounts ("YMA", new string[] {
			"com.zaldadex.*",
			"Zaldadex+Apps",
			"#yamiapps",
			"white",
			"https://docs.example/privacy-policy-3"

	}),
			new Accounts ("BA", new string[] {
			"com.seltemex.*",
			"SelteMex",
			"#seltemex",
			"black",
			"https://docs.example/privacy-policy-4"

	}),
			new Accounts ("BRB", new string[] {
			"com.belrodor.*",
			"BelroDor",
			"#belrodor",
			"black",
			"https://docs.example/privacy-policy-5"

	}),
			new Accounts ("BNT", new string[] {
			"com.meltania.*",
			"MeltaniaGames",
			"#meltaniagames",
			"black",
			"https://docs.example/privacy-policy-6"

	})
		};


	/// <summary>
	/// Plain holder that pairs a code with its string values. The constructor stores the given
	/// array as-is.
	/// </summary>
	public class Accounts
	{
		public string code;
		public string[] value;

		public Accounts (string code, string[] value)
		{
			this.code = code;
			this.value = value;
		}
	}

}

/// <summary>
/// Serializable lets BinaryFormatter write the coin count together with the lock list.
/// </summary>
[Serializable]
public class DataSave
{
	public int coin;
	public List<bool> itemLockList;

}
