// Stand-in for the NGUI 2 user-interface library: widgets that hold their colour, text and sprite,
// sliders that notify their receiver, checkboxes, tweens that move their value in real time and
// call back when finished, grids, draggable panels, Localization and NGUITools.
using System;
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

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get => color.a; set => color.a = value; }
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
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

/// A checkbox: isChecked, also set by its Set message; a click toggles it.
public class UICheckbox : MonoBehaviour
{
    bool state = true;
    public bool isChecked { get => state; set => Set(value); }
    void Set(bool s) => state = s;
    void OnClick() => Set(!state);
}

/// Moves its value from `from` to `to` over duration after delay, in real time, either way;
/// on finishing sends callWhenFinished to its eventReceiver (else its own object).
public abstract class UITweener : IgnoreTimeScale
{
    public float duration = 1f;
    public float delay;
    public GameObject eventReceiver;
    public string callWhenFinished = "";
    float factor;
    float direction = 1f;
    float started = -1f;

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        started = -1f;
        enabled = true;
    }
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
        if (direction > 0 ? factor >= 1f : factor <= 0f) { factor = Mathf.Clamp01(factor); finished = true; }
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
    protected override void Sample(float f) => transform.localPosition = from * (1f - f) + to * f;
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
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

/// Lays out its active children in a row of 200-unit cells.
public class UIGrid : MonoBehaviour
{
    public void Reposition()
    {
        int x = 0;
        foreach (Transform t in transform.children.Where(t => t.gameObject.activeInHierarchy).ToList())
            t.localPosition = new Vector3(200f * x++, 0, t.localPosition.z);
    }
}

/// A panel that the player drags; moves by the offsets asked, within its bounds when set.
public class UIDraggablePanel : IgnoreTimeScale
{
    public Vector3 minBounds = new Vector3(float.MinValue, float.MinValue, float.MinValue);
    public Vector3 maxBounds = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    public void MoveRelative(Vector3 relative) => transform.localPosition += relative;
    public void MoveAbsolute(Vector3 absolute) => MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
    public void RestrictWithinBounds(bool instant) => transform.localPosition = Vector3.Max(minBounds, Vector3.Min(maxBounds, transform.localPosition));
}

/// Localized strings by key: no language file ships, so each key is its own text.
public class Localization : MonoBehaviour
{
    static Localization mInstance;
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
    public string currentLanguage => startingLanguage;
    public string Get(string key) => key;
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
