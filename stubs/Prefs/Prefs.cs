// Stand-in for the PlayerPrefs add-ons the game uses: SecurePrefs and ArrayPrefs store through
// PlayerPrefs under the same keys (no hiding).
using UnityEngine;

public static class SecurePrefs
{
    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
    public static int GetInt(string key) => PlayerPrefs.GetInt(key, 0);
    public static float GetFloat(string key) => PlayerPrefs.GetFloat(key, 0f);
    public static float GetFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
}

public static class ArrayPrefs
{
    /// A bool stored as the int 1 or 0.
    public static bool SetBool(string name, bool value) { PlayerPrefs.SetInt(name, value ? 1 : 0); return true; }
}
