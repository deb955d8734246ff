using Doozy.Engine;
using MelroNia;
using UnityEngine;
using UnityEngine.AI;

public class VIPCarNew : MonoBehaviour {
    public GameObject CarEffect;
}
