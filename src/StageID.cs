/*
 * Map stage button. On Start it finds its StageData by ID, shows the zero-padded number and the
 * sprite for its status, and turns on particles when unlocked. Friend avatars are loaded for
 * friends whose score text equals this stage ID. A mouse-up over an unlocked stage calls
 * MapController.ChangeLevelGamePlay with this ID, unless a HUD panel, pregame, options or side
 * quest is open.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SpriteStatus{
	public Sprite sprite;
	public StageStatus status;
}

public class StageID : MonoBehaviour {

	public int ID = 1;
	public TextMesh text;
	public List<SpriteStatus> sprites;
	public TextMesh number;
	private SpriteRenderer m_sprite;
	private bool isLocked;
	public GameObject particles;
	[Tooltip("A simple button click audio")]
	public AudioClip buttonClick;
	public GameObject moldura;
	public GameObject friendImage;
	private EventDelegate callback;

	public void Start()
	{
		callback = new EventDelegate(FindObjectOfType<MapController>(), "ChangeLevelGamePlay");
		// The first parameter is bound to this component's ID field, so ID is read when the
		// delegate executes.
		callback.parameters[0] = new EventDelegate.Parameter(this, "ID");
		m_sprite = transform.transform.GetComponentInChildren<SpriteRenderer>();
		
		// First throws if no stage has this ID, so StageData needs an entry for every placed
		// stage.
		var stage = Manager.Instance.PlayerInformation.StageData.First( x=> x.ID == ID );
		// ID 7 shows "07"; 12 stays "12".
		number.text = ID.ToString().PadLeft(2,'0');
		
		// sprites needs an entry for every status a stage can have, or First throws.
		m_sprite.sprite = sprites.First(x=> x.status == stage.Status).sprite;
		
		// Clicking a locked stage only plays a sound.
		if( stage.Status == StageStatus.locked )
		{
			isLocked = true;
			text.color = Color.white;
		}
		
		else if( stage.Status == StageStatus.unlocked )
		{
			particles.SetActive(true);
		}
	}
	
	public void LoadFriendsScore()
	{
		if(FaceBookController.instance != null && FaceBookController.instance.facebookFriends.Count != 0 )
		{
		
			foreach (FacebookUser friend in FaceBookController.instance.facebookFriends )
			{
				// Scores are compared as text, so a friend whose score is "5" marks stage 5.
				if(friend.score != null && friend.score == ID.ToString())
				{
						moldura.SetActive(true);
						FaceBookController.instance.LoadPictureAPI( friend.imageUrl , FriendPictureCallback);
				}
			}
		}
	}
	
	public void LoadFriendsScore( string friendImageURL )
	{
		FaceBookController.instance.LoadPictureAPI( friendImageURL , FriendPictureCallback);
	}
	
	void FriendPictureCallback(byte[] texture)
	{
		// The 2x2 texture is a placeholder; LoadImage resizes it to the decoded image.
		Texture2D imageImported = new Texture2D(2,2,TextureFormat.RGBA32,false);
		imageImported.LoadImage(texture);
		imageImported.Apply();
		
		// The pivot sits just below center, and 75 pixels map to one world unit.
		Sprite sprite = Sprite.Create(imageImported, new Rect(0, 0, imageImported.width, imageImported.height), new Vector2(0.5f, 0.48f), 75);
		friendImage.GetComponent<SpriteRenderer>().sprite = sprite;
		moldura.SetActive(true);
	}



	public void OnMouseOver()
	{
		// Acts on a left-button release while the pointer is over the stage.
		if (Input.GetMouseButtonUp(0)) 
		{
			if(isLocked)
			{
				//Sound
				AudioController.Instance.Play(buttonClick, AudioController.SoundType.SoundEffect2D, 1.0f, false, true, 0.0f, 1.0f);
			}
			else
			{
				HudController hud = FindObjectOfType<HudController>();
				MapController mc = FindObjectOfType<MapController>();
				SideQuestController sideQuest = FindObjectOfType<SideQuestController>();
				OptionsController options = FindObjectOfType<OptionsController>();
				// Options or side quest being present in the scene at all blocks the click, and
				// the HUD and map controllers must exist.
				if( hud.IsCrystalOpen || hud.IsEnergyOpen || mc.pregameOpen || (options != null) || (sideQuest != null) )  return;
				callback.Execute();
			}
		}
	}
}
