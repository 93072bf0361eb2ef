using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class WindowBase : MonoBehaviour
{
	public enum ShowOptions
	{
		Stacked,
		CloseOthers,
		HideOthers,
	}

	/// <summary>
	/// The most recently shown window.
	/// </summary>
	public static WindowBase Current;
	public bool Active => gameObject.activeInHierarchy;
	WindowBase _parent;

    List<WindowBase> _hiddenByMe;

	static List<WindowBase> _allOpened = new List<WindowBase>();

    public UnityEvent OnClose = new UnityEvent();

    public void ShowHideOthers()
    {
		Show(ShowOptions.HideOthers);
    }

	public void Show(ShowOptions showOpts = ShowOptions.Stacked, Action onShow = null)
	{
		gameObject.SetActive(true);
		var previous = Current;
        Current = this;
		// A window shown again is listed once, and neither hides nor closes itself.
		_allOpened.Remove(this);
		switch (showOpts)
		{
		    case ShowOptions.Stacked:
		        // A stacked window closes when the window it was opened over closes.
		        _parent = previous;
		        if (_parent && _parent != this)
		        {
		            _parent.OnClose.AddListener(Close);
		        }
		        Current = this;
		        break;
		    case ShowOptions.CloseOthers:
		        // Closes every window opened before this one, each once; its stacked windows close with it.
		        foreach (var opened in _allOpened.ToList())
		        {
		            if (_allOpened.Contains(opened))
		            {
		                opened.Close();
		            }
		        }
		        break;
		    case ShowOptions.HideOthers:
		        // The hidden windows are shown again when this window next closes; the listener then
		        // removes itself.
		        _hiddenByMe = new List<WindowBase>();
		        foreach (var other in _allOpened)
		        {
		            other.gameObject.SetActive(false);
		            _hiddenByMe.Add(other);
		        }
		        UnityAction showHidden = null;
		        showHidden = () =>
		        {
		            foreach (var toShow in _hiddenByMe)
		            {
		                toShow.gameObject.SetActive(true);
		            }
		            OnClose.RemoveListener(showHidden);
		        };
		        OnClose.AddListener(showHidden);
		        break;
		    default:
		        throw new ArgumentOutOfRangeException(nameof(showOpts), showOpts, null);
		}

	    _allOpened.Add(this);

		onShow?.Invoke();
	}

	public void Close()
    {
		_allOpened.Remove(this);
		// The newest window still open becomes Current, and a stacked window leaves its parent.
		if (Current == this)
		{
		    Current = _allOpened.LastOrDefault();
		}
		if (_parent)
		{
		    _parent.OnClose.RemoveListener(Close);
		}
        OnClose.Invoke();
        gameObject.SetActive(false);
    }
}
