using UnityEngine;

/// <summary>
/// Every character of the game; PlayerPrefs _playerCharacter and _CPUCharacter index it.
/// </summary>
public class characterData : MonoBehaviour
{
    public static characterData _instance;
    public CharacterArray[] characters;

    void Awake()
    {
        _instance = this;
    }
}
