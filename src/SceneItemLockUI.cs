/*
 * Fills the title and description of a locked scene from a SceneChangeData.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneItemLockUI : MonoBehaviour
{
    public Text title;
    public Text des;
    public void UpdateUI(SceneChangeData data)
    {
        this.title.text = data.title;
        this.des.text = data.des;
    }
}
