/*
 * Sizes the orthographic camera so its visible width always equals width world units.
 */
using UnityEngine;

public class ChangeScreenAspect : MonoBehaviour 
{
	public int width;
	public int height;

	void Start () 
	{
		GetComponent<Camera>().orthographicSize =  ((float)width / Screen.width) * (Screen.height/ 2f);
	}
}
