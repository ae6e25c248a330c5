/*
 * The first instance persists across scene loads as the singleton, and any later duplicate
 * destroys its own game object.
 */
using UnityEngine;

public class Particle_System : MonoBehaviour
{
    public static Particle_System singleton;

    

    void Awake()
    {
        if (singleton == null)
        { DontDestroyOnLoad(gameObject); singleton = this; }
        else if (singleton != this) { Destroy(gameObject); }
    }
}
