using Doozy.Engine;
using EZAcess;
using MelroNia;
using UnityEngine;

public class VIPCarNew : MonoBehaviour {
    public GameObject CarEffect;
}
