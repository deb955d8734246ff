/*
 * Copies the title, description, income label and value, location text and picture from a
 * SceneChangeData into the matching UI elements.
 */
using MelroNia;
using UnityEngine;
using UnityEngine.UI;

public class SceneItemSelUI : MonoBehaviour
{
	public Text title;

	public Text des;

	public Text shouyiT;

	public Text shouyiVal;

	public Text youAreHere;

	public Image pic;

	public void UpdateUI(SceneChangeData data)
	{
		title.text = data.title;
		des.text = data.des;
		shouyiT.text = data.shouyiT;
		shouyiVal.text = data.shouyiVal;
		youAreHere.text = data.youAreHereBtn;
		pic.sprite = data.pic;
	}
}
