/*
 * Plays audio clips through one GameObject per clip, each holding an AudioSource and a VSound.
 * These are created on demand and found again through two static registries, one keyed by clip and
 * one by clip name. Each VSound's Awake registers it and applies the stored volume and mute state,
 * and OnDestroy unregisters it. The static Play, Stop, Pause and IsPlaying look a sound up and act
 * on its source, and Play loads from Resources when it finds no entry. Volume is kept in
 * PlayerPrefs and mute mirrors Preferences.soundEnabled; setting either updates every registered
 * source.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
public class VSound : MonoBehaviour {
    private const string RESOURCES_SOUND_PATH = "sound"; // Sound resouces path.
    /// <summary>
    /// clips holds one entry per clip; clipsName keeps only the first sound registered under a
    /// given name.
    /// </summary>
    private static Dictionary<AudioClip, VSound> clips = new Dictionary<AudioClip, VSound>(); // All playable chips.
    private static Dictionary<string, VSound> clipsName = new Dictionary<string, VSound>(); // All playable chips.

    private const string PREFS_NAME_VOLUME = "soundvolume"; // Plqyer prefs sound flag.
    private const string TAP_CLIP_NAME = "click"; // Name of the "tap" sound asset.

    private AudioSource source; // Audiosource componenet.

    public static void Tap () {
        Play(TAP_CLIP_NAME);
    }

    public static bool mute {
        get { return !Preferences.soundEnabled.Value; }
        set {
            // Applies to sounds already registered; sounds created later pick the value up in
            // their Awake.
            foreach (KeyValuePair<AudioClip, VSound> item in clips)
                item.Value.source.mute = value;
            Preferences.soundEnabled.Value = !value;
        }
    }

    public static float volume {
        get { return PlayerPrefs.GetFloat (PREFS_NAME_VOLUME, 1.0f); }
        set {
            foreach (KeyValuePair<AudioClip, VSound> item in clips)
                    item.Value.source.volume = value;
            PlayerPrefs.SetFloat (PREFS_NAME_VOLUME, value);
        }
    }
    #region Pyblic methods (static)
    /// <summary>
    /// Create new sound with a specific name generation and adding to list with clips.
    /// </summary>
    /// <param name="clipName">Clip name.</param>
    /// <returns>VSound instance.</returns>
    private static VSound New (string clipName) {
        // Loads from the Resources path sound/<clipName>, so "click" loads sound/click.
        var clip = Resources.Load<AudioClip> (RESOURCES_SOUND_PATH + "/" + clipName);
        return New (clip);
    }

    /// <summary>
    /// Create new sound with a specific name generation and adding to list with clips.
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <returns>VSound instance.</returns>
    private static VSound New (AudioClip clip) {
        // An already registered clip is reused instead of getting a second object.
        if (clips.ContainsKey (clip))
            return clips[clip];

        var gameObj = new GameObject ();

        // The AudioSource and its clip must exist before VSound is added, because adding it runs
        // Awake at once, which reads source.clip to register the sound. The object name, used by
        // the stop and destroy filters, comes from the clip.
        var audioSource = gameObj.AddComponent<AudioSource> ();
        audioSource.clip = clip;

        audioSource.playOnAwake = false;

        gameObj.name = clip.name;

        return gameObj.AddComponent<VSound> ();
    }

    private void Awake () {
        source = GetComponent<AudioSource> ();

        clips.Add (source.clip, GetComponent<VSound> ());

        source.volume = volume;
        source.mute = mute;

        if (!clipsName.ContainsKey (source.clip.name))
            clipsName.Add (source.clip.name, this);
    }

    private void OnDestroy () {
        clips.Remove (source.clip);
        clipsName.Remove (source.clip.name);
    }
    public static void Play (string clipName, bool isLoop = false) {
        if (clipsName.ContainsKey (clipName)) {
            clipsName[clipName].play ();
        } else {
            var vs = New (clipName);

            // isLoop is applied only when the sound is created here; an existing sound keeps its
            // current loop setting.
            vs.source.loop |= isLoop;

            vs.play ();
        }
    }
    public static void Play (AudioClip clip) {
        if (clips.ContainsKey (clip)) {
            clips[clip].play ();
        } else {
            var vs = New (clip);
            vs.play ();
        }
    }

    public static void PlayLoop (string clipName) {
        if (clipsName.ContainsKey (clipName)) {
            clipsName[clipName].play ();
        } else {
            var vs = New (clipName);
            vs.source.loop = true;
            vs.play ();
        }
    }

    public static bool IsPlaying (string clipName) {
        if (clipsName.ContainsKey (clipName)) {
            return clipsName[clipName].isPlaying ();
        }
        return false;
    }

    public static void Stop (string clipName) {
        if (clipsName.ContainsKey (clipName)) {
            clipsName[clipName].stop ();
        }
    }
    public static void Stop (AudioClip clip) {
        if (clips.ContainsKey (clip)) {
            clips[clip].stop ();
        }
    }
    public static void Pause (string clipName) {
        if (clipsName.ContainsKey (clipName)) {
            clipsName[clipName].pause ();
        }
    }
    public static void Pause (AudioClip clip) {
        if (clips.ContainsKey (clip)) {
            clips[clip].pause ();
        }
    }

    #endregion

    #region Private methods
    private void play () {
        source.Play ();
    }
    private void stop () {
        source.Stop ();
    }
    private void pause () {
        source.Pause ();
    }
    private bool isPlaying () {
        return source.isPlaying;
    }
    #endregion
    #region Stop sound methods
    /// <summary>
    /// Stops all sounds except tap and music sounds.
    /// </summary>
    public static void StopAllSounds () {
        foreach (KeyValuePair<AudioClip, VSound> kv in clips) {
            // Matches by GameObject name, which New sets to the clip name, so sounds whose clips
            // are named click or music keep playing.
            if (kv.Value.name != TAP_CLIP_NAME && kv.Value.name != "music") {
                kv.Value.stop ();
            }
        }
    }

    /// <summary>
    /// Destroys all sounds except tap and music sounds.
    /// </summary>
    public static void DestroyAllSounds () {
        // Scans the scene for every VSound instead of the registries; each destroyed one removes
        // its own registry entries in OnDestroy.
        var vs = FindObjectsOfType<VSound> ();
        for (int i = 0; i < vs.Length; i++) {
            if (vs[i].name != TAP_CLIP_NAME && vs[i].name != "music") {
                Destroy (vs[i].gameObject);
            }
        }
    }
    #endregion
}
