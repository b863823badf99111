using UnityEngine;

/// <summary>
/// Message list panel.
/// </summary>
public class MessageListController : MonoBehaviour {

    public void CloseAllGroup() {
        UIModule.GroupSetter(GetComponent<CanvasGroup>(), false);
    }
}
