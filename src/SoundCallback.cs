/*
 * Keeps a Toggle, an AudioListener's volume and the stored sound-off preference in step, with the
 * toggle on meaning sound on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundCallback : MonoBehaviour
{
	public Toggle Toggle;
	public AudioListener AudioListener;

	public bool SoundOff
	{
		get { return GameCore.PlayerPrefsHelper.SoundOff; }
		set
		{
			GameCore.PlayerPrefsHelper.SoundOff = value;
			AudioListener.volume = value ? 0 : 1;
		}
	}
	void OnEnable()
	{
		SoundOff = SoundOff;
		// Set before subscribing, so this assignment does not call OnToggle.
		Toggle.isOn = !SoundOff;
		Toggle.onValueChanged.AddListener(OnToggle);
	}

	void OnDisable()
	{
		Toggle.onValueChanged.RemoveListener(OnToggle);
	}

	void OnToggle(bool b)
	{
		SoundOff = !b;
	}
}
