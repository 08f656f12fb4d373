// Stand-in for the GameCircle plug-in's AGSClient (sign-in service): not ready unless the host or a test makes it so (outside code, not rebuilt).
using System;
using UnityEngine;

public class AGSClient
{
    static bool serviceReady;

    public static event Action ServiceReadyEvent;
    public static event Action<string> ServiceNotReadyEvent;

    public static bool IsServiceReady() { return serviceReady; }

    // Not called by the game: the host or a test sets the service state, which raises the
    // matching event as the plug-in does when the service answers.
    public static void SetServiceReady(bool ready)
    {
        serviceReady = ready;
        if (ready) { if (ServiceReadyEvent != null) ServiceReadyEvent(); }
        else if (ServiceNotReadyEvent != null) ServiceNotReadyEvent("service not ready");
    }

    public static void ShowGameCircleOverlay() { Debug.Log("AGSClient.ShowGameCircleOverlay"); }
}
