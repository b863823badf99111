/*
 * Read-only pair of request URL and form fields that NetworkMod.IRequest turns into one WWW form
 * post.
 */
using UnityEngine;

public struct ModWWW
{
    private string _URL;
    public string URL
    {
        get { return _URL; }
    }

    private WWWForm _FormData;
    public WWWForm FormData
    {
        get { return _FormData; }
    }

    public ModWWW(string url, WWWForm FormData)
    {
        _URL = url;

        _FormData = FormData;

    }

}
