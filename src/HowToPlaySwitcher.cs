/*
 * Shows the controls picture for the current input. With a gamepad connected it uses the
 * controller sprite and hides every child; otherwise it reactivates the children and uses the
 * keyboard sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlaySwitcher : MonoBehaviour
{
    public Sprite controllerScheme;
    public Sprite keyboardScheme;
    
    public void CheckGamepad()
    {
        if (UnityEngine.Experimental.Input.Gamepad.current != null)
        {
            GetComponent<Image>().sprite = controllerScheme;

            for(int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }

            GetComponent<Image>().sprite = keyboardScheme;
        }
    }
}
