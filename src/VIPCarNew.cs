/*
 * Holds an editor reference to a car effect object.
 */
using Doozy.Engine;
using MelroNia;
using UnityEngine;

public class VIPCarNew : MonoBehaviour {
    public GameObject CarEffect;
}
