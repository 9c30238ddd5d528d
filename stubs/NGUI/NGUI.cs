// Stand-in for the NGUI 2 user-interface library: widgets that hold their colour, text and sprite,
// sliders and checkboxes that notify their receiver, tweens that move their value in real time
// and call back when finished, grids, draggable panels, Localization and NGUITools.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
    float lastRealTime = -1f;
    float delta;
    public float realTimeDelta => delta;
    /// The real time counts from when the behaviour is enabled.
    protected void OnEnable() { lastRealTime = -1f; }
    /// The real time since the last call (the game may be paused through Time.timeScale).
    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        delta = lastRealTime < 0 ? 0f : Mathf.Max(0f, now - lastRealTime);
        lastRealTime = now;
        return delta;
    }
}

public class UIAtlas : MonoBehaviour { }
public class UIPanel : MonoBehaviour { }
public class UIFont : MonoBehaviour { }

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public float alpha { get => color.a; set => color.a = value; }
    public void MakePixelPerfect() { }
    public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
}

public class UIFilledSprite : UISprite
{
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

/// A slider: setting sliderValue sends functionName with the value to eventReceiver.
public class UISlider : IgnoreTimeScale
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    float value = 1f;
    public float sliderValue
    {
        get => value;
        set
        {
            float v = Mathf.Clamp01(value);
            if (Mathf.Abs(v - this.value) < 1e-6f) return;
            this.value = v;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// A checkbox: a change of isChecked sends functionName with the state to eventReceiver.
public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    bool state = true;
    public bool isChecked { get => state; set => Set(value); }
    void Set(bool s)
    {
        if (state == s) return;
        state = s;
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, s, SendMessageOptions.DontRequireReceiver);
    }
    void OnClick() => Set(!state);
}

/// Moves its value from `from` to `to` over duration after delay, in real time, either way;
/// on finishing sends callWhenFinished to its eventReceiver (else its own object).
public abstract class UITweener : IgnoreTimeScale
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public GameObject eventReceiver;
    public string callWhenFinished = "";
    float factor;
    float direction = 1f;
    float started = -1f;
    public float tweenFactor => factor;
    public int tweenDirection => direction > 0 ? 1 : -1;

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        started = -1f;
        enabled = true;
    }
    public void Toggle() => Play(direction < 0);
    /// Rewinds to the start of the current direction.
    public void Reset()
    {
        factor = direction > 0 ? 0f : 1f;
        started = -1f;
        Sample(factor);
    }
    void Update()
    {
        float dt = UpdateRealTimeDelta();
        if (started < 0) started = Time.realtimeSinceStartup;
        if (Time.realtimeSinceStartup < started + delay) return;
        factor += (duration > 0 ? dt / duration : 1f) * direction;
        bool finished = false;
        if (style == Style.Loop) { if (factor > 1f) factor -= 1f; if (factor < 0f) factor += 1f; }
        else if (style == Style.PingPong) { if (factor > 1f) { factor = 2f - factor; direction = -direction; } if (factor < 0f) { factor = -factor; direction = -direction; } }
        else if (direction > 0 ? factor >= 1f : factor <= 0f) { factor = Mathf.Clamp01(factor); finished = true; }
        Sample(factor);
        if (finished)
        {
            enabled = false;
            if (!string.IsNullOrEmpty(callWhenFinished))
                (eventReceiver != null ? eventReceiver : gameObject).SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }
    protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 position { get => transform.localPosition; set => transform.localPosition = value; }
    protected override void Sample(float f) => transform.localPosition = from * (1f - f) + to * f;
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 scale { get => transform.localScale; set => transform.localScale = value; }
    protected override void Sample(float f) => transform.localScale = from * (1f - f) + to * f;
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void Sample(float f)
    {
        Color c = Color.Lerp(from, to, f);
        var w = GetComponent<UIWidget>();
        if (w != null) w.color = c;
        var r = GetComponent<Renderer>();
        if (r != null) r.material.color = c;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void Sample(float f)
    {
        var w = GetComponent<UIWidget>();
        if (w != null) w.alpha = Mathf.Lerp(from, to, f);
    }
}

/// Lays out its active children in cells, in name order when sorted.
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool hideInactive = true;
    public void Reposition()
    {
        var list = transform.children.Where(t => !hideInactive || t.gameObject.activeInHierarchy).ToList();
        if (sorted) list = list.OrderBy(t => t.gameObject.name, StringComparer.Ordinal).ToList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

/// A panel that the player drags; moves by the offsets asked, within its bounds when set.
public class UIDraggablePanel : IgnoreTimeScale
{
    public bool restrictWithinPanel = true;
    public Vector3 minBounds = new Vector3(float.MinValue, float.MinValue, float.MinValue);
    public Vector3 maxBounds = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    public void MoveRelative(Vector3 relative) => transform.localPosition += relative;
    public void MoveAbsolute(Vector3 absolute) => MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
    public void RestrictWithinBounds(bool instant) => transform.localPosition = Vector3.Max(minBounds, Vector3.Min(maxBounds, transform.localPosition));
}

/// Localized strings by key: from the key/value text registered as a resource under
/// "Localization/<language>" ("key = value" lines), else the key itself.
public class Localization : MonoBehaviour
{
    static Localization mInstance;
    readonly Dictionary<string, string> table = new Dictionary<string, string>();
    string language = "";
    public string startingLanguage = "English";
    public static Localization instance
    {
        get
        {
            if (!mInstance)
            {
                mInstance = (Localization)UnityEngine.Object.FindObjectOfType(typeof(Localization));
                if (!mInstance)
                {
                    var go = new GameObject("_Localization");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }
    public string currentLanguage
    {
        get { if (language == "") currentLanguage = startingLanguage; return language; }
        set
        {
            language = value;
            table.Clear();
            if (Resources.Load("Localization/" + value) is TextAsset text)
                foreach (string line in text.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                }
        }
    }
    public string Get(string key)
    {
        _ = currentLanguage;
        return key != null && table.TryGetValue(key, out string v) ? v : key;
    }
}

public static class NGUITools
{
    /// A copy of prefab under parent, at the parent's origin and layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
    public static void SetActive(GameObject go, bool state) => go.SetActiveRecursively(state);
}

/// A button that sends each target its functionName (with its param when set) on click.
public class UIButtonEvent : MonoBehaviour
{
    [Serializable]
    public class Target
    {
        public GameObject target;
        public string functionName = "";
        public object param;
    }
    public Target[] targets = new Target[0];
    void OnClick()
    {
        foreach (Target t in targets)
        {
            if (t == null || t.target == null || string.IsNullOrEmpty(t.functionName)) continue;
            if (t.param != null) t.target.SendMessage(t.functionName, t.param, SendMessageOptions.DontRequireReceiver);
            else t.target.SendMessage(t.functionName, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// Reveals its label's text a few characters at a time after Play.
public class TypeWriter : MonoBehaviour
{
    public UILabel label;
    public float charsPerSecond = 40f;
    string full = "";
    float shown = -1f;
    public bool isPlaying => shown >= 0;
    public void Play()
    {
        if (label == null) label = GetComponent<UILabel>();
        if (label == null) return;
        full = label.text;
        shown = 0;
        label.text = "";
    }
    void Update()
    {
        if (shown < 0 || label == null) return;
        shown += charsPerSecond * Time.deltaTime;
        int n = Mathf.Min(full.Length, Mathf.FloorToInt(shown));
        label.text = full.Substring(0, n);
        if (n >= full.Length) shown = -1f;
    }
}
