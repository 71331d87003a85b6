/*
 * Holds one roulette award's ID and quantity, and shows the quantity on a label.
 */
using UnityEngine;

public class Awards : MonoBehaviour {

	public RouletteItens ID;
	public UILabel lbl_Value;

	public int qtd;

	public void LoadValue(int value)
	{
		qtd = value;
		lbl_Value.text = value.ToString ();
	}
}
