using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Keeps one static name-to-asset map shared by every instance; only the first Sounds to wake fills
/// it, later copies' lists are ignored.
/// </summary>
public class Sounds : MonoBehaviour {
	
	/// <summary>
	/// Static, so the map outlives scene loads and duplicate library objects.
	/// </summary>
	static Dictionary<string, FMODAsset> s_SoundAssets = new Dictionary<string, FMODAsset>();
	static bool s_SoundLibraryInitiated = false;
	
	[System.Serializable]
	public class SoundAsset
	{
		public string Name;
		public FMODAsset Asset = null;
	}
	
	public List<SoundAsset> AssetLibrary = new List<SoundAsset>();
	
	void Awake ()
	{
		// Set before filling, so entries from later Sounds instances never merge in.
		if (s_SoundLibraryInitiated == false)
		{
			s_SoundLibraryInitiated = true;
			foreach(var asset in AssetLibrary)
            {
                // Indexer assignment means a duplicate Name keeps the last asset listed.
                s_SoundAssets[asset.Name] = asset.Asset;
            }
		}
		// Runs for every instance, so each extra library copy also survives scene changes.
		DontDestroyOnLoad(this.gameObject);
	}
	
    static bool s_Muted = false;
    /// <summary>
    /// Reads the real mute state of the master bus so IsMuted agrees with FMOD.
    /// </summary>
    void Start()
    {
        FMOD.Studio.Bus global;
        FMOD_StudioSystem.instance.System.getBus("bus:/", out global);
        if(global != null)
        {
            global.getMute(out s_Muted);
        }
    }
    static void InitiateSoundLibrary()
    {
        // Relies on the prefab's own Awake to set s_SoundLibraryInitiated; the lookup below runs
        // straight after, so the map must be filled by then.
        UnityTool.InstantiateFromPrefab("SoundLibrary");
    }
    
    /// <summary>
    /// Missing names and null assets only log warnings; no exception is thrown.
    /// </summary>
    public static void PlaySound (string Name, Vector3 Position = default(Vector3) )
	{
		//initiate the sound library if the update has not been called yet
		//happens when sound system is called in the awake of before an update
		if(s_SoundLibraryInitiated == false)
		{
			InitiateSoundLibrary();
		}
		if (s_SoundAssets.ContainsKey(Name))
		{
            if(s_SoundAssets[Name] != null)
			    FMOD_StudioSystem.instance.PlayOneShot(s_SoundAssets[Name], Position);
            else
                Debug.LogWarning("The sound called: \"" + Name + "\" is in the library, but null.");
		}
		else
		{
			Debug.LogWarning("The sound called: \"" + Name + "\" is not in the library.");
		}
	}
    
	/// <summary>
	/// This overload plays by the asset's path and passes the volume through.
	/// </summary>
	public static void PlaySound (string Name, float Volume, Vector3 Position = default(Vector3) )
	{
		//initiate the sound library if the update has not been called yet
		//happens when sound system is called in the awake of before an update
		if(s_SoundLibraryInitiated == false)
		{
			InitiateSoundLibrary();
		}
		if (s_SoundAssets.ContainsKey(Name))
		{
            if (s_SoundAssets[Name] != null)
                FMOD_StudioSystem.instance.PlayOneShot(s_SoundAssets[Name].path, Position, Volume);
            else
                Debug.LogWarning("The sound called: \"" + Name + "\" is in the library, but null.");
		}
		else
		{
			Debug.LogWarning("The sound called: \"" + Name + "\" is not in the library.");
		}
	}


	/// <summary>
	/// Adds or reuses a SoundController on the target and registers the event on it.
	/// </summary>
	public static void AttachSound(string Name, GameObject ObjectToAttachTo)
	{
		//initiate the sound library if the update has not been called yet
		//happens when sound system is called in the awake of before an update
		if(s_SoundLibraryInitiated == false)
		{
			InitiateSoundLibrary();
		}
		if (s_SoundAssets.ContainsKey(Name))
		{
            if(s_SoundAssets[Name] != null)
            {
			    SoundController sc = UnityTool.MakeComponentReferance<SoundController>(ObjectToAttachTo);
			    sc.AddEvent(s_SoundAssets[Name], true, true);
            }
            else
                Debug.LogWarning("The sound called: \"" + Name + "\" is in the library, but null.");
		}
		else
		{
			Debug.LogWarning("The sound called: \"" + Name + "\" is not in the library.");
		}
	}	
	
	/// <summary>
	/// Must be given the same Name and object used with AttachSound to remove that event.
	/// </summary>
	public static void Stop(string Name, GameObject ObjectToAttachTo)
	{
		//initiate the sound library if the update has not been called yet
		//happens when sound system is called in the awake of before an update
		if(s_SoundLibraryInitiated == false)
		{
			InitiateSoundLibrary();
		}
		Debug.Log("Stopping Sound " + Name);
		if (s_SoundAssets.ContainsKey(Name))
		{
            
			if(s_SoundAssets[Name] != null)
			{
			    SoundController sc = UnityTool.MakeComponentReferance<SoundController>(ObjectToAttachTo);
			    sc.RemoveEvent(s_SoundAssets[Name]);
            }
            else
                Debug.LogWarning("The sound called: \"" + Name + "\" is in the library, but null.");
        }
		else
		{
			Debug.LogWarning("The sound called: \"" + Name + "\" is not in the library.");
		}
	}

    /// <summary>
    /// Does nothing before the library exists and does not create it, unlike the play methods; a
    /// null asset is passed through unchecked.
    /// </summary>
    public static void SetAttachedSoundParameter(string Name, GameObject ObjectAttachedTo, string ParameterName, float Value)
    {
        if (s_SoundLibraryInitiated == true)
        {
            if (s_SoundAssets.ContainsKey(Name))
            {
                SoundController sc = UnityTool.MakeComponentReferance<SoundController>(ObjectAttachedTo);
                sc.SetEventParameter(s_SoundAssets[Name], ParameterName, Value);
            }
            else
            {
                Debug.LogWarning("The sound called: \"" + Name + "\" is not in the library.");
            }
        }
    }

    /// <summary>
    /// Returns null both for an unknown name and before the library is loaded.
    /// </summary>
    public static FMODAsset GetFMODAsset(string SoundName)
    {
        if (s_SoundLibraryInitiated == true)
        {
            if(s_SoundAssets.ContainsKey(SoundName))
                return s_SoundAssets[SoundName];
            else
                return null;
        }
        else
        {
            return null;
        }
    }

    public static bool IsMuted()
    {
        return s_Muted;
    }

    public static void SetMute(bool Muted)
    {
        // Skips the bus call when the state is unchanged.
        if(s_Muted != Muted)
        {
            Debug.Log("Setting mute to: " + Muted);
            s_Muted = Muted;
            FMOD.Studio.Bus global;
            FMOD_StudioSystem.instance.System.getBus("bus:/", out global);
            if (global != null)
            {
                global.setMute(s_Muted);
            }
        }
    }


    public static void ToggleMute()
    {
        SetMute(!s_Muted);
    }
}
