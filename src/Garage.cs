/*
 * Holds only inspector references, an array of ship model objects and a transform to rotate, with
 * no behaviour.
 */
using UnityEngine;

public class Garage : MonoBehaviour {
    public GameObject[] ShipModels;
    public Transform TransformToRotate;
}
