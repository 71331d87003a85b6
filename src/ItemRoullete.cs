/*
 * Fills one roulette slot with an item ID, a quantity, a numbered background and an icon. The icon
 * and label are chosen from the RouletteItens value.
 */
using UnityEngine;

public class ItemRoullete : MonoBehaviour {

	public UI2DSprite backgroundImage;
	public UI2DSprite itemImage;
	public UILabel lblQtt;
	public int itemID;
	public int value;

	/// <summary>
	/// Stores the ID as an int and keeps the quantity. Loads the background named by its number
	/// under Roulette/, so 3 loads Roulette/3, then picks the icon by ID. None leaves itemImage
	/// unchanged.
	/// </summary>
	public void SetInfo (RouletteItens ID, int qtt,int background)
	{
		itemID = (int) ID;
		value = qtt;
		// The texture must exist, since its width and height are read right away to build the
		// sprite.
		Texture2D backgroundSprite = Resources.Load<Texture2D> ("Roulette/" + background);
		// The rectangle covers the whole texture, and Vector2.zero puts the pivot at the
		// bottom-left corner.
		backgroundImage.sprite2D = Sprite.Create (backgroundSprite, new Rect (0, 0, backgroundSprite.width, backgroundSprite.height),Vector2.zero);

		lblQtt.text = qtt.ToString ();

		switch (ID) {
		case RouletteItens.None:
			break;
		case RouletteItens.FullEnergy:
			Texture2D itemEnergyTexture2DFullEnergy = Resources.Load<Texture2D> ("Roulette/FullEnergy");
			// FullEnergy replaces the numeric quantity with a localized label.
			lblQtt.text = Localization.Get("FullEnergy");
			itemImage.sprite2D =  Sprite.Create (itemEnergyTexture2DFullEnergy, new Rect (0, 0, itemEnergyTexture2DFullEnergy.width, itemEnergyTexture2DFullEnergy.height), Vector2.zero);
			break;
		case RouletteItens.Silver:
			Texture2D itemEnergyTexture2DSilver = Resources.Load<Texture2D> ("Roulette/Silver");
			itemImage.sprite2D =  Sprite.Create (itemEnergyTexture2DSilver, new Rect (0, 0, itemEnergyTexture2DSilver.width, itemEnergyTexture2DSilver.height), Vector2.zero);
			break;
		case RouletteItens.Gold:
			Texture2D itemEnergyTexture2DGold = Resources.Load<Texture2D> ("Roulette/Gold");
			itemImage.sprite2D =  Sprite.Create (itemEnergyTexture2DGold, new Rect (0, 0, itemEnergyTexture2DGold.width, itemEnergyTexture2DGold.height), Vector2.zero);
			break;
		case RouletteItens.Crystal:
			Texture2D itemEnergyTexture2DCrystal = Resources.Load<Texture2D> ("Roulette/Crystal");
			itemImage.sprite2D =  Sprite.Create (itemEnergyTexture2DCrystal, new Rect (0, 0, itemEnergyTexture2DCrystal.width, itemEnergyTexture2DCrystal.height), Vector2.zero);
			break;
		case RouletteItens.Key:
			Texture2D itemEnergyTexture2DKey = Resources.Load<Texture2D> ("Roulette/Key");
			itemImage.sprite2D =  Sprite.Create (itemEnergyTexture2DKey, new Rect (0, 0, itemEnergyTexture2DKey.width, itemEnergyTexture2DKey.height), Vector2.zero);
			break;
		// EnergyMaxMore reuses the FullEnergy icon but keeps the numeric quantity text set above.
		case RouletteItens.EnergyMaxMore:
			Texture2D itemEnergyTexture2D = Resources.Load<Texture2D> ("Roulette/FullEnergy");
			itemImage.sprite2D =  Sprite.Create (itemEnergyTexture2D, new Rect (0, 0, itemEnergyTexture2D.width, itemEnergyTexture2D.height), Vector2.zero);
			break;
		}
	}
}
