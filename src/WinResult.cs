using UnityEngine;

/// <summary>
/// Win result panel.
/// </summary>
public class WinResult : MonoBehaviour {

    public void CloseAllGroup() {
        UIModule.GroupSetter(GetComponent<CanvasGroup>(), false);
    }
}
