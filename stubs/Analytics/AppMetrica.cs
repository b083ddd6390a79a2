// Stand-in for the AppMetrica analytics SDK: each event is one log line; there is no server.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class YandexAppMetricaConfig
{
}

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        Debug.Log("AppMetrica: " + message + " " + string.Join(", ", parameters.Select(x => x.Key + "=" + x.Value)));
    }
}
