// Stand-in for the Etcetera plug-in's EtceteraAndroid: native alerts are logged (outside code, not rebuilt).
using UnityEngine;

public class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton)
    {
        Debug.Log("EtceteraAndroid.showAlert: " + title + " | " + message + " | " + positiveButton);
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        Debug.Log("EtceteraAndroid.showAlert: " + title + " | " + message + " | " + positiveButton + " | " + negativeButton);
    }
}
