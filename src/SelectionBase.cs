/*
 * Makes clicks on child objects in the Scene view select this object.
 */
using UnityEngine;

[SelectionBase]
public class SelectionBase : MonoBehaviour {
}
