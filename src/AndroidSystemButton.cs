using UnityEngine;


/// <summary>
/// Keeps this object alive across scene loads; a second copy appears if a scene containing it is
/// loaded again.
/// </summary>
public class AndroidSystemButton : MonoBehaviour 
{
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
