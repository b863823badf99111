using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Holds the text fields of one win result row; the values are filled in from outside.
/// </summary>
public class PrefabWinResult : MonoBehaviour {

    public Text txtID;
    public Text txtDate;
    public Text txtNumber;
    public Text txtBet;
    public Text txtWin;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
