/*
 * Static entry points for matchmaking. Each one gives the local player a random numbered nickname
 * and passes the request to the lobby manager. It then records the game type with GameManager:
 * online for a random search, friends for a create or join by code.
 */
using Photon.Pun;
using UnityEngine;

public static class GamesMatchmaking
{
    public static void SearchOnlineGame(int MaxPlayers)
    {
        // With int arguments Random.Range excludes the upper bound, so the nickname suffix runs
        // from 10000 to 99998.
        PhotonNetwork.NickName = "Wludo" + Random.Range(10000, 99999).ToString();
        PhotonLobbyManager.Instance.SearchGame(MaxPlayers, E_GameType.PlayOnline);
       
        GameManager.SetGameType(E_GameType.PlayOnline);
    }

    public static void SearchGameWithCode(int MaxPlayers, string LobbyCode)
    {
        PhotonNetwork.NickName = "Wludo" + Random.Range(10000, 99999).ToString();
        PhotonLobbyManager.Instance.SearchLobby(MaxPlayers, LobbyCode, E_GameType.PlayFriends);
        GameManager.SetGameType(E_GameType.PlayFriends);
    }

    public static void CreateNewLobby(int MaxPlayers, string LobbyCode)
    {
        PhotonNetwork.NickName = "Wludo" + Random.Range(10000, 99999).ToString();
        PhotonLobbyManager.Instance.CreateLobby(MaxPlayers, LobbyCode, E_GameType.PlayFriends);
        GameManager.SetGameType(E_GameType.PlayFriends);
    }
}
