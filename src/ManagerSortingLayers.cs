/*
 * Every 0.2 seconds sorts the ChangedSortingLayers found at Start by z and gives the lowest z the
 * highest layer name; with z values 0, 5 and 9 they get Layer2, Layer1 and Layer0.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ManagerSortingLayers : MonoBehaviour
{
	private List<ChangedSortingLayers> m_layers;
	private bool m_update = false;

	public void Start()
	{
		// Collected once, so objects created later are never updated.
		m_layers = FindObjectsOfType<ChangedSortingLayers>().ToList();
		StartCoroutine(UpdateLayers());
	}

	public void OnDestroy ()
	{
		m_update = false;
	}

	public IEnumerator UpdateLayers()
	{
		m_update = true;
		while (m_update)
		{
			var ordered = m_layers.OrderBy(x => x.transform.position.z).ToList();
			for (int i = 0, j = ordered.Count - 1; i < ordered.Count && j >= 0; i++, j--)
			{
				ordered[i].UpdateSortingLayers("Layer" + j);
			}
			yield return new WaitForSeconds(0.2f);
		}
	}
}
