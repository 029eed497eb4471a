using UnityEngine;

/// <summary>
/// Depends on AudioManager.Instance already existing when this Start runs.
/// </summary>
public class PlayerAudio : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlaySound("AmbientNature", true);
    }
}
