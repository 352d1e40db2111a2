using UnityEngine;

/// <summary>
/// The level's ball sound effects, filled in the scene.
/// </summary>
public class _soundFX : MonoBehaviour
{
    public static _soundFX _instance;
    public AudioClip ball_hit_floor;
    public AudioClip ball_rolling;
    public AudioClip ball_hardhit;
    public AudioClip ball_lowhit;
    public AudioClip ball_hit_wood;

    void Awake()
    {
        _instance = this;
    }
}
