/*
 * Shows the current level's title and animates four counters to the player's collected shoes, keys
 * and two dna counts, all read from the shared Manager player data. UpdateCollectedLabels drives
 * the labels from those counts. ResetLabels animates every label back to zero, and ResetCollected
 * zeroes the stored counts, so the display and the data are cleared separately. Every counter
 * animates with the same short per-step delay.
 */
using UnityEngine;

public class CollectedPanel : MonoBehaviour {

	/// <summary>
	/// Delay passed to every AnimatedLabel.PlayWithCustomDelay call in this class.
	/// </summary>
	private const float CUSTOM_DELAY = 0.01f;

	public UILabel nameFase;
	public AnimatedLabel shoesLabel;
	public AnimatedLabel keysLabel;
	public AnimatedLabel dna1Label;
	public AnimatedLabel dna2Label;

	/// <summary>
	/// Set to true by any positive collected count; it gates only the shoes label animation in
	/// UpdateCollectedLabels.
	/// </summary>
	private bool isTransaction;

	public void UpdateCollectedLabels() {

		nameFase.text = Manager.Instance.CurrentLevel.Title;

		// Each positive count builds an item describing it and sets isTransaction; a zero count
		// skips its block entirely.
		if(Manager.Instance.PlayerInformation.KeysCollected > 0) {
			CurrentItem item = new CurrentItem();
			item.name = "Key";
			item.type = VirtualCurrencyType.GRIND.ToString();
			item.amount = Manager.Instance.PlayerInformation.KeysCollected;
			isTransaction = true;
		}

		if(Manager.Instance.PlayerInformation.ShoesCollected > 0) {
			CurrentItem item = new CurrentItem();
			item.name = "Crystal";
			item.type = VirtualCurrencyType.PREMIUM_GRIND.ToString();
			item.amount = Manager.Instance.PlayerInformation.ShoesCollected;
			isTransaction = true;
		}

		if(Manager.Instance.PlayerInformation.Dna1Collected > 0) {
			CurrentItem item = new CurrentItem();
			item.name = "Dn1";
			item.type = VirtualCurrencyType.GRIND.ToString();
			item.amount = Manager.Instance.PlayerInformation.Dna1Collected;
			isTransaction = true;
		}

		if(Manager.Instance.PlayerInformation.Dna2Collected > 0) {
			CurrentItem item = new CurrentItem();
			item.name = "Dn2";
			item.type = VirtualCurrencyType.GRIND.ToString();
			item.amount = Manager.Instance.PlayerInformation.Dna2Collected;
			isTransaction = true;
		}

		// The shoes label animates only while isTransaction is true, while the keys and both dna
		// labels always animate, even to zero.
		if(isTransaction) {
			shoesLabel.PlayWithCustomDelay(Manager.Instance.PlayerInformation.ShoesCollected, CUSTOM_DELAY);
		}

		keysLabel.PlayWithCustomDelay(Manager.Instance.PlayerInformation.KeysCollected, CUSTOM_DELAY);
		dna1Label.PlayWithCustomDelay(Manager.Instance.PlayerInformation.Dna1Collected, CUSTOM_DELAY);
		dna2Label.PlayWithCustomDelay(Manager.Instance.PlayerInformation.Dna2Collected, CUSTOM_DELAY);
	}

	public void ResetLabels() {

		shoesLabel.PlayWithCustomDelay(0, CUSTOM_DELAY);
		keysLabel.PlayWithCustomDelay(0, CUSTOM_DELAY);
		dna1Label.PlayWithCustomDelay(0, CUSTOM_DELAY);
		dna2Label.PlayWithCustomDelay(0, CUSTOM_DELAY);
	}

	/// <summary>
	/// Clears the stored counts without touching the labels; ResetLabels is the call that brings
	/// the display to zero.
	/// </summary>
	public void ResetCollected() {

		Manager.Instance.PlayerInformation.ShoesCollected = 0;
		Manager.Instance.PlayerInformation.KeysCollected = 0;
		Manager.Instance.PlayerInformation.Dna1Collected = 0;
		Manager.Instance.PlayerInformation.Dna2Collected = 0;
	}
}
