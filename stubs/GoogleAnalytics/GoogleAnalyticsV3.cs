// Stand-in for the Google Analytics V3 Unity plug-in (not the real library): no network, each call logged "[Analytics] ...".
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() { Debug.Log("[Analytics] session started"); }

    public void StopSession() { Debug.Log("[Analytics] session stopped"); }

    public void LogScreen(string title) { Debug.Log("[Analytics] screen " + title); }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Debug.Log("[Analytics] exception " + exceptionDescription + (isFatal ? " (fatal)" : ""));
    }

    public void DispatchHits() { Debug.Log("[Analytics] hits dispatched"); }

    public void Dispose() { Debug.Log("[Analytics] disposed"); }
}
