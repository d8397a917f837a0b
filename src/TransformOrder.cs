/*
 * Holds an integer ordering index for this object, defaulting to 0.
 */
using UnityEngine;

public class TransformOrder : MonoBehaviour {

	public int OrderIndex = 0;
}
