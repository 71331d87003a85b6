/*
 * An empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

public class AboultController : MonoBehaviour
{
}
