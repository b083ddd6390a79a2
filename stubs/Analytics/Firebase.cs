// Stand-in for the Firebase analytics SDK: each event is one log line; there is no server.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;

        public Parameter(string name, string value) { text = name + "=" + value; }

        public Parameter(string name, long value) { text = name + "=" + value; }

        public Parameter(string name, double value) { text = name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Firebase: " + name + " " + string.Join(", ", parameters.Select(x => x.text)));
        }
    }
}
