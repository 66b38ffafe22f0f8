/*
 * Stores the most recently awakened instance in a static slot and hides the tooltip's parent
 * object; GetTooltipTextField reads that slot, so Awake must have run first.
 */
using Chronos;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    private static TutorialManager m_instance;
    public Text m_tooltip;

    private int confirmCounter;

    private void Awake()
    {
        m_instance = this;
        m_tooltip.transform.parent.gameObject.SetActive(false);
    }

    public void Skip()
    {
        // The first call only counts; the second and every later call load LevelTest, so one press
        // does nothing.
        ++confirmCounter;
        if (confirmCounter >= 2)
        {
            SceneManager.LoadScene("LevelTest");
        }
    }

    public static void ExitTutorial()
    {
        Manager.LoadLevel("LevelTest", true);
    }

    public static Text GetTooltipTextField()
    {
        return m_instance.m_tooltip;
    }
}
