using UnityEngine;

/// <summary>
/// Keeps whose emotes show at each seat of the board (0 is the local player's).
/// </summary>
public class EmoteHandler : MonoBehaviour
{
    public static EmoteHandler Instance;

    [SerializeField] private GameObject EmotesPanel;
    private readonly string[] PlayerIDs = new string[4];

    private void Awake()
    {
        Instance = this;
    }

    public void SetPlayerID(int Seat, string ID)
    {
        PlayerIDs[Seat] = ID;
    }

    public void DisableAll()
    {
        EmotesPanel.SetActive(false);
    }
}
