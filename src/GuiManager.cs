/*
 * Holds the canvas UI parts and switches between state panels. Setting State shows only the panel
 * at the enum's index, and entering ChooseLevels refills the level slots from static level data.
 * Init opens the Game panel.
 */
using System.Linq;
using RayTrace.GUI;
using UnityEngine;

public class GuiManager : MonoBehaviour
{
    public enum StateEnum
    {
        Game,
        LevelEnd,
        ChooseLevels
    }

    public GameObject GameMenu;
    public BlurEffect BlurEffect;
    /// <summary>
    /// The effector toolbar; holds a ToggleGroup.
    /// </summary>
    public GameObject Mirrors;
    public HintPanel HintPanel;
    public BoxUnlockedPopup BoxUnlocked;
    /// <summary>
    /// One panel per state, in StateEnum order.
    /// </summary>
    public GameObject[] StatePanels;
    public LevelSlotView[] LevelSlots;

    public StateEnum State
    {
        set
        {
            for (var i = 0; i < StatePanels.Length; i++)
            {
                // The enum value is the panel index: LevelEnd = 1 shows StatePanels[1] and hides
                // the rest.
                StatePanels[i].SetActive(i == (int)value);
            }
            if (value == StateEnum.ChooseLevels)
            {
                FillLevelSlots();
            }
        }
    }

    public void SetMenuState(StateEnum state)
    {
        State = state;
    }

    public void Init()
    {
        State = StateEnum.Game;
    }

    void FillLevelSlots()
    {
        // Slots and levels pair by position across all groups in order; with six slots, levels
        // past the sixth get none.
        var data = StaticLevelData.LevelData();
        var levels = StaticLevelData.Instance.LevelGroups.SelectMany(g => g.Levels).ToArray();
        for (var i = 0; i < LevelSlots.Length; i++)
        {
            // Slots beyond the level count stay hidden.
            LevelSlots[i].gameObject.SetActive(i < levels.Length);
            if (i < levels.Length)
            {
                LevelSlots[i].Init(levels[i], data);
            }
        }
    }
}
