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

	public void UpdateUI(SceneChangeData data3)
	{
		title.text = data3.title;
		des.text = data3.des;
		shouyiT.text = data3.shouyiT;
		shouyiVal.text = data3.shouyiVal;
		youAreHere.text = data3.youAreHereBtn;
		pic.sprite = data3.pic;
	}
}
