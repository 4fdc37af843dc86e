// Stand-in for the iTween tweening library (iTween.MoveTo with its Hashtable arguments, the EaseType
// and LoopType enums) and its iTweenPath component. Written from the callers in src/: MoveTo really
// moves the object each Update, in a straight line to "position" or along "path" (linear between the
// points, by length), eased and looped as asked. Easing formulas are this file's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
    }

    public enum LoopType { none, loop, pingPong }

    static readonly List<iTween> s_Live = new List<iTween>();

    GameObject m_Owner;
    Vector3[] m_Path;              // given path, or null for a move to m_To
    Vector3 m_To;
    bool m_IsLocal, m_Orient, m_MoveToPath = true;
    float m_Time = 1f;
    EaseType m_Ease = EaseType.easeOutExpo;
    LoopType m_Loop = LoopType.none;

    Vector3[] m_Points;            // the polyline actually followed, fixed when the tween begins
    float[] m_Cumulative;
    float m_Total, m_Percent;
    bool m_Begun, m_Reverse, m_Dead;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null) return;
        // Unlike iTween, which also acts on keys such as delay, speed, oncomplete and lookahead,
        // this stub reads only islocal, orienttopath, movetopath, time, easetype, looptype, path
        // and position, and ignores every other key without a warning.
        Dictionary<string, object> a = new Dictionary<string, object>();
        if (args != null)
            foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;

        // A new move replaces any move already running on the object.
        foreach (iTween old in s_Live.ToArray())
            if ((object)old.m_Owner == (object)target) old.Kill();

        iTween tw = target.AddComponent<iTween>();
        tw.m_Owner = target;
        object v;
        if (a.TryGetValue("islocal", out v)) tw.m_IsLocal = ToBool(v);
        if (a.TryGetValue("orienttopath", out v)) tw.m_Orient = ToBool(v);
        if (a.TryGetValue("movetopath", out v)) tw.m_MoveToPath = ToBool(v);
        if (a.TryGetValue("time", out v)) tw.m_Time = ToFloat(v);
        if (a.TryGetValue("easetype", out v)) tw.m_Ease = ToEnum(v, EaseType.easeOutExpo);
        if (a.TryGetValue("looptype", out v)) tw.m_Loop = ToEnum(v, LoopType.none);
        if (a.TryGetValue("path", out v))
        {
            tw.m_Path = ToPoints(v);
            if (tw.m_Path == null || tw.m_Path.Length == 0)
            {
                Debug.LogWarning("iTween.MoveTo: the path given to " + target.name + " is missing or empty");
                tw.Kill();
                return;
            }
        }
        else if (a.TryGetValue("position", out v))
        {
            Transform t = v as Transform;
            tw.m_To = t != null ? (tw.m_IsLocal ? t.localPosition : t.position) : (Vector3)v;
        }
        else
        {
            tw.m_To = tw.m_IsLocal ? target.transform.localPosition : target.transform.position;
        }
        s_Live.Add(tw);
    }

    void Update()
    {
        if (m_Dead) return;
        if ((object)m_Owner == null) { Kill(); return; } // a copy made by Instantiate carries no tween
        float dt = Time.deltaTime;
        if (!m_Begun) Begin();
        if (m_Time <= 0f)
        {
            Apply(1f);
            if (m_Loop == LoopType.none) Kill();
            return;
        }
        m_Percent += (m_Reverse ? -dt : dt) / m_Time;
        if (!m_Reverse && m_Percent >= 1f)
        {
            if (m_Loop == LoopType.none) { Apply(1f); Kill(); return; }
            if (m_Loop == LoopType.loop) m_Percent -= (float)Math.Floor(m_Percent);
            else { m_Percent = Math.Max(0f, 2f - m_Percent); m_Reverse = true; }
        }
        else if (m_Reverse && m_Percent <= 0f)
        {
            m_Percent = Math.Min(1f, -m_Percent);
            m_Reverse = false;
        }
        Apply(m_Percent);
    }

    void OnDestroy() { s_Live.Remove(this); }

    void Kill()
    {
        m_Dead = true;
        s_Live.Remove(this);
        Destroy(this);
    }

    void Begin()
    {
        m_Begun = true;
        Vector3 from = m_IsLocal ? transform.localPosition : transform.position;
        List<Vector3> pts = new List<Vector3>();
        if (m_Path != null)
        {
            if (m_MoveToPath && (m_Path[0] - from).sqrMagnitude > 1e-10f) pts.Add(from);
            pts.AddRange(m_Path);
            if (pts.Count == 1) pts.Add(pts[0]);
        }
        else
        {
            pts.Add(from);
            pts.Add(m_To);
        }
        m_Points = pts.ToArray();
        m_Cumulative = new float[m_Points.Length];
        for (int i = 1; i < m_Points.Length; i++)
            m_Cumulative[i] = m_Cumulative[i - 1] + (m_Points[i] - m_Points[i - 1]).magnitude;
        m_Total = m_Cumulative[m_Points.Length - 1];
    }

    void Apply(float percent)
    {
        float d = Ease(m_Ease, percent) * m_Total;
        int i = 0;
        while (i < m_Points.Length - 2 && d > m_Cumulative[i + 1]) i++;
        float seg = m_Cumulative[i + 1] - m_Cumulative[i];
        Vector3 dir = m_Points[i + 1] - m_Points[i];
        Vector3 pos = seg > 0f ? m_Points[i] + dir * ((d - m_Cumulative[i]) / seg) : m_Points[i + 1];
        if (m_IsLocal) transform.localPosition = pos; else transform.position = pos;
        if (m_Orient && dir.sqrMagnitude > 1e-10f)
        {
            Quaternion look = Quaternion.LookRotation(m_Reverse ? dir * -1f : dir);
            if (m_IsLocal) transform.localRotation = look; else transform.rotation = look;
        }
    }

    // Easing: each "in" curve is defined on 0..1; "out" mirrors it and "inOut" joins the two halves.
    public static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.spring: return (1f - (float)(Math.Exp(-6.0 * t) * Math.Cos(4.0 * Math.PI * t))) / (1f - (float)Math.Exp(-6.0));
            default:
                int idx = (int)type < (int)EaseType.linear ? (int)type : (int)type - 2;
                int family = idx / 3, kind = idx % 3;
                if (kind == 0) return In(family, t);
                if (kind == 1) return 1f - In(family, 1f - t);
                return t < 0.5f ? In(family, 2f * t) * 0.5f : 1f - In(family, 2f - 2f * t) * 0.5f;
        }
    }

    // Families in EaseType order: quad, cubic, quart, quint, sine, expo, circ, bounce, back, elastic.
    static float In(int family, float t)
    {
        switch (family)
        {
            case 0: return t * t;
            case 1: return t * t * t;
            case 2: return t * t * t * t;
            case 3: return t * t * t * t * t;
            case 4: return 1f - (float)Math.Cos(t * Math.PI / 2.0);
            case 5: return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
            case 6: return 1f - (float)Math.Sqrt(Math.Max(0.0, 1.0 - t * t));
            case 7: return 1f - BounceOut(1f - t);
            case 8: { const float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
            case 9:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return -(float)(Math.Pow(2.0, 10.0 * t - 10.0) * Math.Sin((10.0 * t - 10.75) * (2.0 * Math.PI / 3.0)));
            default: return t;
        }
    }

    static float BounceOut(float t)
    {
        const float k = 7.5625f, w = 2.75f;
        if (t < 1f / w) return k * t * t;
        if (t < 2f / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
        if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
        t -= 2.625f / w;
        return k * t * t + 0.984375f;
    }

    static bool ToBool(object v)
    {
        return v is bool b ? b : Convert.ToBoolean(v, CultureInfo.InvariantCulture);
    }

    static float ToFloat(object v)
    {
        return Convert.ToSingle(v, CultureInfo.InvariantCulture);
    }

    static T ToEnum<T>(object v, T fallback) where T : struct
    {
        if (v is T e) return e;
        if (v is string s && Enum.TryParse(s, true, out T parsed)) return parsed;
        Debug.LogWarning("iTween: unknown " + typeof(T).Name + " '" + v + "'");
        return fallback;
    }

    static Vector3[] ToPoints(object v)
    {
        if (v is Vector3[] arr) return (Vector3[])arr.Clone();
        return null;
    }

    internal static void ResetStandIn() { s_Live.Clear(); }
}

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    static readonly List<iTweenPath> s_Paths = new List<iTweenPath>();

    void OnEnable() { if (!s_Paths.Contains(this)) s_Paths.Add(this); }
    void OnDisable() { s_Paths.Remove(this); }

    // Names match ignoring case; the first enabled path with the name wins. Unknown names give null.
    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath p in s_Paths)
            if (p != null && string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
                return p.nodes.ToArray();
        Debug.Log("iTweenPath: no path named \"" + requestedName + "\"");
        return null;
    }

    /// <summary>
    /// ResetStandIn belongs to neither iTween class; it forgets every registered path and empties
    /// the live-tween list, but any tween component already added to an object stays there and
    /// keeps running its Update.
    /// </summary>
    internal static void ResetStandIn()
    {
        s_Paths.Clear();
        iTween.ResetStandIn();
    }
}
