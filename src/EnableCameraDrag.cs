/*
 * Keeps the shared CameraDrag flag on exactly while this component is enabled.
 */
using UnityEngine;

public class EnableCameraDrag : MonoBehaviour
{
    private void OnEnable()
    {
        GameInputModifier.CameraDrag = true;
    }
    
    private void OnDisable()
    {
        GameInputModifier.CameraDrag = false;
    }
}
