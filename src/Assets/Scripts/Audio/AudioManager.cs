using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private AudioClip[] Sounds;

    /// <summary>
    /// Play the sound of that name
    /// </summary>
    /// <param name="_name">Name of the clip</param>
    /// <param name="_loop">If the sound loops</param>
    public void PlaySound(string _name, bool _loop)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = System.Array.Find(this.Sounds, sound => sound.name == _name);
        source.loop = _loop;
        source.Play();
    }
}
