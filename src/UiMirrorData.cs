/*
 * Pairs an effector type with a remaining count and a spawned counter view. The count is shown on
 * the view, and when it drops to zero another sibling view that still has stock is selected.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[Serializable]
public class UiMirrorData
{
	public EffectorTypeEnum Type;
	[SerializeField, FormerlySerializedAs("Count")]
	int _count;
	EffectorCountView _view;

	public void InitView(ToggleGroup root,bool glow)
	{
		var view = root.InstantiateAsChild<Transform>(ResourceManager.UI.UiMirror);
		_view = view.GetComponentInChildren<EffectorCountView>().Init(this, root, glow);
		_view.InitDrag();
	}

	public int Count
	{
		get { return _count; }
		set
		{
			// Before InitView there is no view, so the assignment is ignored and _count stays
			// unchanged.
			if (!_view)
			{
				return;
			}
			_view.CountText = value.ToString();
			_count = value;
			if (value != 0)
			{
				return;
			}
			var nextView = _view.Toggle.transform.parent.parent.GetComponentsInChildren<EffectorCountView>()
			                 .FirstOrDefault(t => t != _view && t.Data.Count > 0);
			if (nextView)
			{
				nextView.Toggle.isOn = true;
			}
		}
	}
}
