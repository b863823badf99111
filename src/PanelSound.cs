using UnityEngine;

/// <summary>
/// Registers itself on the master controller so other screens can reach it.
/// </summary>
public class PanelSound : MonoBehaviour {

    public AudioSource soundClick;
    public AudioSource soundMusic;

	// Use this for initialization
	void Start () {
        MasterController.Init.PANEL_SOUND = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ClickSound()
    {
        AudioManager.init.PlaySFX("bet click");
    }
}
