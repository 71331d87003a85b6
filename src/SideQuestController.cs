using UnityEngine;

/// <summary>
/// Sits on the side-quest modal. While one exists, StageID ignores taps on the map.
/// </summary>
public class SideQuestController : MonoBehaviour
{
}
