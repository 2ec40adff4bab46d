using UnityEngine;
using System.Linq;

/// <summary>
/// Plays the game's sounds by name on its AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }
    public AudioClip[] Sounds;
    private AudioSource _audioSource;

    void Awake()
    {
        Instance = this;
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(string soundName)
    {
        _audioSource.PlayOneShot(Sounds.First(s => s.name == soundName));
    }
}
