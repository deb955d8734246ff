/*
 * A plain value type holding one card's texts, two sprites and gotoNum; as a struct it is copied
 * on assignment, so editing a copy leaves the original unchanged.
 */
using UnityEngine;

// What one world's card in the world-switch panel shows.
public struct SceneChangeData
{
    public string title;
    public string des;
    public string shouyiT;
    public string shouyiVal;
    public string youAreHereBtn;
    public string jiesuoTiaoJian;
    public string feichaun;
    public string buyCostVal;
    public string haveMoney;
    public string getMoney;
    public string lixain;
    public string btnGoto;
    public Sprite pic;
    public Sprite picBuyed;
    public int gotoNum;
}
