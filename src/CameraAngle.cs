/*
 * Holds a rotation vector set in the Inspector. The class has no behavior of its own.
 */
using UnityEngine;

public class CameraAngle : MonoBehaviour {

    public Vector3 newRotation;
}
