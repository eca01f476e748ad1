/*
 * Chat message entry holding its text fields and an info panel that can be toggled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatMessage : MonoBehaviour {
    public Text nickname;
    public Text rank;
    public Text messageText;
    public List<string> phrases;
    public List<string> names;
    public GameObject info;
    public GameObject infoButton;
    bool isActiveInfo = false;
    public Button addFriend;
    public Button friendlyMatch;
    public UIController UIC;

    public void CloseAllInfo()
    {
        // Hides the info panel of every message in UIController.chatHistory; each entry must carry
        // a ChatMessage component.
        foreach (GameObject message in UIC.chatHistory)
        {
            message.GetComponent<ChatMessage>().info.SetActive(false);
        }
    }

    public void OpenAndCloseInfo()
    {
        // The flag tracks this panel's visibility, so repeated calls alternate between shown and
        // hidden.
        isActiveInfo = !isActiveInfo;
        info.SetActive(isActiveInfo);
    }
}
