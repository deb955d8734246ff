/*
 * Tags a building with its type and numeric ID for the link-point actions.
 */
using UnityEngine;

public class ConfigID : MonoBehaviour
{
    public BuildingEnum BuildingType;
    public int ID;
}
