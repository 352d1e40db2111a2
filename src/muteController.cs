using UnityEngine;

/// <summary>
/// The sound settings; while sfxMuteActive the balls and throws play no effects.
/// </summary>
public class muteController : MonoBehaviour
{
    public static bool sfxMuteActive;
}
