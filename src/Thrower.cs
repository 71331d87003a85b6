/*
 * Holds only an inspector-assigned object reference, with no behavior of its own.
 */
using UnityEngine;

public class Thrower : MonoBehaviour {

	public GameObject m_objectToThrow;
}
