using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the FMOD events attached to this object (see Sounds.AttachSound), one per asset.
/// Followed events move with the object; all of them stop when it goes away.
/// </summary>
public class SoundController : MonoBehaviour
{
    private class AttachedEvent
    {
        public FMOD.Studio.EventInstance Instance;
        public bool Follow;
    }

    //keyed by the asset's event path
    private Dictionary<string, AttachedEvent> m_Events = new Dictionary<string, AttachedEvent>();

    private void Update()
    {
        foreach (AttachedEvent attached in m_Events.Values)
        {
            if (attached.Follow)
            {
                Place(attached.Instance, transform);
            }
        }
    }

    private void OnDestroy()
    {
        foreach (AttachedEvent attached in m_Events.Values)
        {
            Release(attached.Instance);
        }
        m_Events.Clear();
    }

    /// <summary>
    /// Adds the asset's event here (reusing it if already added), placed at this object.
    /// Play starts it now; Follow keeps it on this object as it moves.
    /// </summary>
    public void AddEvent(FMODAsset asset, bool Play, bool Follow)
    {
        if (asset == null)
        {
            return;
        }

        AttachedEvent attached;
        if (!m_Events.TryGetValue(asset.path, out attached))
        {
            FMOD.Studio.EventInstance instance = FMOD_StudioSystem.instance.GetEvent(asset.path);
            if (instance == null)
            {
                return;
            }

            attached = new AttachedEvent();
            attached.Instance = instance;
            m_Events[asset.path] = attached;
        }

        attached.Follow = Follow;
        Place(attached.Instance, transform);

        if (Play)
        {
            attached.Instance.start();
        }
    }

    /// <summary>
    /// Stops and releases the asset's event, if it is here.
    /// </summary>
    public void RemoveEvent(FMODAsset asset)
    {
        if (asset == null)
        {
            return;
        }

        AttachedEvent attached;
        if (m_Events.TryGetValue(asset.path, out attached))
        {
            Release(attached.Instance);
            m_Events.Remove(asset.path);
        }
    }

    /// <summary>
    /// Sets a parameter on the asset's event, if it is here.
    /// </summary>
    public void SetEventParameter(FMODAsset asset, string name, float value)
    {
        if (asset == null)
        {
            return;
        }

        AttachedEvent attached;
        if (m_Events.TryGetValue(asset.path, out attached))
        {
            FMOD.Studio.ParameterInstance parameter;
            attached.Instance.getParameter(name, out parameter);
            if (parameter != null)
            {
                parameter.setValue(value);
            }
        }
    }

    private static void Release(FMOD.Studio.EventInstance instance)
    {
        instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        instance.release();
    }

    //puts the event where transform is, facing as it faces
    public static void Place(FMOD.Studio.EventInstance instance, Transform transform)
    {
        FMOD.Studio.ATTRIBUTES_3D attributes = new FMOD.Studio.ATTRIBUTES_3D();
        attributes.position = FMOD.Studio.UnityUtil.toFMODVector(transform.position);
        attributes.forward = FMOD.Studio.UnityUtil.toFMODVector(transform.forward);
        attributes.up = FMOD.Studio.UnityUtil.toFMODVector(transform.up);
        instance.set3DAttributes(attributes);
    }
}
