using System.Linq;
using RayTrace.GUI;
using UnityEngine.UI;

public class CheatNextBoxPopup : WindowBase
{
    public Text LevelsLeft;

    /// <summary>
    /// Shows how many more levels of the box must be done to unlock the next one.
    /// </summary>
    public void Init(LevelGroup box)
    {
        // A level belongs to the box when its id contains the box's folder id, as StaticLevelData counts.
        var done = GameCore.Instance.PlayerState.Get(d => d.LevelsDone.Count(l => l.Contains(box.FolderNameId)));
        LevelsLeft.text = (box.CountToUnlockNextBox - done).ToString();
        Show();
    }
}
