using UnityEngine;

/// <summary>
/// The one T in the scene, found when asked
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// The T in the scene, or null when there is none
    /// </summary>
    public static T Instance
    {
        get { return FindObjectOfType<T>(); }
    }
}
