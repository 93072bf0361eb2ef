// Stand-in for UnityEngine.UI: texts, images, buttons and toggles in groups; they keep their values and answer clicks that the
// host delivers with ExecuteEvents. Nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public abstract class Graphic : UIBehaviour
{
}

public abstract class MaskableGraphic : Graphic
{
}

public class Text : MaskableGraphic
{
    [SerializeField] string m_Text = "";
    [SerializeField] Font m_Font;
    [SerializeField] FontStyle m_FontStyle;

    public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    public Font font { get => m_Font; set => m_Font = value; }
    public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
}

public class Image : MaskableGraphic
{
    [SerializeField] float m_FillAmount = 1;

    public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
}

public class Selectable : UIBehaviour
{
    [SerializeField] bool m_Interactable = true;

    public bool interactable { get => m_Interactable; set => m_Interactable = value; }

    public virtual bool IsInteractable() => m_Interactable;
}

public class Button : Selectable, IPointerClickHandler
{
    [Serializable]
    public class ButtonClickedEvent : UnityEvent
    {
    }

    [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

    public ButtonClickedEvent onClick => m_OnClick;

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
        m_OnClick.Invoke();
    }
}

public class Toggle : Selectable, IPointerClickHandler
{
    [Serializable]
    public class ToggleEvent : UnityEvent<bool>
    {
    }

    [SerializeField] ToggleGroup m_Group;
    [SerializeField] bool m_IsOn;

    public ToggleEvent onValueChanged = new ToggleEvent();

    public ToggleGroup group
    {
        get => m_Group;
        set => SetToggleGroup(value, true);
    }

    // Turning one on in a group turns the others off; the last one on in a group stays on.
    public bool isOn
    {
        get => m_IsOn;
        set
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group && m_Group.IsActive() && IsActive())
            {
                if (m_IsOn || !m_Group.AnyTogglesOn())
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetToggleGroup(m_Group, false);
    }

    protected override void OnDisable()
    {
        SetToggleGroup(null, false);
        base.OnDisable();
    }

    void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
    {
        if (m_Group) m_Group.UnregisterToggle(this);
        if (setMemberValue) m_Group = newGroup;
        if (!newGroup || !IsActive()) return;
        newGroup.RegisterToggle(this);
        if (m_IsOn) newGroup.NotifyToggleOn(this);
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
        isOn = !isOn;
    }
}

public class ToggleGroup : UIBehaviour
{
    readonly List<Toggle> _toggles = new List<Toggle>();

    public void NotifyToggleOn(Toggle toggle)
    {
        foreach (var other in _toggles.ToArray())
        {
            if (other != toggle) other.isOn = false;
        }
    }

    // A group is never left with none on: the first toggle to join it is turned on, and when the
    // one on leaves (while the group itself stays active), the first left is.
    public void RegisterToggle(Toggle toggle)
    {
        if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
        EnsureOneOn(toggle);
    }

    public void UnregisterToggle(Toggle toggle)
    {
        _toggles.Remove(toggle);
        if (_toggles.Count > 0 && IsActive()) EnsureOneOn(_toggles[0]);
    }

    void EnsureOneOn(Toggle toggle)
    {
        if (!AnyTogglesOn()) toggle.isOn = true;
    }

    public bool AnyTogglesOn() => _toggles.Any(t => t.isOn);

    public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t.isOn);
}
