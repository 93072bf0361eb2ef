using RayTrace.GUI;
using UnityEngine.UI;

public class BoxUnlockedPopup : WindowBase
{
    public Text BoxNumber;

    /// <summary>
    /// The box number is an index into the level groups; it is shown counted from 1.
    /// </summary>
    public void Show(StaticLevelData.SearchData data, int boxNumber)
    {
        BoxNumber.text = (boxNumber + 1).ToString();
        Show();
    }
}
