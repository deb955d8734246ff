/*
 * Only holds a progress prefab, a canvas transform and ConfigID.
 */
using Core.Utilities;
using PassengerTransportTycoon;
using UnityEngine;

public class BaseCom : MonoBehaviour
{
    public GameObject progressPrefab;
    public RectTransform GameWorldCanvas;
    public int ConfigID;
}
