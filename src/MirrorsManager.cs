using System;
using System.Linq;
using Raytrace.GameInput;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class MirrorsManager : MonoBehaviour
{
    public int SelectedMirror;
    [FormerlySerializedAs("Mirrors")]
    public UiMirrorData[] Effectors;
    ToggleGroup _layoutRoot;

    /// <summary>
    /// Clears the mirrors panel and initializes a view for each effector
    /// </summary>
    public void Start()
    {
        var mirrorsPanel = GameCore.Instance.GuiManager.Mirrors;
        // Without a panel there is nothing to show, as in Awake.
        if (!mirrorsPanel) return;
        foreach (Transform resourceView in mirrorsPanel.transform)
        {
            // Views already in the panel are destroyed so that each effector gets exactly one
            // fresh view.
            Destroy(resourceView.gameObject);
        }
        var mirrorsGroup = mirrorsPanel.GetComponent<ToggleGroup>();
        // The counter is shown only when there is more than one kind of effector to choose from.
        var showCounter = Effectors.Length > 1;
        foreach (var effector in Effectors)
        {
            effector.InitView(mirrorsGroup, showCounter);
        }
    }

    protected void Awake()
    {
        var mirrorsPanel = GameCore.Instance.GuiManager.Mirrors;
        // The panel can be missing, in which case _layoutRoot stays null and the placement methods
        // cannot be used.
        if (!mirrorsPanel) return;
        _layoutRoot = mirrorsPanel.GetComponent<ToggleGroup>();
    }

    /// <summary>
    /// WHen user places effector, remove from storage
    /// </summary>
    /// <param name="effector"></param>
    public void SpendEffector(IInputSlot effector)
    {
        // Every entry of the matching type is decremented, so duplicate types in Effectors are all
        // charged.
        foreach (var eData in Effectors.Where(m => m.Type == effector.EffectorType()))
        {
            // No lower bound is enforced here; the placement methods refuse to place anything once
            // Count is below 1.
            eData.Count--;
        }
    }

    /// <summary>
    /// Remove effector from level and put back into user storage
    /// </summary>
    /// <param name="effector"></param>
    public void RetreiveEffector(IInputSlot effector)
    {
        foreach (var eData in Effectors.Where(m => m.Type == effector.EffectorType()))
        {
            eData.Count++;
        }
    }

    public GridElement PlaceUserElementDrag(Vector3 pos)
    {
        // Only the first active toggle is used; with no toggle active, nothing is placed.
        var mirrors = _layoutRoot.ActiveToggles().ToArray();
        var active = mirrors.FirstOrDefault();
        if (!active) return null;
        var mirrorView = active.GetComponent<EffectorCountView>();
        if (mirrorView.Data.Count < 1) return null;
        // The drag variant leaves positioning to the caller, while PlaceUserElement also runs
        // SetPosition.
        var newElement = Instantiate(ResourceManager.Objects.UserElement(mirrorView.Data.Type),
            pos, Quaternion.identity);
        return newElement;
    }

    public GridElement PlaceUserElement(Vector3 pos)
    {
        var mirrors = _layoutRoot.ActiveToggles().ToArray();
        var active = mirrors.FirstOrDefault();
        if (!active) return null;
        var mirrorView = active.GetComponent<EffectorCountView>();
        if (mirrorView.Data.Count < 1) return null;
        var newElement = Instantiate(ResourceManager.Objects.UserElement(mirrorView.Data.Type),
            pos, Quaternion.identity);
        // SetPosition runs the element's placement logic, such as a Deintersector redoing
        // intersections.
        newElement.SetPosition(pos);
        return newElement;
    }
}
