using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum SoundName
    {
        EnemyDamaged1,
        EnemyDamaged2,
        EnemyDamaged3,
        EntityDie
    }

    public static SoundManager Instance;

    /// <summary>
    /// One clip per sound, in the order of the names.
    /// </summary>
    public AudioClip[] Clips;

    private AudioSource _source;

    private void Awake()
    {
        Instance = this;
        _source = GetComponent<AudioSource>();
    }

    public void PlaySound(SoundName soundName)
    {
        _source.PlayOneShot(Clips[(int)soundName]);
    }
}
