using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Top bar ("pnl_Top") of the map and game over scenes: energy with its refill countdown, crystals (kept
/// in Shoes), keys and both DNA, and the energy and crystal stores it opens.
/// </summary>
public class HudController : MonoBehaviour
{
	private const string ENERGY_STORE = "Modais/pnl_ModalEnergia";
	private const string CRYSTAL_STORE = "Modais/pnl_ModalLojaDiamente";
	private const string CRYSTAL_CLONE = "pnl_ModalLojaDiamente(Clone)";
	private const int ANIMATION_STEPS = 20;
	private const float ANIMATION_DELAY = 0.02f;

	public UILabel lblEnergy;
	public UILabel lblEnergyTime;
	public UILabel lblCrystal;
	public UILabel lblKeys;
	public UILabel lblDna1;
	public UILabel lblDna2;
	/// <summary>
	/// Characters that DesableHeros hides while a store is open.
	/// </summary>
	public List<GameObject> heros = new List<GameObject>();

	/// <summary>
	/// True when the next store opens over the scene itself, false when over another modal (the crystal
	/// store opened from the energy store). It is true again once no store is open.
	/// </summary>
	public bool m_FirstOpenModal = true;

	private int[] m_shown = new int[4];
	private bool m_herosHidden;

	public bool IsEnergyOpen { get; set; }

	/// <summary>
	/// The crystal store has no controller of its own, so it is open while its clone is in the scene.
	/// </summary>
	public bool IsCrystalOpen
	{
		get { return GameObject.Find(CRYSTAL_CLONE) != null; }
	}

	/// <summary>
	/// Set when the crystal store opens from the energy store, which stays open beneath it.
	/// </summary>
	public bool IsEnergyandCrystalOpen
	{
		set { IsEnergyOpen = value; }
	}

	void Start()
	{
		LoadHud();
	}

	void Update()
	{
		// Manager refills energy over time, so the energy and its countdown are redrawn every frame.
		PlayerData player = Manager.Instance.PlayerInformation;
		lblEnergy.text = player.CurrentEnergy + "/" + player.MaxEnergy;
		if (player.CurrentEnergy >= player.MaxEnergy)
		{
			lblEnergyTime.text = Localization.Get("FullEnergy");
		}
		else
		{
			TimeSpan left = Manager.Instance.GetEnergyTimeSpan();
			if (left < TimeSpan.Zero)
				left = TimeSpan.Zero;
			lblEnergyTime.text = string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds);
		}

		if (!IsEnergyOpen && !IsCrystalOpen)
		{
			m_FirstOpenModal = true;
			if (m_herosHidden)
			{
				foreach (GameObject hero in heros)
					hero.SetActive(true);
				m_herosHidden = false;
			}
		}
	}

	public void LoadHud()
	{
		m_shown = counters();
		showCounters();
	}

	/// <summary>
	/// Counts the labels from what they show to the player's current totals.
	/// </summary>
	public void LoadHudAnimated()
	{
		StartCoroutine(countTo(counters()));
	}

	private IEnumerator countTo(int[] target)
	{
		int[] from = (int[])m_shown.Clone();
		for (int step = 1; step <= ANIMATION_STEPS; step++)
		{
			yield return new WaitForSeconds(ANIMATION_DELAY);
			for (int i = 0; i < target.Length; i++)
				m_shown[i] = from[i] + (target[i] - from[i]) * step / ANIMATION_STEPS;
			showCounters();
		}
	}

	private int[] counters()
	{
		PlayerData player = Manager.Instance.PlayerInformation;
		return new int[] { player.Shoes, player.Keys, player.Dna1, player.Dna2 };
	}

	private void showCounters()
	{
		lblCrystal.text = m_shown[0].ToString();
		lblKeys.text = m_shown[1].ToString();
		lblDna1.text = m_shown[2].ToString();
		lblDna2.text = m_shown[3].ToString();
	}

	public void OpenStoreEnergia()
	{
		if (m_FirstOpenModal)
			DesableHeros();
		IsEnergyOpen = true;
		NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>(ENERGY_STORE));
	}

	/// <summary>
	/// Manager.OpenCrystalModal adds the store itself before calling this, so a store already open is kept.
	/// The store has no script of its own, so its back-button handler is added here.
	/// </summary>
	public void OpenStoreCrystal()
	{
		if (m_FirstOpenModal)
			DesableHeros();
		GameObject store = GameObject.Find(CRYSTAL_CLONE);
		if (store == null)
			store = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load<GameObject>(CRYSTAL_STORE));
		BackButtonController.Instance.backButtonList.Add(new EventDelegate(store.GetComponent<CloseController>(), "Close"));
	}

	public void DesableHeros()
	{
		foreach (GameObject hero in heros)
			hero.SetActive(false);
		m_herosHidden = true;
	}
}
