using UnityEngine;

/// <summary>
/// Plays the cabinet framework's sounds: clip Resources/&lt;folder&gt;/&lt;name&gt; on its own
/// audio source, which is removed once the clip ends.
/// </summary>
public static class DRAVALIX_SoundManage
{
    public static void PlaySoundInstance(string folder, string soundName, float volume)
    {
        AudioClip clip = (AudioClip)Resources.Load(folder + "/" + soundName, typeof(AudioClip));
        if (clip == null)
        {
            Debug.LogWarning("DRAVALIX_SoundManage: no sound " + folder + "/" + soundName);
            return;
        }

        GameObject soundObject = new GameObject("Sound " + folder + "/" + soundName);
        AudioSource source = soundObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = Mathf.Clamp01(volume);
        source.Play();
        Object.Destroy(soundObject, clip.length);
    }
}
