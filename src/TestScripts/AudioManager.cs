/*
 * Keeps one persistent audio manager across scenes, with background music on one source, one-shot
 * effects on another, and positional effects on short-lived copies of a prefab source. A duplicate
 * created by loading another scene destroys itself. Before doing so, it hands its own start clip
 * to the surviving instance, which switches music only if that clip's name differs from what is
 * loaded.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public AudioSource bgmSource;  
    public AudioSource sfxSource;
    public AudioClip startMusicClip;
    [SerializeField] private AudioSource soundFXObject;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)  
        {
            Destroy(gameObject);  
            Instance.PlayAudioIfNoPlaying(startMusicClip, true);
            Debug.LogWarning("Duplicado eliminado del objeto: '" + gameObject.name + "'", gameObject);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;  
        }
    }

    private void Start()
    {
        // Only the first instance reaches here with its own clip, and it always restarts playback.
        PlayAudio(startMusicClip, true);
    }

    public void PlayAudio(AudioClip audioClip, bool isLoop)
    {
        if (audioClip != null)
        {
            bgmSource.clip = audioClip;  
            bgmSource.loop = isLoop;     
            bgmSource.Play();      
        }
    }

    public void PlayAudioIfNoPlaying(AudioClip audioClip, bool isLoop)
    {
        // Clips are compared by name, so a clip with the same name as the loaded one does not
        // restart the track.
        if (audioClip != null && (bgmSource.clip == null || audioClip.name != bgmSource.clip.name))
        {
            bgmSource.clip = audioClip;  
            bgmSource.loop = isLoop;     
            bgmSource.Play();      
        }
    }

    public void PlayAudioShot(AudioClip audioClip)
    {
        sfxSource.PlayOneShot(audioClip);
    }

    public void PlaySoundFXClip(AudioClip audioClip, Vector3 position)
    {
        // Each call spawns its own source at the position and removes it after the clip's length.
        // Overlapping effects therefore do not cut each other off.
        AudioSource audioSource = Instantiate(soundFXObject, position, Quaternion.identity);
        audioSource.PlayOneShot(audioClip);
        float clipLength = audioClip.length;
        Destroy(audioSource.gameObject, clipLength);
    }

    public void StopAudio()
    {
        bgmSource.Stop();            
        // Clearing the clip means the next PlayAudioIfNoPlaying call starts whatever clip it is
        // given.
        bgmSource.clip = null;       
        bgmSource.loop = false;      
    }
}
