/*
 * Holds a language name string and a Languages value on a game object.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour {

	public string language;

	public Languages languageEnum;
}
