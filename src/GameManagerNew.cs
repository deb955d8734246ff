/*
 * Exposes the most recently awakened GameManagerNew through a static Instance, plus scene
 * references and a helper to toggle the build icon.
 */
using System;
using DG.Tweening;
using Doozy.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class GameManagerNew: MonoBehaviour
{
    public static GameManagerNew Instance;

    public RectTransform GameWorldCanvas;

    public GameObject IconBuild;

    [HideInInspector]
    public Transform EZPoolRoot;

    [HideInInspector]
    public int FreeMoneyID;

    void Awake()
    {
        // Instance stays null until this Awake runs, and a later instance replaces an earlier one.
        Instance = this;
    }

    /// <summary>
    /// Does nothing when IconBuild is not assigned.
    /// </summary>
    public void SetIconBuildActive(bool active)
    {
        if (IconBuild)
            IconBuild.SetActive(active);
    }
}
