/*
 * Keeps a single menu music object alive across scene loads until a scene whose name contains
 * "3DTest" becomes active, then unsubscribes and destroys it. Extra copies destroy themselves in
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMusicHandler : MonoBehaviour
{

    private void Start()
    {
        if (FindObjectsOfType<MenuMusicHandler>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            SceneManager.activeSceneChanged += OnChangeScene;
        }
    }

    private void OnChangeScene(Scene oldScene, Scene newScene)
    {
        if (newScene.name.Contains("3DTest"))
        {
            // Unsubscribing first keeps the static event from holding the destroyed handler.
            SceneManager.activeSceneChanged -= OnChangeScene;
            Destroy(gameObject);
        }
    }
}
