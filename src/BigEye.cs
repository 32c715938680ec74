/*
 * An empty MonoBehaviour with no fields or methods, so adding it to an object changes no
 * behaviour.
 */
using UnityEngine;

public class BigEye : MonoBehaviour {
}
