/*
 * Registers the attached AudioSource with SettingsModule at Awake, in the music, alert or effect
 * role picked by typeSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceSettings : MonoBehaviour
{
	public AudioSourceType typeSource;

    void Awake ()
    {
        switch (typeSource) {
        case AudioSourceType.MusicSource:
            // Music has a single slot, so the last music source to wake replaces any earlier one.
            SettingsModule.musicSource = GetComponent<AudioSource> ();
        break;
        case AudioSourceType.AlertSource:
            SettingsModule.AddAlertSource (GetComponent<AudioSource> ());
            break;
        case AudioSourceType.EffectSource:
            SettingsModule.AddEffectSource (GetComponent<AudioSource> ());
            break;
        }
    }

    public enum AudioSourceType
    {
        EffectSource,
        AlertSource,
        MusicSource
    }
}
