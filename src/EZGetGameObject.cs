/*
 * Exposes a single public GameObject reference field.
 */
using UnityEngine;

public class EZGetGameObject : MonoBehaviour
{
    public GameObject GameObject;
}
