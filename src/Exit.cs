/*
 * Leaves the tutorial when the player enters the trigger; ExitToScene loads a named scene in place
 * of the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Exit : MonoBehaviour
{
    private void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            TutorialManager.ExitTutorial();
        }
    }
    public void ExitToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
