using UnityEngine;

/// <summary>
/// Classe do bloqueador
/// </summary>
public class Blocker : MonoBehaviour
{
}
