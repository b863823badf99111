// Stand-in for the device's notification service (a device): it prints what it would show and keeps
// it to be read.
using System.Collections.Generic;
using UnityEngine;

public static class NotificationService
{
    public static readonly List<string> posted = new List<string>();

    public static void Post(int id, string title, string text)
    {
        string shown = "#" + id + " " + title + ": " + text;
        posted.Add(shown);
        Debug.Log("Notification " + shown);
    }
}
