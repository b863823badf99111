/*
 * Static UI helpers: StringConverter shortens large numbers with a K, M or B suffix, and
 * GroupSetter shows or hides a CanvasGroup.
 */
using System;
using UnityEngine;

public class UIModule : MonoBehaviour 
{
    /// <summary>
    /// Values up to 999 pass unchanged. Above that, 1234567 becomes 1.234567 and rounds to "1.23M",
    /// while 1500 becomes "1.5K". Negative values are never shortened.
    /// </summary>
    public static string StringConverter(int val)
    {
        string text = val.ToString();
        if (val > 999999999)
        {
            text = System.Math.Round(val / 1000000000.0f, 3).ToString() + "B";
        }
        else if (val > 999999)
        {
            
            text = System.Math.Round(val / 1000000.0f, 2).ToString() + "M";
        }
        else if (val > 999)
        {
            text = System.Math.Round(val / 1000.0f, 2).ToString() + "K";
        }

        return text;
    }

    public static string StringConverter(float val)
    {
        string text = val.ToString();
        if (val > 999999999)
        {
            text = System.Math.Round(val / 1000000000.0f, 3).ToString() + "B";
        }
        else if (val > 999999)
        {

            text = System.Math.Round(val / 1000000.0f, 2).ToString() + "M";
        }
        else if (val > 999)
        {
            text = System.Math.Round(val / 1000.0f, 2).ToString() + "K";
        }

        return text;
    }

    public static void GroupSetter(CanvasGroup group, bool on)
    {
        if (on)
        {
            group.alpha = 1;
        }
        else
        {
            group.alpha = 0;
        }
        // Hidden groups also stop taking input and let clicks pass through to whatever lies
        // beneath them.
        group.interactable = on;
        group.blocksRaycasts = on;
    }
}
