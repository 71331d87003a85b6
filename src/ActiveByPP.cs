/*
 * Enables or disables its game object once at start, depending on whether the stored preference
 * string for key equals activeValue. A missing key counts as no match.
 */
using UnityEngine;

public class ActiveByPP : MonoBehaviour
{
	public string key = string.Empty;
	public string activeValue = string.Empty;
	public bool enableWhenValue = true;

	public void Start ()
	{
		if ( PlayerPrefs.HasKey ( key ) )
		{
			if ( PlayerPrefs.GetString ( key ).Equals ( activeValue ) )
			{
				gameObject.SetActive ( enableWhenValue );
			}
			else
			{
				gameObject.SetActive ( !enableWhenValue );
			}
		}
		else
		{
			gameObject.SetActive ( !enableWhenValue );
		}
	}
}
