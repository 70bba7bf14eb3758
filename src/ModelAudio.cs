using UnityEngine;
/// <summary>
/// Guarantees the AudioSource that Start fetches.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ModelAudio : MonoBehaviour
{
    [SerializeField] AudioClip roar;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Replaces whatever clip was set and restarts from the beginning.
    /// </summary>
    public void Roar()
    {
        audioSource.clip = roar;
        audioSource.Play();
    }
}
