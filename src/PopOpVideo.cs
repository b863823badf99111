using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Activ only records that Yes was pressed; it begins false on Start.
/// </summary>
public class PopOpVideo : MonoBehaviour {

    public string Url;
    public Text txtMessage;
    public bool Activ;
	// Use this for initialization
	void Start () {
        Activ = false;
        Show(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show(bool istrue)
    {
        UIModule.GroupSetter(this.GetComponent<CanvasGroup>(), istrue);
    }

    public void ClickYes()
    {
        Activ = true;
    }
}
