using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hero slot of the pre-game team. It shows the owned hero's level and evolution.
/// </summary>
public class PreGameEvolutionController : MonoBehaviour
{
	public UILabel lblLevel;
	/// <summary>
	/// One object per EvolutionLevel, in the enum's order; only the hero's own is shown.
	/// </summary>
	public List<GameObject> evolutions;

	public void LoadCurrentEvolution(HeroData h)
	{
		lblLevel.text = h.level.ToString();
		for (int i = 0; i < evolutions.Count; i++)
			evolutions[i].SetActive(i == (int)h.Evolution);
	}
}
