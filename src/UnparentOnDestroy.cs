/*
 * On destruction, detaches Unparent to the scene root and, if Enable is set, activates it.
 */
using UnityEngine;

public class UnparentOnDestroy : MonoBehaviour
{
	public Transform Unparent;
	public bool Enable = true;
	
	void OnDestroy()
	{
		if (!Unparent) return;
		Unparent.SetParent(null);
		if (Enable)
		{
			Unparent.gameObject.SetActive(true);
		}
	}
}
