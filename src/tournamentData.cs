using UnityEngine;

/// <summary>
/// The tournaments offered in tournament_select; their fees are the scene's data.
/// </summary>
public class tournamentData : MonoBehaviour
{
    public static tournamentData _instance;
    public tournamentEntry[] tournament;

    void Awake()
    {
        _instance = this;
    }
}

/// <summary>
/// Serializable so each tournament's fee can be set in the Inspector.
/// </summary>
[System.Serializable]
public class tournamentEntry
{
    public int entranceFee;
}
