/*
 * Plays the game's music, one-shot and looping sound effects and short jingles. It uses a fixed
 * pool of AudioSource copies made from one template, a separate music source, and per-name looping
 * sources created on demand. On Awake it loads named clips from Resources, builds the pool and
 * starts the theme. Static wrappers then resolve a clip by name or by random pick from an
 * inspector list and hand it to private methods that choose a source, configure and play it, then
 * advance the pool cursor. LateUpdate pushes changed volume settings from GameManager to the
 * sources and empties the per-frame list that keeps one clip from starting twice in a frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : PersistentSingleton<AudioManager>
{
    /// <summary>
    /// Round-robin pool of one-shot players; slots can turn null when their objects are destroyed,
    /// and NextSource refills them.
    /// </summary>
    private List<AudioSource> audioSources;
    private List<AudioSource> ambient;
    /// <summary>
    /// Looping players keyed by clip name, so a second looping request for the same name reuses one
    /// source instead of stacking a new one.
    /// </summary>
    private Dictionary<string, AudioSource> loopingSources;
    /// <summary>
    /// Sources currently playing a jingle, borrowed from the pool; starting a new jingle stops
    /// every source listed here.
    /// </summary>
    private List<AudioSource> jingleSources;
    private Coroutine playJingleCoroutine;
    /// <summary>
    /// Last source handed out by AttachEngineSound; UpdateVolume holds it at the ambient volume
    /// every frame.
    /// </summary>
    private AudioSource engineSource;
    private AudioSource musicSource;
    /// <summary>
    /// Pool slot the next one-shot will use; NextSource moves it after each play.
    /// </summary>
    private AudioSource currentAudioSource;
    private int currentSourceIndex;
    public bool ShowLogs;

    /// <summary>
    /// The source that will be duplicated to create further sources if needed.
    /// </summary>
    public AudioSource audioSourceBaseObject;

    /// <summary>
    /// The maximum number of audio sources that will be generated
    /// </summary>
    public int maxAudioSourceCount = 10;

    [Header("Music")]
    public AudioClip mainThemeClip;

    [Header("Sound Collections")]
    public List<AudioClip> AmbientClips;
    public List<AudioClip> EnemyExplosionClips;
    public List<AudioClip> GunbladeHitClips;

    /// <summary>
    /// How spatial sounds are blended. 1 is rendered in 3D while 0 is rendered in 2d.
    /// </summary>
    [Range(0, 1)]
    public float SpatialBlend = 0.3f;

    private Dictionary<string, AudioClip> audioClips;
    /// <summary>
    /// Clips started this frame, checked by PlaySound and PlayJingle and emptied in LateUpdate.
    /// </summary>
    private List<AudioClip> currentFrameClips;
    /// <summary>
    /// Last volumes seen by UpdateVolume; starting at 1 means a saved setting other than 1 is
    /// pushed on the first LateUpdate.
    /// </summary>
    private float previousSFXVolume = 1f;
    private float previousBGMVolume = 1f;
    /// <summary>
    /// Set while a pitch ramp runs, so a second ramp waits instead of writing the pitch at the same
    /// time.
    /// </summary>
    private bool changingPitch = false;

    public override void Awake()
    {
        // Setup runs only when no instance is registered yet, and the check happens before
        // base.Awake. Inside the block the order matters: GenerateAudioSources creates
        // musicSource, which InitializeMusic then configures through AttachSound.
        if (PersistentSingleton<AudioManager>.Instance == null)
        {
            currentFrameClips = new List<AudioClip>();
            loopingSources = new Dictionary<string, AudioSource>();
            jingleSources = new List<AudioSource>();

            audioClips = LoadAudioClips("Sounds");
            GenerateAudioSources(maxAudioSourceCount);
            InitializeMusic();
        }
        base.Awake();
    }

    /// <summary>
    /// Lowers music pitch from 1 to 0 over duration seconds of unscaled time.
    /// </summary>
    public static void MusicSlowDown(float duration)
    {
        Instance.StartCoroutine(Instance.ChangeMusicPitch(1f, 0f, duration));
    }

    public static void MusicSpeedUpToNormal(float duration)
    {
        Instance.StartCoroutine(Instance.ChangeMusicPitch(0f, 1f, duration));
    }

    /// <summary>
    /// Snaps the pitch to from at once, waits for any running ramp, then lerps by elapsed unscaled
    /// time, so Time.timeScale has no effect on it. Example: from 1 to 0 over 2 s, after 0.5 s
    /// t/duration is 0.25 and the pitch is 0.75. A duration of 0 or less skips the loop and the
    /// final line sets to directly.
    /// </summary>
    private IEnumerator ChangeMusicPitch(float from, float to, float duration)
    {
        var t = 0f;
        musicSource.pitch = from;

        while (changingPitch)
        {
            yield return null;
        }

        changingPitch = true;
        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            musicSource.pitch = Mathf.Lerp(from, to, (t / duration));
            yield return null;
        }

        changingPitch = false;
        musicSource.pitch = to;
    }

    private void LateUpdate()
    {
        UpdateVolume();

        // Don't let the same clip play more than once per frame
        currentFrameClips.Clear();
    }

    /// <summary>
    /// Pushes SFX and BGM settings only when they differ from last frame's values, so volumes set
    /// on single sources elsewhere, such as the jingle fade on the music, are not overwritten every
    /// frame.
    /// </summary>
    private void UpdateVolume()
    {
        if (GameManager.Instance.settings.SFXVolume != previousSFXVolume)
        {
            for (var i = 0; i < audioSources.Count; i++)
            {
                if (audioSources[i] != null)
                {
                    audioSources[i].volume = GameManager.Instance.settings.SFXVolume;
                }
            }
            
            foreach (var source in loopingSources.Values)
            {
                if (source != null)
                {
                    source.volume = GameManager.Instance.settings.SFXVolume;
                }
            }            
        }
        
        if (GameManager.Instance.settings.BGMVolume != previousBGMVolume)
        {
            musicSource.volume = GameManager.Instance.settings.BGMVolume;
        }

        // Runs every frame and after the looping-source loop; the engine source is also a looping
        // source, so this assignment leaves it at AmbientVolume rather than SFXVolume.
        if (Instance.engineSource != null)
        {
            Instance.engineSource.volume = GameManager.Instance.settings.AmbientVolume;
        }

        previousSFXVolume = GameManager.Instance.settings.SFXVolume;
        previousBGMVolume = GameManager.Instance.settings.BGMVolume;
    }

    void InitializeMusic()
    {
        // Goes through the Music branch of AttachSound, which parents musicSource to this object
        // and loops and plays the theme; the blend of 0 keeps it fully 2D.
        musicSource = this.AttachSound(transform, mainThemeClip, AudioType.Music);
        musicSource.spatialBlend = 0;
    }

    void SetMusicMode(MusicMode musicMode)
    {
        switch (musicMode)
        {
            case MusicMode.Game:
                break;

            case MusicMode.Menu:
                break;
        }
    }

    /// <summary>
    /// Adds all AudioClips to the <see cref="audioClips"/> dictionary.
    /// </summary>
    private Dictionary<string, AudioClip> LoadAudioClips(string resourcesPath)
    {
        var dictionary = new Dictionary<string, AudioClip>();
        var clips = Resources.LoadAll<AudioClip>(resourcesPath);

        // Keys are asset names; if two loaded clips share a name, the first one returned by
        // Resources.LoadAll is kept and the rest are dropped.
        for (int i = 0; i < clips.Length; i++)
        {
            if (!dictionary.ContainsKey(clips[i].name))
            {
                dictionary.Add(clips[i].name, clips[i]);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Generates the amount of audio sources specified by <paramref name="count"/> spawned at the <see cref="AudioManager"/>.
    /// </summary>
    private void GenerateAudioSources(int count)
    {
        this.audioSources = new List<AudioSource>();

        for (int i = 0; i < count; i++)
        {
            this.audioSources.Add(Instantiate(audioSourceBaseObject, transform));
        }

        // currentSourceIndex is still 0 here, so the cursor starts on the first slot; a count of 0
        // leaves the list empty and this index throws.
        currentAudioSource = this.audioSources[currentSourceIndex];

        // The music source will always be singular
        this.musicSource = Instantiate(audioSourceBaseObject, transform);
    }

    /// <summary>
    /// Selects the next audio source that is not playing at the time of calling.
    /// If no audiosource can be found by searching the array once from the start,
    /// the next source will be selected regardless of playing status.
    /// </summary>
    private void NextSource()
    {
        // Runs up to maxAudioSourceCount + 1 steps, so every slot is tried once and the last step
        // lands back on the slot after the start. Example with 10 sources all busy, starting at
        // index 3: the steps visit 4 to 9, then 0 to 3, and the eleventh step (i == 10) takes
        // index 4 regardless of its playing state.
        for (int i = 0; i <= maxAudioSourceCount; i++)
        {
            // Indexes wrap within 0 to maxAudioSourceCount - 1.
            this.currentSourceIndex = (currentSourceIndex + 1) % maxAudioSourceCount;

            if (audioSources[currentSourceIndex] == null)
            {
                // Replenish destroyed sources (they are destroyed by scene changes since they are children)
                audioSources[currentSourceIndex] = Instantiate(audioSourceBaseObject, transform);
            }

            if (!audioSources[currentSourceIndex].isPlaying || i == maxAudioSourceCount)
            {
                this.currentAudioSource = audioSources[currentSourceIndex];
                break;
            }
        }
    }

    private AudioClip GetRandomClip(List<AudioClip> clipCollection)
    {
        // A missing or empty list yields null rather than throwing.
        if (clipCollection == null || clipCollection.Count == 0)
        {
            return null;
        }

        AudioClip clip = Utils.PickRandom(clipCollection);

        Console.Print("<color=#1111ff>♫ Playing audio: </color>" + clip.name);

        return clip;
    }

    /// <summary>
    /// Maps each SoundCollection value to its inspector list; values without a case yield null.
    /// </summary>
    private AudioClip GetRandomClip(SoundCollection soundType)
    {
        switch (soundType)
        {
            case SoundCollection.Ambient:
                return GetRandomClip(AmbientClips);

            case SoundCollection.EnemyExplosion:
                return GetRandomClip(EnemyExplosionClips);

            case SoundCollection.GunbladeHit:
                return GetRandomClip(GunbladeHitClips);

            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the clip with the given name from the <see cref="audioClips"/> dictionary.
    /// Will return null if no clip is found.
    /// </summary>
    private AudioClip GetClip(string soundName)
    {
        // Unknown names yield null without logging; only found clips are printed.
        if (audioClips.ContainsKey(soundName))
        {
            Console.Print("<color=#1111ff>♫ Playing audio: </color>" + soundName);
            return audioClips[soundName];
        }

        return null;
    }

    /// <summary>
    /// Returns the looping source for a clip name, creating one from the template when the name is
    /// new or its earlier source was destroyed. A destroyed entry is removed and re-added, so the
    /// key maps to the fresh source.
    /// </summary>
    private AudioSource GetLoopingSource(string name)
    {
        AudioSource source;

        if (loopingSources.ContainsKey(name))
        {
            if (loopingSources[name] != null)
            {
                source = loopingSources[name];
            }
            else
            {
                loopingSources.Remove(name);
                source = Instantiate(audioSourceBaseObject, transform);
                loopingSources.Add(name, source);
            }
        }
        else
        {
            source = Instantiate(audioSourceBaseObject, transform);
            loopingSources.Add(name, source);
        }

        return source;
    }

    public static void StopAllLoopingSounds()
    {
        // Keys are only read during the loop; the dictionary is cleared afterwards, since removing
        // entries inside a foreach would invalidate the enumerator.
        foreach (var soundName in Instance.loopingSources.Keys)
        {
            if (Instance.loopingSources[soundName] != null)
            {
                Instance.loopingSources[soundName].Stop();
                // Destroying the object rather than only stopping it means GetLoopingSource builds
                // a new source the next time the name is played.
                Destroy(Instance.loopingSources[soundName].gameObject);

                Console.Print("<color=#1111ff>♪ Stopping audio: </color>" + soundName);
            }
        }

        Instance.loopingSources.Clear();
    }

    public static void StopLoopingSound(string soundName)
    {
        // Unknown names are ignored; a key whose source was already destroyed is still removed and
        // logged.
        if (Instance.loopingSources.ContainsKey(soundName))
        {
            if (Instance.loopingSources[soundName] != null)
            {
                Instance.loopingSources[soundName].Stop();
                Destroy(Instance.loopingSources[soundName].gameObject);
            }

            Instance.loopingSources.Remove(soundName);

            Console.Print("<color=#1111ff>♪ Stopping audio: </color>" + soundName);
        }
    }
    
    /// <summary>
    /// The non-positional overloads pass spatial false, so the source is fully 2D and the zero
    /// position has no audible effect.
    /// </summary>
    public static void PlaySound(SoundCollection sfxType, bool looping = false)
    {
        Instance.PlaySound(Vector3.zero, Instance.GetRandomClip(sfxType), false, looping);
    }

    public static void PlaySound(string soundName, bool looping = false)
    {
        Instance.PlaySound(Vector3.zero, Instance.GetClip(soundName), false, looping);
    }

    /// <summary>
    /// The positional overloads blend by SpatialBlend, so the sound is only partly 3D (0.3 by
    /// default).
    /// </summary>
    public static void PlaySound(Vector3 position, string soundName, bool looping = false)
    {
        Instance.PlaySound(position, Instance.GetClip(soundName), true, looping);
    }

    public static void PlaySound(Vector3 position, SoundCollection sfxType)
    {
        Instance.PlaySound(position, Instance.GetRandomClip(sfxType), true, false);
    }

    /// <summary>
    /// Looping plays go to the per-name source and other plays use the pool cursor; either way the
    /// pool cursor advances afterwards. A clip already started this frame is skipped entirely.
    /// </summary>
    private void PlaySound(Vector3 position, AudioClip clip, bool spatial, bool looping)
    {
        AudioSource source;

        if (looping)
        {
            // The source is keyed by the clip's name, so on this path clip must be non-null.
            source = this.GetLoopingSource(clip.name);
            source.loop = true;
        }
        else
        {
            source = this.currentAudioSource;
        }

        if (!currentFrameClips.Contains(clip))
        {
            // The cursor slot may have been destroyed along with a parent it was attached to;
            // NextSource steps to a live slot, refilling it if needed.
            if (source == null)
            {
                NextSource();
                source = this.currentAudioSource;
            }

            // Volume is set at play time because UpdateVolume only pushes volume when the setting
            // changes.
            source.volume = GameManager.Instance.settings.SFXVolume;
            
            if (spatial)
            {
                source.spatialBlend = SpatialBlend;
            }
            else
            {
                source.spatialBlend = 0f;
            }

            source.clip = clip;
            source.transform.position = position;
            source.Play();
            // Advancing right after Play keeps the next caller from reusing the source that just
            // started.
            NextSource();
            
            currentFrameClips.Add(clip);
        }
    }

    public static void StopAllJingles()
    {
        foreach (var source in Instance.jingleSources)
        {
            if (source != null)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Plays a sound that overrides the music for a brief moment.
    /// Typically accompanied by a volume fade on the music.
    /// </summary>
    public static void PlayJingle(string soundName, float delay = 0)
    {
        Instance.PlayJingle(Instance.GetClip(soundName), delay);
    }

    /// <summary>
    /// Skips a clip already started this frame; otherwise it cancels the running jingle coroutine
    /// and stops every jingle source, so only one jingle plays at a time. The new coroutine sets
    /// the music volume on its first step, replacing whatever level a cancelled fade left behind.
    /// </summary>
    private void PlayJingle(AudioClip clip, float delay = 0)
    {
        if (currentFrameClips.Contains(clip))
        {
            return;
        }

        if (playJingleCoroutine != null)
        {
            StopCoroutine(playJingleCoroutine);
        }

        foreach (var source in jingleSources)
        {
            if (source != null)
            {
                source.Stop();
            }
        }

        // Cleared because the stopped sources are ordinary pool slots again.
        jingleSources.Clear();
        playJingleCoroutine = StartCoroutine(PlayJingleCoroutine(clip, delay));
    }

    private IEnumerator PlayJingleCoroutine(AudioClip clip, float delay = 0)
    {
        // Borrows the pool cursor like a one-shot, but at music volume, since the jingle stands in
        // for the music.
        var source = currentAudioSource;

        if (source == null)
        {
            NextSource();
            source = currentAudioSource;
        }

        source.volume = GameManager.Instance.settings.BGMVolume;
        source.spatialBlend = 0;
        source.clip = clip;
        jingleSources.Add(source);

        currentFrameClips.Add(clip);

        // The delay only postpones playback; the fade timer below starts counting at once.
        source.PlayDelayed(delay);
        NextSource();

        var timePlayed = 0f;
        var clipLength = clip.length;

        // Fades the music by the share of the clip played, r = timePlayed / clipLength. Below 0.8
        // the lerp factor r / 0.1 clamps at 1, so the music drops to 30% within the first tenth
        // and stays there; from 0.8 it rises back to full by the end. Example with BGM 1 and a 2 s
        // clip: at 0.1 s r is 0.05 and the music is at 0.65; at 1.8 s r is 0.9 and it is 0.65
        // again. The loop also ends early if the source stops, for example via StopAllJingles.
        while (timePlayed < clipLength && source.isPlaying)
        {
            if (timePlayed / clipLength < 0.8f)
            {
                musicSource.volume = Mathf.Lerp(GameManager.Instance.settings.BGMVolume, GameManager.Instance.settings.BGMVolume * 0.3f, (timePlayed / clipLength) / 0.1f);
            }
            else
            {
                musicSource.volume = Mathf.Lerp(GameManager.Instance.settings.BGMVolume * 0.3f, GameManager.Instance.settings.BGMVolume, ((timePlayed / clipLength) - 0.8f) / 0.2f);
            }

            // Unscaled time, so the fade keeps going when Time.timeScale is 0.
            timePlayed += Time.unscaledDeltaTime;
            yield return null;
        }

        // Restores full music volume whether the clip ran out or its source was stopped.
        musicSource.volume = GameManager.Instance.settings.BGMVolume;
        // A finished jingle's player goes back to the pool's sound effects, which a later jingle
        // must not stop.
        jingleSources.Remove(source);
    }

    /// <summary>
    /// Routes through the looping branch, so the engine sound shares the per-name dictionary. The
    /// stored reference lets UpdateVolume keep it at AmbientVolume, and only the latest engine
    /// source is tracked.
    /// </summary>
    public static AudioSource AttachEngineSound(Transform sourceTransform, string soundName)
    {        
        Instance.engineSource = Instance.AttachSound(sourceTransform, Instance.GetClip(soundName), AudioType.LoopingSoundEffect);
        Instance.engineSource.volume = GameManager.Instance.settings.AmbientVolume;

        return Instance.engineSource;
    }

    public static AudioSource AttachSound(Transform sourceTransform, string soundName, AudioType audioType = AudioType.SoundEffect)
    {
        return Instance.AttachSound(sourceTransform, Instance.GetClip(soundName), audioType);
    }

    public static AudioSource AttachSound(Transform sourceTransform, SoundCollection collection, AudioType audioType = AudioType.SoundEffect)
    {
        return Instance.AttachSound(sourceTransform, Instance.GetRandomClip(collection), audioType);
    }
    
    /// <summary>
    /// Attaches and plays a clip to a transform
    /// </summary>
    private AudioSource AttachSound(Transform sourceTransform, AudioClip clip, AudioType audioType = AudioType.SoundEffect)
    {
        // Picks the source by type: Music reuses the single music source, looping effects use the
        // per-name source, and anything else takes the pool cursor, refilled if destroyed.
        AudioSource source;

        switch (audioType)
        {
            case AudioType.Music:
                source = this.musicSource;
                break;
            
            case AudioType.LoopingSoundEffect:
                source = this.GetLoopingSource(clip.name);
                break;

            default:
                source = this.currentAudioSource;
                if (source == null)
                {
                    NextSource();
                    source = this.currentAudioSource;
                }
                break;
        }
        
        // Reparenting makes the sound follow sourceTransform; a pool source parented elsewhere is
        // destroyed with that object, and NextSource later refills its slot.
        source.transform.SetParent(sourceTransform);
        source.clip = clip;

        switch (audioType)
        {
            case AudioType.Music:
                source.loop = true;
                source.Play();
                source.volume = GameManager.Instance.settings.BGMVolume;
                break;

            case AudioType.LoopingSoundEffect:
                source.loop = true;
                source.Play();
                source.volume = GameManager.Instance.settings.SFXVolume;
                break;

            case AudioType.Ambient:
            case AudioType.SoundEffect:
            case AudioType.Jingle: // Note: Jingle should not be used for this
                source.PlayOneShot(clip);
                source.volume = GameManager.Instance.settings.SFXVolume;
                break;
        }

        // Music keeps its dedicated source, so only the other types move the pool cursor on.
        if (audioType != AudioType.Music)
        {
            NextSource();
        }

        return source;
    }
}
