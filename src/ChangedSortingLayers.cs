using UnityEngine;

/// <summary>
/// An object whose draw order ManagerSortingLayers sets from its depth.
/// </summary>
public class ChangedSortingLayers : MonoBehaviour
{
    public void UpdateSortingLayers(string layerName)
    {
        GetComponent<Renderer>().sortingLayerName = layerName;
    }
}
