using System.Linq;
using Raytrace.GameInput;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives in a loaded scene so that the loader can unload it.
/// </summary>
public class SceneCallback : MonoBehaviour
{
    void Awake()
    {
        GameCore.Instance.LevelLoader.CurrentScene = this;
    }

    public void Unload()
    {
        // User-placed elements are instantiated outside the level scene, so unloading it would not remove them.
        foreach (var element in FindObjectsOfType<MonoBehaviour>().OfType<IUserPoolable>())
        {
            element.ReturnToPool();
        }
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }
}
