// Stands in for prime31's TouchKit (global TouchKit): a component with no members of its own.
public class TouchKit : UnityEngine.MonoBehaviour { }
