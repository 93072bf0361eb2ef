using UnityEngine;

public class BlurEffect : MonoBehaviour
{
    /// <summary>
    /// Plays IN and OUT when the level pauses and resumes.
    /// </summary>
    public Animator Animator;
}
