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
    private string rules = string.Empty;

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
            // Rules already loaded are shown again without a request; ShowSaldo may have put
            // other text in their place.
            if (rules.Length > 0)
            {
                txtRules.text = rules;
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

        // Both failure callbacks only hide the loading panel, so no rules are kept and the next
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

        txtRules.text = rules = msg;
    }

    private void Failed(string msg)
    {
        panelLoading.gameObject.SetActive(false);
    }
}
