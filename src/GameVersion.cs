/*
 * Has empty Start and Update methods, so it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameVersion : MonoBehaviour 
{
	void Start () 
	{
	}

	void Update () 
	{
	}
}
