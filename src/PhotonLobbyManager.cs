/*
 * Drives Photon matchmaking and the waiting screen. SearchGame joins a random room with matching
 * filters and falls back to creating a public room. CreateLobby creates a hidden room named by a
 * code, and SearchLobby joins a room by that code. Join, create and player enter/leave callbacks
 * all call GetPlayersInRoom, which schedules StartGameRoom four seconds after the room fills. The
 * master client then sends an RPC that makes every client load the game scene. Static fields keep
 * the last request's player count and game type for callbacks that arrive later.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;

public class PhotonLobbyManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Set by each search or create call and read by OnJoinRandomFailed to build the fallback room.
    /// It is -1 before the first request and 0 after leaving. It is cast to byte for RoomOptions,
    /// so values above 255 wrap around.
    /// </summary>
    private static int Global_MaxPlayers = -1;

    public static PhotonLobbyManager Instance;

    [SerializeField] private Button[] BTN_LeaveGameSearch;
    [SerializeField] private Image PrizePoolCoinsSprite;
    [SerializeField] [Header("Static Refrences")]
    private Sprite[] ProfileImages;

    [SerializeField] [Header("____Local Player____")]
    private Image LocalPlayerProfileImage;

    [SerializeField] private TextMeshProUGUI LocalPlayerUsername;

    [SerializeField] [Header("____Remote Player 1____")]
    private GameObject Remote1PlayerPanel;

    [SerializeField] private Image RemotePlayer1Image;
    [SerializeField] private TextMeshProUGUI RemotePlayer1Username;

    [Header("____Remote Player 2____")] [SerializeField]
    private GameObject Remote2PlayerPanel;

    [SerializeField] private Image RemotePlayer2Image;
    [SerializeField] private TextMeshProUGUI RemotePlayer2Username;

    [Header("____Remote Player 3____")] [SerializeField]
    private GameObject Remote3PlayerPanel;

    [SerializeField] private Image RemotePlayer3Image;
    [SerializeField] private TextMeshProUGUI RemotePlayer3Username;

    /// <summary>
    /// Last requested game type; the room callbacks branch on it.
    /// </summary>
    static E_GameType SelectedGameType;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Every leave button shares one handler.
        foreach (var LeaveButton in BTN_LeaveGameSearch)
        {
            LeaveButton.onClick.AddListener(LeaveClicked);
        }
    }

    /// <summary>
    /// Disabling or destroying this component disconnects the client from Photon.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        PhotonNetwork.Disconnect();
    }

    #region CLIENT_CHECKS

    public bool IsPhotonConnected()
    {
        return PhotonNetwork.IsConnected;
    }

    public bool IsPlayerInRoom()
    {
        return PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.Players !=
            null;
    }

    #endregion

    #region PHOTON_NETWORK_CALLBACKS

    /// <summary>
    /// Forwards the master-server connection to LoadingManager.
    /// </summary>
    public override void OnConnectedToMaster() => LoadingManager.Instance.OnPhotonConnected();
    public override void OnDisconnected(DisconnectCause cause)
    {
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        switch (SelectedGameType)
        {
            case E_GameType.PlayOnline:
                ToggleWaitingForPlayersPopup(false);
                break;
            case E_GameType.PlayFriends:
                ToggleWaitingForPlayersPopup(false);
                break;
        }
    }

    public override void OnCreatedRoom()
    {
        switch (SelectedGameType)
        {
            case E_GameType.PlayOnline:
                break;
            case E_GameType.PlayFriends:

                break;
        }
        GetPlayersInRoom();
    }

    /// <summary>
    /// In PUN, creating a room also joins it, so a creator gets OnCreatedRoom and then this
    /// callback. GetPlayersInRoom therefore runs twice, and its CancelInvoke keeps a single pending
    /// start.
    /// </summary>
    public override void OnJoinedRoom()
    {
        foreach (var LeaveButton in BTN_LeaveGameSearch)
        {
            LeaveButton.gameObject.SetActive(true);
        }
        switch (SelectedGameType)
        {
            case E_GameType.PlayOnline:
                break;
            case E_GameType.PlayFriends:

                break;
        }
        GetPlayersInRoom();
    }

    /// <summary>
    /// Every failure shows the generic popup. For friends games, which join by code, a second popup
    /// saying the room does not exist is also shown.
    /// </summary>
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        ToggleWaitingForPlayersPopup(false);
        PopupsHandler.Instance.ShowPopup("There was an error joining the game.\nPlease try again later.");
        
        switch (SelectedGameType)
        {
            case E_GameType.PlayOnline:
                break;
            case E_GameType.PlayFriends:
                ToggleWaitingForPlayersPopup(false);
                PopupsHandler.Instance.ShowPopup("Room does not exist.\nPlease try again later.");
                break;
        }
    }

    /// <summary>
    /// Only logs when Photon still reports a current room after leaving.
    /// </summary>
    public override void OnLeftRoom()
    {
        if (IsPlayerInRoom()) print("Failed to leave the room.");
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        if (!IsPlayerInRoom()) return;
        GetPlayersInRoom();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        if (!IsPlayerInRoom()) return;
        print(otherPlayer.NickName + " has left the room. Players in room: " +
              PhotonNetwork.CurrentRoom.PlayerCount);
        GetPlayersInRoom();
    }

    #endregion

    #region CHECKING_SCENES_AND_PLAYERS

    /// <summary>
    /// Re-evaluates the room after any membership change. When PlayerCount reaches MaxPlayers, it
    /// replaces any pending start with one in four seconds and hides the leave buttons for the
    /// countdown. Otherwise it cancels a pending start and shows the buttons. For example, with a
    /// limit of 4, a fourth player joins and a start is scheduled; if one leaves within four
    /// seconds, the count drops to 3 and the start is cancelled. CancelInvoke clears every Invoke
    /// pending on this behaviour.
    /// </summary>
    public void GetPlayersInRoom()
    {
        if (!IsPhotonConnected()) return;
        if (!IsPlayerInRoom()) return;
        // Once the game scene is loaded additively, membership changes no longer affect the lobby.
        if (IsGameSceneLoaded()) return;

        if (PhotonNetwork.CurrentRoom.PlayerCount == PhotonNetwork.CurrentRoom.MaxPlayers)
        {
            CancelInvoke();
            Invoke("StartGameRoom", 4);
            foreach (var LeaveButton in BTN_LeaveGameSearch)
            {
                LeaveButton.gameObject.SetActive(false);
            }
        }
        else if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            CancelInvoke();
            foreach (var LeaveButton in BTN_LeaveGameSearch)
            {
                LeaveButton.gameObject.SetActive(true);
            }
        }
        else
        {
            CancelInvoke();
            foreach (var LeaveButton in BTN_LeaveGameSearch)
            {
                LeaveButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// This name must match the scene passed to RPC_StartRoom.
    /// </summary>
    private bool IsGameSceneLoaded() => SceneManager.GetSceneByName("SCENE_LUDO_NONVIP").isLoaded;

    private bool CanStartGame() =>
        (PhotonNetwork.CurrentRoom.PlayerCount == PhotonNetwork.CurrentRoom.MaxPlayers);

    /// <summary>
    /// Called by string through Invoke, so renaming it breaks the scheduled start. Only the master
    /// client sends the RPC, and only while a single scene is loaded, which keeps it from loading
    /// the game scene twice. RpcTarget.All includes the sender.
    /// </summary>
    public virtual void StartGameRoom()
    {
        if (PhotonNetwork.IsMasterClient && SceneManager.sceneCount == 1)
        {
            photonView.RPC("RPC_StartRoom", RpcTarget.All, "SCENE_LUDO_NONVIP");
        }
    }
    /// <summary>
    /// Runs on every client. The master closes and hides the room so no one else can join a started
    /// game. Additive loading keeps the current scene and this manager alive alongside the game.
    /// </summary>
    [PunRPC]
    void RPC_StartRoom(string SceneName)
    {
        SoundsManager.Instance.StopBackgroundSound();
        foreach (var LeaveButton in BTN_LeaveGameSearch)
        {
            LeaveButton.gameObject.SetActive(false);
        }
        if (PhotonNetwork.IsMasterClient)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;
        }
        SceneManager.LoadScene(SceneName, LoadSceneMode.Additive);
        UIManager.Instance.OpenMainMenu();
    }
    #endregion

    #region Join_Create_ROOM

    /// <summary>
    /// Replaces the local player's custom properties, then asks Photon for any room whose
    /// properties match the filters. An expectedMaxPlayers of 0 adds no extra limit, because the
    /// player count is already one of the filters. If no room is found, OnJoinRandomFailed runs.
    /// </summary>
    public void SearchGame(int MaxPlayers, E_GameType gameType)
    {
        Global_MaxPlayers = MaxPlayers;
        SelectedGameType = gameType;
        SetPlayerCustomProperties();
        PhotonNetwork.JoinRandomRoom(GetRoomFilters(MaxPlayers), 0);
        LocalPlayerUsername.text = "User";
        WaitingPanelManager.Instance.SetupPanels(MaxPlayers, gameType);
        ToggleWaitingForPlayersPopup(true);
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        // Creates the room that later searchers will find. The same filters are stored as custom
        // properties and listed as lobby-visible, which JoinRandomRoom needs in order to match on
        // them. A null name lets the server assign one. PlayerTtl keeps a dropped player's slot
        // for 5000 ms.
        ExitGames.Client.Photon.Hashtable roomFilters = GetRoomFilters(Global_MaxPlayers);
        string[] roomPropsInLobby = {"appVersion", "maxPlayers", "appname"};
        RoomOptions roomOps = new RoomOptions()
        {
            MaxPlayers = (byte) Global_MaxPlayers,
            IsOpen = true,
            IsVisible = true,
            CustomRoomPropertiesForLobby = roomPropsInLobby,
            CustomRoomProperties = roomFilters,
            PublishUserId = true,
            PlayerTtl = 5000
        };
        // CreateRoom returning true only means the request was sent. The result arrives in
        // OnCreatedRoom or OnCreateRoomFailed.
        if (PhotonNetwork.CreateRoom(null, roomOps))
        {
            ToggleWaitingForPlayersPopup(true);
            WaitingPanelManager.Instance.SetupPanels(Global_MaxPlayers, SelectedGameType);
        }
    }

    /// <summary>
    /// The room is invisible, so random searches never find it; it can only be joined with the
    /// exact LobbyCode through SearchLobby. A code that is already taken ends in
    /// OnCreateRoomFailed, which closes the waiting popup.
    /// </summary>
    public void CreateLobby(int MaxPlayers, string LobbyCode, E_GameType gameType)
    {
        Global_MaxPlayers = MaxPlayers;
        SelectedGameType = gameType;
        ExitGames.Client.Photon.Hashtable roomFilters = GetRoomFilters(Global_MaxPlayers);
        string[] roomPropsInLobby = {"appVersion", "maxPlayers", "appname"};
        RoomOptions roomOps = new RoomOptions()
        {
            MaxPlayers = (byte) Global_MaxPlayers,
            IsOpen = true,
            IsVisible = false,
            CustomRoomPropertiesForLobby = roomPropsInLobby,
            CustomRoomProperties = roomFilters,
            PublishUserId = true,
            PlayerTtl = 5000
        };
        if (PhotonNetwork.CreateRoom(LobbyCode, roomOps))
        {
            ToggleWaitingForPlayersPopup(true);
            WaitingPanelManager.Instance.SetupPanels(Global_MaxPlayers, SelectedGameType);
        }
    }

    /// <summary>
    /// Joins by exact room name. MaxPlayers here only sets up the waiting panels; the room's real
    /// limit comes from whoever created it.
    /// </summary>
    public void SearchLobby(int MaxPlayers, string LobbyCode, E_GameType gameType)
    {
        Global_MaxPlayers = MaxPlayers;
        SelectedGameType = gameType;
        if (PhotonNetwork.JoinRoom(LobbyCode))
        {
            ToggleWaitingForPlayersPopup(true);
            WaitingPanelManager.Instance.SetupPanels(Global_MaxPlayers, SelectedGameType);
        }
    }

    /// <summary>
    /// A search matches only rooms with equal values for all three keys. The app version means
    /// different builds never meet. For example, a 2-player search finds only rooms created by the
    /// same build with maxPlayers 2.
    /// </summary>
    ExitGames.Client.Photon.Hashtable GetRoomFilters(int MaxPlayers)
    {
        ExitGames.Client.Photon.Hashtable roomProps = new ExitGames.Client.Photon.Hashtable();
        roomProps.Add("appVersion", Application.version);
        roomProps.Add("maxPlayers", MaxPlayers);
        roomProps.Add("appname", "CYLEVEX_CARROM");
        return roomProps;
    }

    #endregion

    #region BUTTONS_LISTNER

    private void LeaveClicked()
    {
        SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
        IsPhotonConnected();
        // Leaves the room only if the client is in one; either way the stored player count is
        // reset and the main menu opens.
        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        ResetLobbyData();
        UIManager.Instance.OpenMainMenu();
    }

    #endregion

    #region PopUps

    /// <summary>
    /// Hides the leave buttons whether the canvas opens or closes. OnJoinedRoom and
    /// GetPlayersInRoom show them again later.
    /// </summary>
    public void ToggleWaitingForPlayersPopup(bool Active)
    {
        UIManager.Instance.ToggleGameSearchCanvas(Active);
        foreach (var LeaveButton in BTN_LeaveGameSearch)
        {
            LeaveButton.gameObject.SetActive(false);
        }
    }

    
    private void SetPlayerCustomProperties()
    {
        // Overwrites the local player's custom properties with an empty table before each random
        // search.
        Hashtable newProp = new Hashtable();
        PhotonNetwork.LocalPlayer.CustomProperties = newProp;
    }

    void ResetLobbyData()
    {
        Global_MaxPlayers = 0;
    }
    #endregion
}
