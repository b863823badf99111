using UnityEngine;

using UnityEngine.UI;
using JsonFx.Json;

/// <summary>
/// Rules panel whose text comes from the server on first opening and is reused after that.
/// </summary>
public class PanelMoreInfo : MonoBehaviour 
{
    public Text txtRules;
    public GameObject panelLoading;

	// Use this for initialization
	void Start () 
    {
        Show(false);
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void Show(bool isTrue)
    {
        UIModule.GroupSetter(this.GetComponent<CanvasGroup>(), isTrue);

        if (isTrue)
        {
            // Non-empty text means the rules already loaded, so no request is made again.
            if (txtRules.text.Length > 0)
            {
                panelLoading.gameObject.SetActive(false);
            }
            else
            {
                LoadData();
            }
        }
        else
        {
            // The null check lets Show(false) run from Start even if no loading panel is assigned.
            if (panelLoading != null)
            {
                panelLoading.gameObject.SetActive(false);
            }
        }
    }

    private void LoadData()
    {
        panelLoading.gameObject.SetActive(true);

        // Both failure callbacks only hide the loading panel, so the text stays empty and the next
        // Show retries.
        NetworkManager.Instance.TampilkanInformasiPerhitungan(Finish, Failed, Failed);
    }

    public void ShowSaldo(string msg)
    {
        txtRules.text = msg;
        UIModule.GroupSetter(this.GetComponent<CanvasGroup>(), true);
    }

    private void Finish(string msg)
    {
        panelLoading.gameObject.SetActive(false);

        txtRules.text = msg;
    }

    private void Failed(string msg)
    {
        panelLoading.gameObject.SetActive(false);
    }
}
