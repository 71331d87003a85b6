using UnityEngine;
using System.IO;

/// <summary>
/// Tile of the objective. Shows its icon and value
/// </summary>
public class ObjectiveTile : MonoBehaviour
{
	/// <summary>
	/// Path to load the sprites into the objectives tiles
	/// </summary>
	private const string CUSTOM_PATH = "Game/Objectives/";
	/// <summary>
	/// The icon image component from the ngui
	/// </summary>
	public UI2DSprite iconImage;
	/// <summary>
	/// The qtt label component from the ngui
	/// </summary>
	public UILabel qttLabel;
	
	/// <summary>
	/// Sets the objective info.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void SetObjectiveInfo(Objective obj)
	{
		UpdateProgress(obj);
		iconImage.sprite2D = obj.Image;
	}
	
	/// <summary>
	/// Updates the progress of the objective.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void UpdateProgress(Objective obj)
	{
		// Shows what is left: needed 30 and current 12 gives "18". The value goes negative if
		// progress passes the need.
		qttLabel.text = (obj.neededProgress-obj.currentProgress).ToString();

	}
}
