/*
 * Sets up the room waiting panel: one visible player slot per seat and a label for the game mode.
 */
using TMPro;
using UnityEngine;

public class WaitingPanelManager : MonoBehaviour
{
    public static WaitingPanelManager Instance;

    [SerializeField] private GameObject[] PlayerSlots;
    [SerializeField] private TextMeshProUGUI GameModeText;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows one slot a seat of the room.
    /// </summary>
    public void SetupPanels(int MaxPlayers, E_GameType GameType)
    {
        for (int i = 0; i < PlayerSlots.Length; i++)
        {
            // Slots from index MaxPlayers on are hidden, e.g. MaxPlayers 2 with four slots shows
            // slots 0 and 1.
            PlayerSlots[i].SetActive(i < MaxPlayers);
        }
        GameModeText.text = GameType == E_GameType.PlayFriends ? "Private Lobby" : "Online";
    }
}
