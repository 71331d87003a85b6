using UnityEngine;

/// <summary>
/// The game's in-app billing wrapper, linked from the energy store. Nothing is bought through it here,
/// so every purchase stays unpaid.
/// </summary>
public class PaymentIAB : MonoBehaviour
{
}
