/*
 * Each frame, writes into a TextMeshPro label either the spawn point's countdown, formatted by
 * Global.TimeFormatNoWord, or, when there is no spawn point and ConfigID is 0, the number of free
 * parking spaces. A set spawn point takes precedence over ConfigID.
 */
using System.Numerics;
using Core.Utilities;
using PassengerTransportTycoon;
using PassengerTransportTycoon.Objects;
using TMPro;
using UnityEngine;
using BigInteger = System.Numerics.BigInteger;

public class Indicator : MonoBehaviour
{
	public TextMeshPro text;

	public InitialSpawnPoint spawnPoint;

	private  string _text;
    public int ConfigID;//0：车牌数量
    // Use this for initialization
    void Start() {
	}

	// Update is called once per frame
	void Update()
    {
        if (spawnPoint != null)
        {
            _text = Global.TimeFormatNoWord(spawnPoint.getNextSpawnCutDown());
        }
        else if(ConfigID==0)
        {
            _text = (Global.ParkCout()- GameManager.instance.CarParkCount).ToString();
        }

        // The label is written only when the text changes. When neither source applies, _text
        // stays null and nothing is written.
        if (_text != null && !_text.Equals(text.text))
        {
            text.text = _text;
        }
	}
}
