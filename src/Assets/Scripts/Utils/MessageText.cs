/*
 * Sets a message's text and color, then sets the animator's "AdsOff" trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageText : MonoBehaviour
{
    public Text messageText;
    public Animator anim;

    public void ShowMessage(string message, Color textColor)
    {
        messageText.text = message;
        messageText.color = textColor;
        this.anim.SetTrigger("AdsOff");
    }
}
