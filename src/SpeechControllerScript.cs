using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Localization;

/// <summary>
/// Picks the speech-bubble lines of monsters (null means stay silent) and keeps the last-cry
/// clips of the hero and the orks for static access.
/// </summary>
public class SpeechControllerScript : MonoBehaviour {
	public List<AudioClip> HeroLastCries;
	public static List<AudioClip> HeroLastCriesStatic;
	public List<AudioClip> OrkLastCries;
	public static List<AudioClip> OrkLastCriesStatic;

	const int MonsterMockeryLines = 6;
	const int KillerMockeryLines = 5;
	const int MonsterTauntLines = 6;
	const int MonsterLastCryLines = 5;

	void Awake () {
		HeroLastCriesStatic = HeroLastCries;
		OrkLastCriesStatic = OrkLastCries;
	}

	// Said over the fallen hero; every monster near the camera is asked at once, so half stay
	// silent.
	public static string MonsterMockery() {
		if (Random.Range(0, 2) == 0){
			return null;
		}
		return Line("MonsterMockery", MonsterMockeryLines);
	}

	// Said by the monster that has just landed on the hero.
	public static string KillerMockery() {
		return Line("KillerMockery", KillerMockeryLines);
	}

	// Asked at the top of every jump near the hero, so only one time in four gets a line.
	public static string MonsterTaunt() {
		if (Random.Range(0, 4) != 0){
			return null;
		}
		return Line("MonsterTaunt", MonsterTauntLines);
	}

	// The callers already let only one death in ten speak.
	public static string MonsterLastCry() {
		return Line("MonsterLastCry", MonsterLastCryLines);
	}

	static string Line(string key, int count) {
		// Keys run from key1 to keyN.
		return LocalizationText.GetText(key + Random.Range(1, count + 1));
	}
}
