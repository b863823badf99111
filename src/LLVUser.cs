/*
 * Holds a player record as public string fields and decides, from some of them, whether the record
 * counts as active. Every field starts as an empty string rather than null, so Aktif can read
 * Length on a freshly built object. Aktif reads only aktf and the six buy and sell fields; the
 * others are plain data with no checks.
 */
using UnityEngine;

public class LLVUser {
    /// <summary>
    /// With empty-string defaults, an unassigned field has Length 0 and does not equal "0".
    /// </summary>
    public string id                = string.Empty;
    public string uplay             = string.Empty;
    public string pword             = string.Empty;
    public string email             = string.Empty;
    public string realname          = string.Empty;
    public string buymethodid       = string.Empty;
    public string sellmethodid      = string.Empty;
    public string buyfromacc        = string.Empty;
    public string sellfromacc       = string.Empty;
    public string buybank           = string.Empty;
    public string sellbank          = string.Empty;
    public string buyaccname        = string.Empty;
    public string sellaccname       = string.Empty;
    public string reffromads        = string.Empty;
    public string exclusive         = string.Empty;
    public string regdate           = string.Empty;
    public string avatar            = string.Empty;
    public string slduang           = string.Empty;
    public string sldchip           = string.Empty;
    public string chipbalance       = string.Empty;
    public string llvplaylevel      = string.Empty;
    public string sex               = string.Empty;
    public string age               = string.Empty;
    public string aktf              = string.Empty;
    public string city              = string.Empty;
    public string province          = string.Empty;
    public string country           = string.Empty;
    public string customurl         = string.Empty;
    public string summary           = string.Empty;
    public string entryattable      = string.Empty;
    public string hndr              = string.Empty;
    public string mchl              = string.Empty;
    public string snjo              = string.Empty;
    public string adminplay         = string.Empty;
    public string adminnama         = string.Empty;
    public string level             = string.Empty;

    public LLVUser() {}
    
    /// <summary>
    /// Returns false when aktf is exactly "0" or when any of buybank, buymethodid, buyaccname,
    /// sellbank, sellmethodid or sellaccname is empty, and true otherwise; an empty or any other
    /// aktf value does not block. For example, a new LLVUser gives false because buybank is empty,
    /// while aktf "1" with all six fields filled gives true. The six fields must be non-null, as
    /// their initializers make them.
    /// </summary>
    public bool Aktif() {
        bool isAktif = true;
        if(aktf == "0") {
            isAktif = false;
        } else if(buybank.Length < 1) {
            isAktif = false;
        } else if(buymethodid.Length < 1) {
            isAktif = false;
        } else if(buyaccname.Length < 1) {
            isAktif = false;
        } else if(sellbank.Length < 1) {
            isAktif = false;
        } else if(sellmethodid.Length < 1) {
            isAktif = false;
        } else if(sellaccname.Length < 1) {
            isAktif = false;
        }
        return isAktif;
    }
}
