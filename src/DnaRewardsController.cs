/*
 * Removes its own GameObject whenever Destroyer is called.
 */
using UnityEngine;

public class DnaRewardsController : MonoBehaviour {
    public void Destroyer()
    {
        Destroy(gameObject);
    }
}
