using UnityEngine;

/// <summary>
/// Sits on the options modal. While one exists, StageID ignores taps on the map.
/// </summary>
public class OptionsController : MonoBehaviour
{
}
