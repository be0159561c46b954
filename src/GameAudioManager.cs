using System;
using UnityEngine;

/// <summary>
/// Plays every sound of the game from Resources/Sounds. The victory and defeat tunes are music:
/// they play on their own source, muted while the music setting is off; everything else is a
/// sound effect, skipped while SoundLock is set.
/// </summary>
public static class GameAudioManager
{
    /// <summary>
    /// Set from the sound setting (true while sound is off).
    /// </summary>
    public static bool SoundLock;

    private static readonly string[] musicNames = new string[] { "ui_vectory", "ui_defeat" };
    private static GameObject audioObject;
    private static AudioSource soundSource;
    private static AudioSource musicSource;

    public static void PlayBGM(string name)
    {
        bool isMusic = Array.IndexOf(musicNames, name) >= 0;
        if (!isMusic && SoundLock)
        {
            return;
        }
        CreateSources();
        AudioSource source = isMusic ? musicSource : soundSource;
        source.clip = Resources.Load<AudioClip>("Sounds/" + name);
        source.Play();
    }

    /// <summary>
    /// Mutes the music while the saved music setting is off.
    /// </summary>
    public static void UpdateBGMVolume()
    {
        CreateSources();
        musicSource.mute = UIManager.playerInfo != null && !UIManager.playerInfo.music;
    }

    /// <summary>
    /// One audio object, kept across scenes, with a source for sounds and one for music.
    /// </summary>
    private static void CreateSources()
    {
        if (audioObject != null)
        {
            return;
        }
        audioObject = new GameObject("GameAudio");
        UnityEngine.Object.DontDestroyOnLoad(audioObject);
        soundSource = audioObject.AddComponent<AudioSource>();
        musicSource = audioObject.AddComponent<AudioSource>();
        musicSource.mute = UIManager.playerInfo != null && !UIManager.playerInfo.music;
    }
}
