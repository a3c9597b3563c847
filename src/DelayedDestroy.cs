using UnityEngine;

/// <summary>
/// Removes its game object 2.3 seconds after it starts.
/// </summary>
public class DelayedDestroy : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 2.3f);
    }
}
