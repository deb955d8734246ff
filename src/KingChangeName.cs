/*
 * Renames each object in namesArr to nameNew followed by a 1-based index; for example, "Car" gives
 * Car1, Car2 and so on.
 */
using UnityEngine;

public class KingChangeName : MonoBehaviour {

    public GameObject[] namesArr;
    public string nameNew;
    public bool changeCan = false;

    public void Change()
    {
        for (int i = 0; i < namesArr.Length; i++)
        {
            namesArr[i].name = nameNew + (1+i);
        }
    }

    public void ClearArr()
    {
        namesArr = null;
    }
}
