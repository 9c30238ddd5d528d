// Stand-in for the Muneris SDK (ads, analytics, in-app billing). Events are written to the
// log; no ad is ever shown; a purchase request always answers unpaid and grants nothing.
using System.Collections.Generic;
using UnityEngine;

public static class Muneris
{
    /// Every event, action, takeover and purchase request, in order.
    public static readonly List<string> Events = new List<string>();
    static void Record(string line) { Events.Add(line); Debug.Log("[Muneris] " + line); }
    public static void LogEvent(string name, Dictionary<string, object> parameters)
    {
        var parts = new List<string>();
        if (parameters != null) foreach (var kv in parameters) parts.Add(kv.Key + "=" + kv.Value);
        Record("event " + name + " {" + string.Join(", ", parts) + "}");
    }
    /// Parameters come as key, value pairs.
    public static void LogEventParams(string name, params object[] keyValues) =>
        Record("event " + name + " [" + string.Join(", ", keyValues ?? new object[0]) + "]");
    public static void CompleteAction(string action) => Record("action " + action);
    /// Asks for a full-screen ad: the stand-in has none to show.
    public static void LoadTakeover(string zone) => Record("takeover " + zone + ": no ad");
    /// Asks the store to sell a product: the stand-in answers unpaid, nothing is granted.
    public static void RequestPurchase(string product) => Record("purchase " + product + ": unpaid");
}

/// The SDK's controller object (instantiated from "Muneris/MunerisController"): holds the store
/// product of each package name.
public class MunerisController : MonoBehaviour
{
    public static readonly ProductTable iapItem = new ProductTable();
    public class ProductTable
    {
        /// The store product id of a package: its name in lower case, spaces as dots.
        public string this[string packageName] => "iap." + packageName.ToLowerInvariant().Replace(' ', '.');
    }
    void Awake() { DontDestroyOnLoad(gameObject); Debug.Log("[Muneris] controller started"); }
}
