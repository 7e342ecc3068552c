/*
 * Sets up and runs a Ludo match on one device in four modes: Photon rooms (PlayOnline and
 * PlayFriends), bots and pass-and-play (PlayLocal). Start picks the path. Online,
 * InitializePlayers seats room players by actor number, stores the local seat in MyIndex and calls
 * the spawn method for the player count. That method fills LudoGameManager.Instance.Players in
 * seat order but always draws the local player at the red corner. Offline, SpawnLocalPlayers
 * builds "Player 1" to "Player 4" directly. Shared state lives on the LudoGameManager singleton
 * (Players, LocalPlayer, ActivePlayers, current turn, game state), which CheckGameFlow and
 * OnTurnCompleted read and advance, while the public handlers turn dice rolls, pawn moves, lost
 * lives, leaving players and game completion into state, UI and turn changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// Derives from MonoBehaviourPunCallbacks so Photon can call OnPlayerLeftRoom and
    /// OnRoomPropertiesUpdate on it; the game's own turn, dice and move events reach it through the
    /// public methods further down.
    /// </summary>
    public class LudoMultiplayer : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// Static handle assigned in Awake; if more than one of these components wakes in a scene,
        /// the last one to wake replaces the earlier value.
        /// </summary>
        public static LudoMultiplayer Instance;

        /// <summary>
        /// A private constructor stops other code from creating the component with new; Unity still
        /// creates it when the component is added to a GameObject.
        /// </summary>
        private LudoMultiplayer() { }

        /// <summary>
        /// Zero-based seat of the local user among the room players sorted by actor number.
        /// InitializePlayers writes it, and Spawn2Players, Spawn3Players and Spawn4Players read it
        /// to decide which Players slot is local. It stays 0 in offline modes and when the local
        /// user is not found in the room.
        /// </summary>
        private int MyIndex;

        /// <summary>
        /// Reads the index from the game manager instead of keeping a copy, so it always matches
        /// what OnTurnCompleted last stored there.
        /// </summary>
        public int GetCurrentTurnPlayerIndex()
        {
            return LudoGameManager.Instance.CurrentPlayerTurnIndex;
        }

        protected void Awake()
        {
            // Assigned in Awake rather than Start so that other components' Start methods can
            // already reach Instance.
            Instance = this;
        }

        protected void Start()
        {
            // The mode is copied onto LudoGameManager.SelectedGameMode before any setup, because
            // SetLudoBoardImage, OnTurnCompleted, the dice handler and the leave and life-loss
            // handlers all branch on it. Start can also be entered again from CheckGameFlow while
            // Players has no entries.
            switch (GameManager.GameType)
            {
                //ONLINE
                case E_GameType.PlayOnline:
                    LudoGameManager.SelectedGameMode = E_GameType.PlayOnline;
                    // With no joined room, or a room reporting no players, setup stops here: the
                    // mode is recorded but Players, LocalPlayer and the data manager stay unset.
                    if (PhotonNetwork.CurrentRoom == null) return;
                    if (PhotonNetwork.CurrentRoom.PlayerCount == 0) return;
                    InitializePlayers();
                    break;

                //PRIVATE FRIENDS
                case E_GameType.PlayFriends:
                    LudoGameManager.SelectedGameMode = E_GameType.PlayFriends;
                    // Same steps as the public online case; both room modes seat players
                    // identically through InitializePlayers.
                    if (PhotonNetwork.CurrentRoom == null) return;
                    if (PhotonNetwork.CurrentRoom.PlayerCount == 0) return;
                    InitializePlayers();
                    break;

                //PLAY WITH BOTS
                case E_GameType.PlayBots:
                    LudoGameManager.SelectedGameMode = E_GameType.PlayBots;
                    // Bots and pass-and-play both read the saved colour (falling back to red) and
                    // share SpawnLocalPlayers. Only bot mode later disables raycasts on the
                    // non-local players.
                    var ColorAI = GetLocalPlayerColor();
                    SpawnLocalPlayers(ColorAI);
                    break;

                //PLAY LOCALLY
                case E_GameType.PlayLocal:
                    LudoGameManager.SelectedGameMode = E_GameType.PlayLocal;
                    var ColorLocal = GetLocalPlayerColor();
                    SpawnLocalPlayers(ColorLocal);
                    break;
            }
        }

        /// <summary>
        /// Builds the online match from the current Photon room. It sizes Players to the room's
        /// player count, seeds room properties, computes MyIndex and calls the spawn method for
        /// that count. Counts 1 to 4 are handled; a larger count creates the array but spawns
        /// nobody. It always ends in WaitingForGameToStart, followed by one CheckGameFlow pass.
        /// </summary>
        private void InitializePlayers()
        {
            // The player count is read once here; players joining or leaving later do not resize
            // Players.
            LudoGameManager.Instance.PlayersToSpawn = PhotonNetwork.CurrentRoom.PlayerCount;
            LudoGameManager.Instance.Players = new Player[LudoGameManager.Instance.PlayersToSpawn];
            // ActivePlayers starts empty and is filled after spawning;
            // RemovePlayerFromActivePlayers later shrinks it as players leave or run out of lives.
            LudoGameManager.Instance.ActivePlayers = new List<Player>();

            // Keys are only added when absent, so values already in the room's table, such as a
            // completed flag or a per-user entry, are kept when this client sends the table back.
            var hash = PhotonNetwork.CurrentRoom.CustomProperties;
            if (!hash.ContainsKey(LudoUtility.GAME_COMPLETED))
                hash.Add(LudoUtility.GAME_COMPLETED, false);

            foreach (var p in PhotonNetwork.CurrentRoom.Players)
            {
                // One entry per room member, keyed by UserId and starting at 0.
                if (!hash.ContainsKey(p.Value.UserId))
                    hash.Add(p.Value.UserId, 0);
            }


            // Sent as a whole table; Photon merges the keys into the room properties seen by every
            // client.
            PhotonNetwork.CurrentRoom.SetCustomProperties(hash);
            // seats 1 to N in the order of the actor numbers, so every client seats everyone alike
            var RoomPlayers = new Dictionary<int, Photon.Realtime.Player>();
            // Sorting by actor number gives every client the same list. Example: actors 3, 7 and 9
            // become seats 1, 2 and 3.
            foreach (var p in PhotonNetwork.CurrentRoom.Players.OrderBy(p => p.Key))
                RoomPlayers.Add(RoomPlayers.Count + 1, p.Value);
            foreach (var p in RoomPlayers)
            {
                // Matched by UserId, the same id the spawn methods later store as PlayerId.
                // Example: with actors 3, 7, 9 and the local user as actor 7, the key is 2 and
                // MyIndex becomes 1.
                if (p.Value.UserId == PhotonNetwork.LocalPlayer.UserId)
                {
                    MyIndex = p.Key - 1; // indexing starts from 1
                    break;
                }
            }
            // A room with one player gets a solo board: only the local player is spawned, and
            // ActivePlayers, the data manager and the UI are set up here rather than in a spawn
            // method.
            if (LudoGameManager.Instance.PlayersToSpawn == 1)
            {
                // The saved colour only chooses the pawn sprite; Spawn1Player always places the
                // player at the red corner. An unrecognised or empty value falls to blue here,
                // whereas GetLocalPlayerColor falls back to red.
                var colorStr = PlayerPrefs.GetString("ludoteamcolor");
                switch (colorStr)
                {
                    case "red":
                        Spawn1Player(PhotonNetwork.LocalPlayer, Player.TeamColor.Red);
                        break;
                    case "green":
                        Spawn1Player(PhotonNetwork.LocalPlayer, Player.TeamColor.Green);
                        break;
                    case "yellow":
                        Spawn1Player(PhotonNetwork.LocalPlayer, Player.TeamColor.Yellow);
                        break;
                    default:
                        Spawn1Player(PhotonNetwork.LocalPlayer, Player.TeamColor.Blue);
                        break;
                }

                // Added by hand because Spawn1Player fills Players[0] but nothing in this branch
                // copies Players into ActivePlayers.
                LudoGameManager.Instance.ActivePlayers.Add(LudoGameManager.Instance.LocalPlayer);
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer);
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.LocalPlayer);
            }
            if (LudoGameManager.Instance.PlayersToSpawn == 2)
            {
                // Each pair is the saved colour and the colour two steps on in the cycle red,
                // green, yellow, blue: red with yellow, green with blue, yellow with red, and blue
                // with green for any other value. The first becomes the local sprite and the
                // second the opponent's.
                if (PlayerPrefs.GetString("ludoteamcolor").Equals("red"))
                {
                    Spawn2Players(RoomPlayers, Player.TeamColor.Red,
                        Player.TeamColor.Yellow); //red and yellow
                }
                else if (PlayerPrefs.GetString("ludoteamcolor").Equals("green"))
                {
                    Spawn2Players(RoomPlayers, Player.TeamColor.Green,
                        Player.TeamColor.Blue); //green and blue
                }
                else if (PlayerPrefs.GetString("ludoteamcolor").Equals("yellow"))
                {
                    Spawn2Players(RoomPlayers, Player.TeamColor.Yellow,
                        Player.TeamColor.Red); //yellow and red
                }
                else
                {
                    Spawn2Players(RoomPlayers, Player.TeamColor.Blue,
                        Player.TeamColor.Green); //blue and green
                }

                // Players is already in seat order, so ActivePlayers inherits that order.
                LudoGameManager.Instance.ActivePlayers.AddRange(LudoGameManager.Instance.Players);
            }

            if (LudoGameManager.Instance.PlayersToSpawn == 3)
            {
                // The saved colour comes first, then two more. Spawn3Players uses them as the
                // local sprite, Remote1Color and Remote2Color, handing the remote ones out by
                // seat.
                if (PlayerPrefs.GetString("ludoteamcolor").Equals("red"))
                {
                    Spawn3Players(RoomPlayers, Player.TeamColor.Red, Player.TeamColor.Green,
                        Player.TeamColor.Yellow); //red and green and yellow
                }
                else if (PlayerPrefs.GetString("ludoteamcolor").Equals("green"))
                {
                    Spawn3Players(RoomPlayers, Player.TeamColor.Green, Player.TeamColor.Yellow,
                        Player.TeamColor.Red); //green and yellow and red
                }
                else if (PlayerPrefs.GetString("ludoteamcolor").Equals("yellow"))
                {
                    Spawn3Players(RoomPlayers, Player.TeamColor.Yellow, Player.TeamColor.Red,
                        Player.TeamColor.Green); //yellow and red and green
                }
                else
                {
                    Spawn3Players(RoomPlayers, Player.TeamColor.Blue, Player.TeamColor.Green,
                        Player.TeamColor.Red); //blue and green and red
                }

                LudoGameManager.Instance.ActivePlayers.AddRange(LudoGameManager.Instance.Players);
            }

            if (LudoGameManager.Instance.PlayersToSpawn == 4)
            {
                // Each list is the saved colour followed by the next three in the cycle red,
                // green, yellow, blue; for example yellow gives yellow, blue, red, green.
                // Spawn4Players gives them to the red, green, yellow and blue corners in that
                // order.
                if (PlayerPrefs.GetString("ludoteamcolor").Equals("red"))
                {
                    Spawn4Players(RoomPlayers, Player.TeamColor.Red, Player.TeamColor.Green,
                        Player.TeamColor.Yellow,
                        Player.TeamColor.Blue); //red and green and yellow and blue
                }
                else if (PlayerPrefs.GetString("ludoteamcolor").Equals("green"))
                {
                    Spawn4Players(RoomPlayers, Player.TeamColor.Green, Player.TeamColor.Yellow,
                        Player.TeamColor.Blue,
                        Player.TeamColor.Red); //green and yellow and blue and red
                }
                else if (PlayerPrefs.GetString("ludoteamcolor").Equals("yellow"))
                {
                    Spawn4Players(RoomPlayers, Player.TeamColor.Yellow, Player.TeamColor.Blue,
                        Player.TeamColor.Red,
                        Player.TeamColor.Green); //yellow and blue and red and green
                }
                else
                {
                    Spawn4Players(RoomPlayers, Player.TeamColor.Blue, Player.TeamColor.Red,
                        Player.TeamColor.Green, Player.TeamColor.Yellow); //blue and red and green and yellow
                }

                LudoGameManager.Instance.ActivePlayers.AddRange(LudoGameManager.Instance.Players);
            }

            // Raycasts are left enabled only on LocalPlayer; every other player object has them
            // disabled. The print is only a log line.
            foreach (var player in LudoGameManager.Instance.ActivePlayers)
            {
                if (player != LudoGameManager.Instance.LocalPlayer)
                {
                    print("Disabled raycast for player " + player.PlayerName);
                    player.DisableRaycast();
                }
            }

            // The match now waits until StartGame moves it to GameStarted. In this state
            // CheckGameFlow only re-runs Start if no players were set up.
            LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.WaitingForGameToStart);
            CheckGameFlow();
        }


        /// <summary>
        /// Builds an offline match for GameManager.LocalMaxPlayers seats (2, 3 or 4). Seats take
        /// fixed corners: red and yellow for two; red, green and yellow for three; all four for
        /// four. They are named and identified "Player 1" onward, with Player 1 as LocalPlayer. The
        /// chosen colour only changes sprites. Any other seat count spawns nobody but still runs
        /// the raycast and board-image steps after the switch.
        /// </summary>
        private void SpawnLocalPlayers(Player.TeamColor LocalPlayerColor)
        {
            var max = GameManager.LocalMaxPlayers;
            // Defaults for the opponent sprites; each case below overwrites the ones it uses based
            // on the local colour.
            var RemotePlayerColor1 = Player.TeamColor.Yellow;
            var RemotePlayerColor2 = Player.TeamColor.Green;
            var RemotePlayerColor3 = Player.TeamColor.Blue;
            switch (max)
            {
                case 2:
                    // The single opponent sprite is the colour two steps on in the cycle red,
                    // green, yellow, blue; for example green gives blue.
                    switch (LocalPlayerColor)
                    {
                        case Player.TeamColor.Red:
                            RemotePlayerColor1 = Player.TeamColor.Yellow;
                            break;

                        case Player.TeamColor.Green:
                            RemotePlayerColor1 = Player.TeamColor.Blue;
                            break;

                        case Player.TeamColor.Yellow:
                            RemotePlayerColor1 = Player.TeamColor.Red;
                            break;

                        case Player.TeamColor.Blue:
                            RemotePlayerColor1 = Player.TeamColor.Green;
                            break;
                    }

                    //default player colors
                    Player.TeamColor PlayerColor1 = Player.TeamColor.Red;
                    // Team colours fix the corner regardless of sprite: Player 1 is always the red
                    // team at the red spawn points and Player 2 the yellow team.
                    Player.TeamColor PlayerColor2 = Player.TeamColor.Yellow;
                    //Initializing Ludo Manager Data
                    LudoGameManager.Instance.PlayersToSpawn = 2;
                    // Replaces any earlier array; slots are filled in seat order, so turn index 0
                    // is Player 1.
                    LudoGameManager.Instance.Players = new Player[2];
                    //Initializing Local Player
                    LudoGameManager.Instance.LocalPlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerColor1,
                            LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                            LudoBoard.Instance.GetRedSpawnPoints());
                    // PlayerId is the key that MoveOpponentPawn and the other id-based handlers
                    // search for, so each seat needs a distinct value; here the display name is
                    // reused for it.
                    LudoGameManager.Instance.LocalPlayer.PlayerName = "Player 1";
                    LudoGameManager.Instance.LocalPlayer.PlayerId = "Player 1";
                    LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
                    //Initializing Remote Player
                    LudoGameManager.Instance.RemotePlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerColor2,
                            LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor1),
                            LudoBoard.Instance.GetYellowSpawnPoints());
                    LudoGameManager.Instance.RemotePlayer.PlayerName = "Player 2";
                    LudoGameManager.Instance.RemotePlayer.PlayerId = "Player 2";
                    // Both slots are filled before the UI and data manager read them below.
                    LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                    //Setup Local UI
                    LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.LocalPlayer,
                        LudoGameManager.Instance.RemotePlayer);
                    //Initialize Game Data Manager
                    LudoGameManager.Instance.GameDataManager =
                        new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                            LudoGameManager.Instance.RemotePlayer);
                    //Continue Local Game
                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState
                        .WaitingForGameToStart);
                    // A fresh list built from Players, so ActivePlayers follows seat order and is
                    // not the same object as the array.
                    LudoGameManager.Instance.ActivePlayers = LudoGameManager.Instance.Players.ToList();
                    // Runs the WaitingForGameToStart branch, which finds a data manager and simply
                    // waits for StartGame.
                    CheckGameFlow();
                    break;

                case 3:
                    // Opponent sprites are the next two colours after the local one in the cycle
                    // red, green, yellow, blue: red gives green and yellow, green gives yellow and
                    // blue, yellow gives blue and red, blue gives red and green.
                    switch (LocalPlayerColor)
                    {
                        case Player.TeamColor.Red:
                            RemotePlayerColor1 = Player.TeamColor.Green;
                            RemotePlayerColor2 = Player.TeamColor.Yellow;
                            break;

                        case Player.TeamColor.Green:
                            RemotePlayerColor1 = Player.TeamColor.Yellow;
                            RemotePlayerColor2 = Player.TeamColor.Blue;
                            break;

                        case Player.TeamColor.Yellow:
                            RemotePlayerColor1 = Player.TeamColor.Blue;
                            RemotePlayerColor2 = Player.TeamColor.Red;
                            break;

                        case Player.TeamColor.Blue:
                            RemotePlayerColor1 = Player.TeamColor.Red;
                            RemotePlayerColor2 = Player.TeamColor.Green;
                            break;
                    }

                    //default player colors
                    Player.TeamColor PlayerColorT1 = Player.TeamColor.Red;
                    Player.TeamColor PlayerColorT2 = Player.TeamColor.Green;
                    Player.TeamColor PlayerColorT3 = Player.TeamColor.Yellow;

                    LudoGameManager.Instance.PlayersToSpawn = 3;
                    // Three slots in seat order: red corner, green corner, yellow corner.
                    LudoGameManager.Instance.Players = new Player[3];

                    //Setting LocalPlayer

                    LudoGameManager.Instance.LocalPlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerColorT1,
                            LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                            LudoBoard.Instance.GetRedSpawnPoints());
                    LudoGameManager.Instance.LocalPlayer.PlayerName = "Player 1";
                    LudoGameManager.Instance.LocalPlayer.PlayerId = "Player 1";
                    LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
                    //Setting RemotePlayer1

                    LudoGameManager.Instance.RemotePlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerColorT2,
                            LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor1),
                            LudoBoard.Instance.GetGreenSpawnPoints());
                    LudoGameManager.Instance.RemotePlayer.PlayerName = "Player 2";
                    LudoGameManager.Instance.RemotePlayer.PlayerId = "Player 2";
                    LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;

                    //Setting RemotePlayer2

                    LudoGameManager.Instance.RemotePlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerColorT3, //System Default Color is YELLOW
                            LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor2),
                            LudoBoard.Instance.GetYellowSpawnPoints());
                    // RemotePlayer was reassigned just above, so from here on it refers to Player
                    // 3, and Player 2 is reached only through Players[1].
                    LudoGameManager.Instance.RemotePlayer.PlayerName = "Player 3";
                    LudoGameManager.Instance.RemotePlayer.PlayerId = "Player 3";
                    // With all three slots filled, the UI call that follows gets 1 as the local
                    // seat number, the same value Spawn3Players passes online as MyIndex + 1 when
                    // the local user is seat 1.
                    LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;

                    //Setup Local UI

                    LudoUIManager.Instance.InitializeUI(1, LudoGameManager.Instance.LocalPlayer,
                        LudoGameManager.Instance.Players[1],
                        LudoGameManager.Instance.Players[2]);

                    //Initialize Game Data Manager

                    LudoGameManager.Instance.GameDataManager =
                        new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                            LudoGameManager.Instance.Players[1],
                            LudoGameManager.Instance.Players[2]);

                    //Continue Local Game

                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState
                        .WaitingForGameToStart);
                    // ActivePlayers gets all three seats in order before the first CheckGameFlow
                    // pass.
                    LudoGameManager.Instance.ActivePlayers = LudoGameManager.Instance.Players.ToList();
                    CheckGameFlow();
                    break;

                case 4:
                    // The three opponent sprites are the next three colours after the local one in
                    // the cycle red, green, yellow, blue; for example yellow gives blue, red,
                    // green.
                    switch (LocalPlayerColor)
                    {
                        case Player.TeamColor.Red:
                            RemotePlayerColor1 = Player.TeamColor.Green;
                            RemotePlayerColor2 = Player.TeamColor.Yellow;
                            RemotePlayerColor3 = Player.TeamColor.Blue;
                            break;

                        case Player.TeamColor.Green:
                            RemotePlayerColor1 = Player.TeamColor.Yellow;
                            RemotePlayerColor2 = Player.TeamColor.Blue;
                            RemotePlayerColor3 = Player.TeamColor.Red;

                            break;

                        case Player.TeamColor.Yellow:
                            RemotePlayerColor1 = Player.TeamColor.Blue;
                            RemotePlayerColor2 = Player.TeamColor.Red;
                            RemotePlayerColor3 = Player.TeamColor.Green;

                            break;

                        case Player.TeamColor.Blue:
                            RemotePlayerColor1 = Player.TeamColor.Red;
                            RemotePlayerColor2 = Player.TeamColor.Green;
                            RemotePlayerColor3 = Player.TeamColor.Yellow;

                            break;
                    }

                    //default player colors
                    Player.TeamColor PlayerFourColor1 = Player.TeamColor.Red;
                    Player.TeamColor PlayerFourColor2 = Player.TeamColor.Green;
                    Player.TeamColor PlayerFourColor3 = Player.TeamColor.Yellow;
                    Player.TeamColor PlayerFourColor4 = Player.TeamColor.Blue;
                    LudoGameManager.Instance.PlayersToSpawn = 4;
                    // Four slots in seat order, matching the corners red, green, yellow and blue.
                    LudoGameManager.Instance.Players = new Player[4];
                    //Setting localPlayer
                    LudoGameManager.Instance.LocalPlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerFourColor1,
                            LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                            LudoBoard.Instance.GetRedSpawnPoints());
                    LudoGameManager.Instance.LocalPlayer.PlayerName = "Player 1";
                    LudoGameManager.Instance.LocalPlayer.PlayerId = "Player 1";
                    LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
                    //Setting Remote Player 1 

                    LudoGameManager.Instance.RemotePlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerFourColor2,
                            LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor1),
                            LudoBoard.Instance.GetGreenSpawnPoints());
                    LudoGameManager.Instance.RemotePlayer.PlayerName = "Player 2";
                    LudoGameManager.Instance.RemotePlayer.PlayerId = "Player 2";
                    LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                    //Setting Remote Player 2 
                    LudoGameManager.Instance.RemotePlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerFourColor3, //System Default Color is YELLOW
                            LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor2),
                            LudoBoard.Instance.GetYellowSpawnPoints());
                    LudoGameManager.Instance.RemotePlayer.PlayerName = "Player 3";
                    LudoGameManager.Instance.RemotePlayer.PlayerId = "Player 3";
                    LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;
                    //Setting Remote Player 3
                    LudoGameManager.Instance.RemotePlayer =
                        LudoGameManager.Instance.SpawnPlayer(LudoGameManager.Instance.PlayerPrefab,
                            PlayerFourColor4, //System Default Color is BLUE
                            LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor3),
                            LudoBoard.Instance.GetBlueSpawnPoints());
                    LudoGameManager.Instance.RemotePlayer.PlayerName = "Player 4";
                    LudoGameManager.Instance.RemotePlayer.PlayerId = "Player 4";
                    // After this slot RemotePlayer refers to Player 4; the UI and data manager
                    // below index Players instead.
                    LudoGameManager.Instance.Players[3] = LudoGameManager.Instance.RemotePlayer;
                    //Setup Local UI
                    LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.Players[0],
                        LudoGameManager.Instance.Players[1],
                        LudoGameManager.Instance.Players[2], LudoGameManager.Instance.Players[3]);
                    //Initialize Game Data Manager
                    LudoGameManager.Instance.GameDataManager =
                        new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                            LudoGameManager.Instance.Players[1],
                            LudoGameManager.Instance.Players[2],
                            LudoGameManager.Instance.Players[3]);
                    //Continue Local Game
                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState
                        .WaitingForGameToStart);
                    // This case sets the state and ActivePlayers but, unlike the two- and
                    // three-seat cases, does not call CheckGameFlow here.
                    LudoGameManager.Instance.ActivePlayers = LudoGameManager.Instance.Players.ToList();
                    break;
            }

            // Reached after every seat-count case, including the ones that spawn nobody.
            if (LudoGameManager.SelectedGameMode == E_GameType.PlayBots)
            {
                //disable other players raycast for the utility pawn
                foreach (var player in LudoGameManager.Instance.ActivePlayers)
                {
                    if (player != LudoGameManager.Instance.LocalPlayer)
                    {
                        player.DisableRaycast();
                    }
                }
            }

            // Start only calls this method from the bot and pass-and-play paths. SetLudoBoardImage
            // also does nothing for the online modes.
            SetLudoBoardImage();
        }

        /// <summary>
        /// PlayerPrefs.GetString returns an empty string when the "ludoteamcolor" key was never
        /// saved, so a first run and any unrecognised value both give red.
        /// </summary>
        private Player.TeamColor GetLocalPlayerColor()
        {
            var colorStr = PlayerPrefs.GetString("ludoteamcolor");
            switch (colorStr)
            {
                case "red":
                    return Player.TeamColor.Red;
                case "green":
                    return Player.TeamColor.Green;
                case "yellow":
                    return Player.TeamColor.Yellow;
                case "blue":
                    return Player.TeamColor.Blue;
                default:
                    return Player.TeamColor.Red;
            }
        }

        /// <summary>
        /// Online board images are set inside Spawn2Players, Spawn3Players and Spawn4Players, so
        /// PlayOnline is a no-op here. PlayFriends has no case at all. In bot and pass-and-play
        /// modes an unrecognised saved string leaves the board image unchanged, even though
        /// GetLocalPlayerColor treats it as red.
        /// </summary>
        private void SetLudoBoardImage()
        {
            switch (LudoGameManager.SelectedGameMode)
            {
                case E_GameType.PlayOnline:
                    break;
                case E_GameType.PlayBots:
                    var colorStr = PlayerPrefs.GetString("ludoteamcolor");
                    switch (colorStr)
                    {
                        case "red":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Red);
                            break;
                        case "green":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Green);
                            break;
                        case "yellow":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Yellow);
                            break;
                        case "blue":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Blue);
                            break;
                    }

                    break;
                case E_GameType.PlayLocal:
                    var colourStr = PlayerPrefs.GetString("ludoteamcolor");
                    switch (colourStr)
                    {
                        case "red":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Red);
                            break;
                        case "green":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Green);
                            break;
                        case "yellow":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Yellow);
                            break;
                        case "blue":
                            LudoBoard.Instance.SetBoardImage(Player.TeamColor.Blue);
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Solo online seat: the local user goes into Players[0] at the red corner with the sprite
        /// of the chosen colour. The display name is "You" and PlayerId is the Photon UserId, so
        /// id-based handlers can find this player.
        /// </summary>
        private void Spawn1Player(Photon.Realtime.Player PlayerToSpawn, Player.TeamColor LocalPlayerColor)
        {
            LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                LudoBoard.Instance.GetRedSpawnPoints());
            LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
            LudoGameManager.Instance.LocalPlayer.PlayerId = PlayerToSpawn.UserId;
            LudoGameManager.Instance.LocalPlayer.gameObject.name = "Player ";
            LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
            if (EmoteHandler.Instance)
            {
                // Emote slot 0 is the red corner, where the local player is always drawn. The
                // other spawn methods use the same numbering: 0 red, 1 green, 2 yellow, 3 blue.
                EmoteHandler.Instance.SetPlayerID(0, PlayerToSpawn.UserId); //user id is the avatar id as well
            }
        }

        /// <summary>
        /// Seats two room players. Players keeps seat order on every client (index 0 is seat 1), so
        /// turn indices mean the same user everywhere, while each client draws itself at red and
        /// the opponent at yellow. PlayersToSpawn is keyed 1 and 2 as built in InitializePlayers. A
        /// MyIndex other than 0 or 1 spawns nobody.
        /// </summary>
        private void Spawn2Players(Dictionary<int, Photon.Realtime.Player> PlayersToSpawn,
            Player.TeamColor LocalPlayerColor, Player.TeamColor RemotePlayerColor)
        {
            if (!LudoBoard.Instance)
            {
                Debug.LogError("NULLLLLLL");
            }
            else
            {
                // The board image follows the local player's chosen colour and is set before any
                // pawns are placed.
                LudoBoard.Instance.SetBoardImage(LocalPlayerColor);
            }

            // Local user is seat 1: local player in Players[0], the seat-2 opponent in Players[1].
            if (MyIndex == 0)
            {
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PhotonNetwork.LocalPlayer.UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
                SetProfilePicture(PhotonNetwork.LocalPlayer, Player.TeamColor.Red);
                //--------------
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Yellow, LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName =
                    PlayersToSpawn[2].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Yellow);
                //---
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.RemotePlayer);
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.RemotePlayer);
                if (EmoteHandler.Instance)
                {
                    //0 is the local player
                    EmoteHandler.Instance.SetPlayerID(0, PlayersToSpawn[1].UserId); //user id is the avatar id as well
                    // Slot 2 is the yellow corner, where the opponent sits in a two-player game.
                    EmoteHandler.Instance.SetPlayerID(2, PlayersToSpawn[2].UserId); //user id is the avatar id as well
                }
            }

            // Local user is seat 2: the seat-1 opponent takes Players[0] and the local player
            // Players[1]. On both clients Players[0] is therefore the first-seated user, even
            // though each client shows itself at red.
            if (MyIndex == 1)
            {
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PhotonNetwork.LocalPlayer.UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.LocalPlayer;
                SetProfilePicture(PhotonNetwork.LocalPlayer, Player.TeamColor.Red);
                //----
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Yellow, LudoGameManager.Instance.GetPawnSprite(RemotePlayerColor),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName =
                    PlayersToSpawn[1].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.RemotePlayer;
                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Yellow);
                //--
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.RemotePlayer);
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.RemotePlayer);
                if (EmoteHandler.Instance)
                {
                    //0 is the local player
                    EmoteHandler.Instance.SetPlayerID(0, PlayersToSpawn[2].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(2, PlayersToSpawn[1].UserId); //user id is the avatar id as well
                }
            }
        }

        /// <summary>
        /// Seats three room players with Players kept in seat order. The local player is drawn at
        /// red, and the seats follow the corner cycle red, green, yellow, blue, so the empty corner
        /// is blue for seat 1, yellow for seat 2 and green for seat 3. Emote slots match corners,
        /// the UI gets the one-based local seat plus players in seat order, and the data manager
        /// gets the local player first.
        /// </summary>
        private void Spawn3Players(Dictionary<int, Photon.Realtime.Player> PlayersToSpawn,
            Player.TeamColor LocalPlayerColor, Player.TeamColor Remote1Color, Player.TeamColor Remote2Color)
        {
            LudoBoard.Instance.SetBoardImage(LocalPlayerColor);
            // Local user is seat 1: seat 2 is drawn at green with Remote1Color and seat 3 at
            // yellow with Remote2Color.
            if (MyIndex == 0)
            {
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                // PlayersToSpawn[1] is the local user here, because MyIndex 0 means the local user
                // was seat 1.
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
                print($"Spawned {LudoGameManager.Instance.LocalPlayer.PlayerId} at 0");
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0, PlayersToSpawn[1].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PhotonNetwork.LocalPlayer, Player.TeamColor.Red);
                //---
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Green, LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetGreenSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[2].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                print($"Spawned {LudoGameManager.Instance.RemotePlayer.PlayerId} at 1");
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(1,
                        PlayersToSpawn[2].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Green);

                //---
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Yellow,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[3].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;
                print($"Spawned {LudoGameManager.Instance.RemotePlayer.PlayerId} at 2");
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(2,
                        PlayersToSpawn[3].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Yellow);

                //---
                LudoUIManager.Instance.InitializeUI(1, LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[1], LudoGameManager.Instance.Players[2]);
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.Players[2]);
            }

            // Local user is seat 2: seat 1, just before the local player in the cycle, goes to
            // blue with Remote2Color's sprite, and seat 3 goes to green with Remote1Color's.
            if (MyIndex == 1)
            {
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Blue,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetBlueSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[1].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.RemotePlayer;

                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(3,
                        PlayersToSpawn[1].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Blue);
                //---
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.LocalPlayer;
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0, PlayersToSpawn[2].UserId); //user id is the avatar id as well
                }

                //---
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Green, LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetGreenSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[3].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(1,
                        PlayersToSpawn[3].UserId); //user id is the avatar id as well
                }

                // The leading 2 is MyIndex + 1; players are passed in seat order with the local
                // one in the middle.
                LudoUIManager.Instance.InitializeUI(2, LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[2]);
                // The data manager always gets the local player first, then the other players in
                // seat order.
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[2]);
                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Blue);
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Red);
                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Green);
            }

            // Local user is seat 3: seat 1 is drawn at yellow with Remote1Color and seat 2 at blue
            // with Remote2Color, both before red in the cycle.
            if (MyIndex == 2)
            {
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Yellow,
                    LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[1].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.RemotePlayer;
                //---
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(2,
                        PlayersToSpawn[1].UserId); //user id is the avatar id as well
                }

                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Blue,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetBlueSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[2].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(3,
                        PlayersToSpawn[2].UserId); //user id is the avatar id as well
                }

                //---
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.LocalPlayer;
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0, PlayersToSpawn[3].UserId); //user id is the avatar id as well
                }

                //---
                LudoUIManager.Instance.InitializeUI(3, LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.LocalPlayer);
                // The UI call above received 3 as the local seat; the data manager again gets the
                // local player first, then seats 1 and 2.
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[1]);
                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Yellow);
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Blue);
                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Red);
            }
        }

        /// <summary>
        /// Seats four room players with Players kept in seat order on every client. The board is
        /// turned so the local player is at red and later seats continue through green, yellow and
        /// blue, wrapping round; for example, with MyIndex 2 seat 3 (local) is red, seat 4 green,
        /// seat 1 yellow and seat 2 blue. The corner decides the sprite (local colour,
        /// Remote1Color, Remote2Color, Remote3Color for red, green, yellow, blue) and the emote
        /// slot (0 to 3).
        /// </summary>
        private void Spawn4Players(Dictionary<int, Photon.Realtime.Player> PlayersToSpawn,
            Player.TeamColor LocalPlayerColor, Player.TeamColor Remote1Color, Player.TeamColor Remote2Color,
            Player.TeamColor Remote3Color)
        {
            LudoBoard.Instance.SetBoardImage(LocalPlayerColor);
            // Local user is seat 1, so seat order and corner order coincide: seats 1 to 4 at red,
            // green, yellow, blue.
            if (MyIndex == 0)
            {
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.LocalPlayer;
                //----
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Green, LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetGreenSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[2].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                //----
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Yellow,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[3].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;
                //----
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Blue,
                    LudoGameManager.Instance.GetPawnSprite(Remote3Color),
                    LudoBoard.Instance.GetBlueSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[4].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[4].UserId;
                LudoGameManager.Instance.Players[3] = LudoGameManager.Instance.RemotePlayer;

                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0,
                        PlayersToSpawn[1].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(1,
                        PlayersToSpawn[2].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(2,
                        PlayersToSpawn[3].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(3,
                        PlayersToSpawn[4].UserId); //user id is the avatar id as well
                }

                // The UI gets players in corner order starting at red; here that is simply seat
                // order.
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.Players[2], LudoGameManager.Instance.Players[3]);
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.Players[2],
                    LudoGameManager.Instance.Players[3]);

                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Red);
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Green);
                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Yellow);
                SetProfilePicture(PlayersToSpawn[4], Player.TeamColor.Blue);
            }

            // Local user is seat 2: seat 1 wraps round to the blue corner, and seats 3 and 4 take
            // green and yellow.
            if (MyIndex == 1)
            {
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Blue,
                    LudoGameManager.Instance.GetPawnSprite(Remote3Color),
                    LudoBoard.Instance.GetBlueSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[1].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.RemotePlayer;


                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.LocalPlayer;
                //----
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Green, LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetGreenSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[3].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;
                //----
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Yellow,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[4].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[4].UserId;
                // After this slot is filled the UI call receives players in corner order: local
                // (red), seat 3 (green), seat 4 (yellow), seat 1 (blue).
                LudoGameManager.Instance.Players[3] = LudoGameManager.Instance.RemotePlayer;
                //---- 
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.Players[2],
                    LudoGameManager.Instance.Players[3], LudoGameManager.Instance.Players[0]);
                // Local player first, then the remaining players in seat order, as in every spawn
                // method.
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[2],
                    LudoGameManager.Instance.Players[3]);

                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0,
                        PlayersToSpawn[2].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(1,
                        PlayersToSpawn[3].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(2,
                        PlayersToSpawn[4].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(3,
                        PlayersToSpawn[1].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Blue);
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Red);
                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Green);
                SetProfilePicture(PlayersToSpawn[4], Player.TeamColor.Yellow);
            }

            // Local user is seat 3: seats 1 and 2 wrap round to yellow and blue, and seat 4
            // follows the local player at green.
            if (MyIndex == 2)
            {
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Yellow,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[1].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.RemotePlayer;
                //---
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Blue,
                    LudoGameManager.Instance.GetPawnSprite(Remote3Color),
                    LudoBoard.Instance.GetBlueSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[2].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                //---
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.LocalPlayer;
                //---
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab,
                    Player.TeamColor.Green, LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetGreenSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[4].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[4].UserId;
                LudoGameManager.Instance.Players[3] = LudoGameManager.Instance.RemotePlayer;
                // Corner order for the UI: local (red), seat 4 (green), seat 1 (yellow), seat 2
                // (blue).
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.Players[2],
                    LudoGameManager.Instance.Players[3],
                    LudoGameManager.Instance.Players[0], LudoGameManager.Instance.Players[1]);
                // Local player first, then seats 1, 2 and 4.
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.Players[3]);

                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0,
                        PlayersToSpawn[3].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(1,
                        PlayersToSpawn[4].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(2,
                        PlayersToSpawn[1].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(3,
                        PlayersToSpawn[2].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Yellow);
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Blue);
                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Red);
                SetProfilePicture(PlayersToSpawn[4], Player.TeamColor.Green);
            }

            // Local user is seat 4: seats 1, 2 and 3 take green, yellow and blue, in that order.
            if (MyIndex == 3)
            {
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Green,
                    LudoGameManager.Instance.GetPawnSprite(Remote1Color),
                    LudoBoard.Instance.GetGreenSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[1].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[1].UserId;
                LudoGameManager.Instance.Players[0] = LudoGameManager.Instance.RemotePlayer;
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Yellow,
                    LudoGameManager.Instance.GetPawnSprite(Remote2Color),
                    LudoBoard.Instance.GetYellowSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[2].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[2].UserId;
                LudoGameManager.Instance.Players[1] = LudoGameManager.Instance.RemotePlayer;
                LudoGameManager.Instance.RemotePlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Blue,
                    LudoGameManager.Instance.GetPawnSprite(Remote3Color),
                    LudoBoard.Instance.GetBlueSpawnPoints());
                LudoGameManager.Instance.RemotePlayer.PlayerName = PlayersToSpawn[3].NickName;
                LudoGameManager.Instance.RemotePlayer.PlayerId = PlayersToSpawn[3].UserId;
                LudoGameManager.Instance.Players[2] = LudoGameManager.Instance.RemotePlayer;
                LudoGameManager.Instance.LocalPlayer = LudoGameManager.Instance.SpawnPlayer(
                    LudoGameManager.Instance.PlayerPrefab, Player.TeamColor.Red,
                    LudoGameManager.Instance.GetPawnSprite(LocalPlayerColor),
                    LudoBoard.Instance.GetRedSpawnPoints());
                LudoGameManager.Instance.LocalPlayer.PlayerName = "You";
                LudoGameManager.Instance.LocalPlayer.PlayerId = PlayersToSpawn[4].UserId;
                LudoGameManager.Instance.Players[3] = LudoGameManager.Instance.LocalPlayer;
                // Corner order for the UI: local (red), then seats 1, 2 and 3 (green, yellow,
                // blue).
                LudoUIManager.Instance.InitializeUI(LudoGameManager.Instance.Players[3],
                    LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[1], LudoGameManager.Instance.Players[2]);
                // Local player first, then seats 1, 2 and 3.
                LudoGameManager.Instance.GameDataManager = new LudoGameDataManager(LudoGameManager.Instance.LocalPlayer,
                    LudoGameManager.Instance.Players[0],
                    LudoGameManager.Instance.Players[1],
                    LudoGameManager.Instance.Players[2]);

                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.SetPlayerID(0,
                        PlayersToSpawn[4].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(1,
                        PlayersToSpawn[1].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(2,
                        PlayersToSpawn[2].UserId); //user id is the avatar id as well
                    EmoteHandler.Instance.SetPlayerID(3,
                        PlayersToSpawn[3].UserId); //user id is the avatar id as well
                }

                SetProfilePicture(PlayersToSpawn[1], Player.TeamColor.Green);
                SetProfilePicture(PlayersToSpawn[2], Player.TeamColor.Yellow);
                SetProfilePicture(PlayersToSpawn[3], Player.TeamColor.Blue);
                SetProfilePicture(PlayersToSpawn[4], Player.TeamColor.Red);
            }

            // MyIndex is written to the error log whichever branch ran, including when none
            // matched.
            Debug.LogError(MyIndex);
        }

        /// <summary>
        /// Receives a room player and the team colour of the corner they were drawn at. With an
        /// empty body, the calls in the spawn methods change no state.
        /// </summary>
        private void SetProfilePicture(Photon.Realtime.Player Player, Player.TeamColor color)
        {
        }


        /// <summary>
        /// Moves the match out of WaitingForGameToStart; CheckGameFlow then gives the first turn to
        /// Players[0], the first-seated player.
        /// </summary>
        public void StartGame()
        {
            LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.GameStarted);
            CheckGameFlow();
        }

        /// <summary>
        /// Ticks the turn timer every frame while a turn is in progress (waiting for an opponent,
        /// rolling, or selecting a pawn). TurnStarted and TurnWaitingForPawnToFinishMoving do not
        /// tick it, and nothing ticks once the game is finished.
        /// </summary>
        private void Update()
        {
            //Timer
            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished) return;

            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.TurnWaitingForOpponent ||
                LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.TurnRollingDice ||
                LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.TurnSelectingPawn)
            {
                // The Timer is found with FindObjectOfType on every frame that ticks.
                FindObjectOfType<Timer>().UpdateTurnTimer();
            }
        }

        /// <summary>
        /// Acts on the current game state and, in some cases, sets a new one and calls itself
        /// again. Each case must therefore leave a state whose handling does not loop back into
        /// itself. Online and offline take separate branches, and GameFinished stops all handling.
        /// </summary>
        public void CheckGameFlow()
        {
            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished) return;
            if (LudoGameManager.PlayingOnline)
            {
                switch (LudoGameManager.Instance.CurrentGameState)
                {
                    case LudoGameManager.GameState.WaitingForGameToStart:

                        // Players with no entries means setup never completed, so Start is tried
                        // again.
                        if (LudoGameManager.Instance.Players.Count() == 0)
                        {
                            Start();
                        }

                        // Once a data manager exists, setup is finished and the match waits here
                        // for StartGame.
                        if (LudoGameManager.Instance.GameDataManager == null) return;
                        if (LudoGameManager.Instance.Players == null)
                        {
                            Start();
                        }

                        break;
                    case LudoGameManager.GameState.GameStarted:
                        SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.TurnIndicator);
                        // Online, the first turn always goes to seat 1, Players[0], which is the
                        // same user on every client because Players is in seat order.
                        LudoGameManager.Instance.CurrentPlayerTurn = LudoGameManager.Instance.Players[0];
                        // Turn index 0 is broadcast through NetCode so other clients learn who
                        // starts.
                        NetCode.Instance.NotifyOtherPlayersOfCurrentTurn(0);
                        if (LudoGameManager.Instance.CurrentPlayerTurn == LudoGameManager.Instance.LocalPlayer)
                        {
                            // The recursive call lands in the TurnRollingDice case below, which
                            // turns the local turn indicators off.
                            LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnRollingDice);
                            CheckGameFlow();
                        }
                        else
                        {
                            // No recursion here; this client stays idle until an incoming turn
                            // change calls OnTurnCompleted.
                            LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnWaitingForOpponent);
                        }

                        break;
                    case LudoGameManager.GameState.TurnWaitingForOpponent:
                        LudoGameManager.Instance.LocalPlayer.ToggleTurnIndicators(false);
                        break;
                    case LudoGameManager.GameState.TurnStarted:
                        // TurnStarted lasts only one step: it becomes TurnRollingDice at once, and
                        // this is the only place the local indicators are switched on. Because the
                        // state changes first and no recursion follows, the TurnRollingDice case
                        // does not switch them off again.
                        LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnRollingDice);
                        LudoGameManager.Instance.LocalPlayer.ToggleTurnIndicators(true);
                        break;
                    // A later pass in this state, for example after the dice is rolled, hides the
                    // indicators.
                    case LudoGameManager.GameState.TurnRollingDice:
                        LudoGameManager.Instance.LocalPlayer.ToggleTurnIndicators(false);
                        break;
                    case LudoGameManager.GameState.TurnSelectingPawn:
                        LudoGameManager.Instance.LocalPlayer.ToggleTurnIndicators(false);

                        break;
                }
            }
            else
            {
                switch (LudoGameManager.Instance.CurrentGameState)
                {
                    case LudoGameManager.GameState.None:
                        break;
                    case LudoGameManager.GameState.WaitingForGameToStart:

                        if (LudoGameManager.Instance.Players.Count() == 0)
                        {
                            Start();
                        }

                        if (LudoGameManager.Instance.GameDataManager == null) return;
                        if (LudoGameManager.Instance.Players == null)
                        {
                            Start();
                        }

                        break;
                    case LudoGameManager.GameState.GameStarted:
                        // Offline, the first turn also goes to Players[0]. OnTurnCompleted(0) runs
                        // the normal turn setup (indicators, vibration, the bot coroutine), and
                        // the recursive call then finds TurnRollingDice, which needs no action
                        // offline.
                        SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.TurnIndicator);
                        LudoGameManager.Instance.CurrentPlayerTurn = LudoGameManager.Instance.Players[0];
                        LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnRollingDice);
                        OnTurnCompleted(0);
                        CheckGameFlow();
                        break;
                    // Offline, TurnStarted needs only the state change; the other turn states are
                    // driven by the dice, pawn and turn handlers.
                    case LudoGameManager.GameState.TurnStarted:
                        LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnRollingDice);
                        break;
                    case LudoGameManager.GameState.TurnRollingDice:
                        break;
                    case LudoGameManager.GameState.TurnSelectingPawn:
                        break;
                    case LudoGameManager.GameState.TurnWaitingForPawnToFinishMoving:
                        break;
                    case LudoGameManager.GameState.TurnWaitingForOpponent:
                        break;
                    case LudoGameManager.GameState.GameFinished:
                        break;
                }
            }
        }


        /// <summary>
        /// Applies a pawn move received for PlayerID. PawnIndex is one-based, so 1 addresses
        /// Pawns[0]. IsPawnIndexInRange rejects anything outside 1..Pawns.Count(), and an id
        /// matching no player does nothing.
        /// </summary>
        public void MoveOpponentPawn(string PlayerID, int PawnIndex, int Steps)
        {
            if (LudoGameManager.PlayingOnline)
            {
                // Online, a move for the local player's own pawn also calls OnMoveOwnerPawn, which
                // remote players' pawns never get on this client.
                if (PlayerID == LudoGameManager.Instance.LocalPlayer.PlayerId)
                {
                    if (!IsPawnIndexInRange(LudoGameManager.Instance.LocalPlayer, PawnIndex)) return;
                    LudoGameManager.Instance.MoveRemotePlayerPawn(
                        LudoGameManager.Instance.LocalPlayer.Pawns[PawnIndex - 1].GetComponent<Pawns>(), Steps);
                    LudoGameManager.Instance.LocalPlayer.Pawns[PawnIndex - 1].GetComponent<Pawns>().OnMoveOwnerPawn();
                    return;
                }

                // The first Players entry with a matching id is used, and the loop stops there
                // whether or not the index was valid.
                foreach (var t in LudoGameManager.Instance.Players)
                {
                    if (t.PlayerId == PlayerID)
                    {
                        if (!IsPawnIndexInRange(t, PawnIndex)) break;
                        LudoGameManager.Instance.MoveRemotePlayerPawn(
                            t.Pawns[PawnIndex - 1].GetComponent<Pawns>(), Steps);
                        break;
                    }
                }
            }
            else
            {
                // Offline every player's pieces live on this device, so each move also gets the
                // owner-side OnMoveOwnerPawn call.
                foreach (var p in LudoGameManager.Instance.Players)
                    if (p.PlayerId.Equals(PlayerID))
                    {
                        if (!IsPawnIndexInRange(p, PawnIndex)) break;
                        LudoGameManager.Instance.MoveRemotePlayerPawn(
                            p.Pawns[PawnIndex - 1].GetComponent<Pawns>(), Steps);
                        p.Pawns[PawnIndex - 1].GetComponent<Pawns>().OnMoveOwnerPawn();

                        break;
                    }
            }
        }


        /// <summary>
        /// A null player or a null Pawns collection counts as out of range. Example: with four
        /// pawns, indexes 1 to 4 pass and 0 or 5 fail.
        /// </summary>
        private static bool IsPawnIndexInRange(Player player, int PawnIndex)
        {
            return player != null && player.Pawns != null &&
                   PawnIndex >= 1 && PawnIndex <= player.Pawns.Count();
        }

        /// <summary>
        /// Hands the turn to the player at the given index of Players (seat order). It updates
        /// sound, the stored turn index and player, the dice sprite and the turn UI. Then it either
        /// skips a player who cannot play (HostUpdateTurn online, LocalGameTurnUpdate offline) or
        /// starts the turn: online by choosing between TurnStarted and TurnWaitingForOpponent,
        /// offline by calling OnPlayerTurn, setting indicators and, for bots, starting the bot
        /// coroutine.
        /// </summary>
        public void OnTurnCompleted(int CurrentPlayerTurnIndex)
        {
            //If An Invalid Index is Provided Return
            //Otherwise Array Out of Bounds
            if (CurrentPlayerTurnIndex < 0 ||
                CurrentPlayerTurnIndex >= LudoGameManager.Instance.Players.Length) return;

            // An empty slot is not started; HostUpdateTurn(false) passes the turn on.
            if (LudoGameManager.Instance.Players == null ||
                LudoGameManager.Instance.Players[CurrentPlayerTurnIndex] == null)
            {
                // The turn passes on here before the stored index or current player changes.
                LudoGameManager.Instance.HostUpdateTurn(false);
                return;
            }

            // The sound plays only when the index actually changes: online and in pass-and-play
            // for every player, and with bots only when the turn reaches the local player.
            if (LudoGameManager.Instance.CurrentPlayerTurnIndex != CurrentPlayerTurnIndex)
            {
                if (LudoGameManager.PlayingOnline || LudoGameManager.SelectedGameMode == E_GameType.PlayLocal)
                {
                    SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.TurnIndicator);
                }
                else if (LudoGameManager.Instance.Players[
                    CurrentPlayerTurnIndex] == LudoGameManager.Instance.LocalPlayer)
                {
                    SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.TurnIndicator);
                }
            }

            LudoGameManager.Instance.CurrentPlayerTurnIndex = CurrentPlayerTurnIndex;
            // Both the index and the Player reference are stored, so later code can use either.
            LudoGameManager.Instance.CurrentPlayerTurn = LudoGameManager.Instance.Players[CurrentPlayerTurnIndex];
            LudoUIManager.Instance.SetDefaultDiceSprite();
            LudoUIManager.Instance.UpdateUIOnTurn(LudoGameManager.Instance.Players[CurrentPlayerTurnIndex]);

            if (LudoGameManager.PlayingOnline)
            {
                // Online, the turn is skipped when it lands on the local player with no lives left
                // or all four pawns finished, or on the master client's player with no lives left.
                // HostUpdateTurn(false) then moves it on.
                if ((LudoGameManager.Instance.CurrentPlayerTurn == LudoGameManager.Instance.LocalPlayer &&
                     (LudoGameManager.Instance.CurrentPlayerTurn.GetLivesRemainging() == 0 ||
                      LudoGameManager.Instance.CurrentPlayerTurn.GetNumberOfPawnsFinished() == 4)) ||
                    (LudoGameManager.Instance.CurrentPlayerTurn.PlayerId.Equals(PhotonNetwork.MasterClient.UserId) &&
                     LudoGameManager.Instance.CurrentPlayerTurn.GetLivesRemainging() == 0))
                {
                    LudoGameManager.Instance.HostUpdateTurn(false);
                    return;
                }

                SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.TurnIndicator);
                // OnPlayerTurn runs only when LocalPlayer carries this client's Photon UserId,
                // which the online spawn methods set.
                if (LudoGameManager.Instance.LocalPlayer.PlayerId.Equals(PhotonNetwork.LocalPlayer.UserId))
                {
                    LudoGameManager.Instance.CurrentPlayerTurn.OnPlayerTurn();
                }

                if (LudoGameManager.Instance.CurrentPlayerTurn == LudoGameManager.Instance.LocalPlayer)
                {
                    // TurnStarted followed by CheckGameFlow moves straight to TurnRollingDice with
                    // the turn indicators on.
                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnStarted);
                    VibrateDevice();
                    SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.TurnIndicator);
                    CheckGameFlow();
                }
                else
                {
                    // Another player's turn: the state becomes waiting and the indicators go off;
                    // CheckGameFlow in that state turns them off again.
                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnWaitingForOpponent);
                    LudoGameManager.Instance.LocalPlayer.ToggleTurnIndicators(false);
                    CheckGameFlow();
                }
            }
            else
            {
                // Offline, the state becomes TurnRollingDice before the skip checks, so it is
                // already set even when the turn is passed on.
                LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.TurnRollingDice);

                // Offline, a player with no lives, with four pawns finished, or already in
                // FinishedPlayers is skipped, and LocalGameTurnUpdate(false) passes the turn.
                if (LudoGameManager.Instance.CurrentPlayerTurn.GetLivesRemainging() == 0 ||
                    LudoGameManager.Instance.CurrentPlayerTurn.GetNumberOfPawnsFinished() == 4 ||
                    LudoGameManager.Instance.FinishedPlayers.Contains(
                        LudoGameManager.Instance.Players[CurrentPlayerTurnIndex])
                )
                {
                    LudoGameManager.Instance.LocalGameTurnUpdate(false);
                    return;
                }

                // Vibration marks a turn for the person holding the device: in bot games only the
                // local player's turns, in pass-and-play every turn.
                if (LudoGameManager.SelectedGameMode == E_GameType.PlayBots &&
                    LudoGameManager.Instance.CurrentPlayerTurn == LudoGameManager.Instance.LocalPlayer)
                {
                    VibrateDevice();
                }
                else if (LudoGameManager.SelectedGameMode == E_GameType.PlayLocal)
                {
                    VibrateDevice();
                }

                // Only the current player gets OnPlayerTurn and lit indicators; every other
                // player's indicators are switched off in the same pass.
                foreach (var player in LudoGameManager.Instance.Players)
                {
                    if (LudoGameManager.Instance.CurrentPlayerTurn == player)
                    {
                        player.OnPlayerTurn();
                        player.ToggleTurnIndicators(true);
                    }
                    else
                    {
                        player.ToggleTurnIndicators(false);
                    }
                }

                //only for bots
                if (LudoGameManager.SelectedGameMode == E_GameType.PlayBots &&
                    LudoGameManager.Instance.Players[
                        CurrentPlayerTurnIndex] !=
                    LudoGameManager.Instance.LocalPlayer) //if the bot's turn is given
                {
                    // When the turn belongs to a bot, LudoAI plays it from a coroutine instead of
                    // waiting for input.
                    StartCoroutine(OnBotTurnStarted());
                }
            }
        }

        /// <summary>
        /// Pauses half a second between the turn change and the bot's play, then lets LudoAI act
        /// for the current player.
        /// </summary>
        private IEnumerator OnBotTurnStarted()
        {
            yield return new WaitForSeconds(0.5f);

            LudoAI.OnBotTurnStarted(); //bot will play the turn;
        }

        //Called by Host when there is no valid move left to be played by the player
        public void OnTurnSkipped()
        {
            // Skips after the game has finished are ignored. Otherwise a message is shown, the six
            // streak is reset to 0 so the next player starts counting afresh, and the turn passes
            // on.
            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished) return;
            LudoUtility.Instance.ShowFaderMessage(LudoUtility.SkippedTurnMessage);
            LudoGameManager.Instance.ConsecutiveSixCount = 0;
            LudoGameManager.Instance.HostUpdateTurn(false);
        }

        /// <summary>
        /// A third consecutive six clears the streak counter before the roll is shown; the
        /// coroutine then sees ConsecutiveSix 3 and does not open pawn selection.
        /// </summary>
        public void DiceRolledRemoteEvent(int RolledNumber, int ConsecutiveSix, string ID)
        {
            if (ConsecutiveSix == 3) LudoGameManager.Instance.ConsecutiveSixCount = 0;
            StartCoroutine(IE_DiceRolledRemoteEvent(RolledNumber, ConsecutiveSix, ID));
        }

        /// <summary>
        /// Shows a roll and decides the move. The player is taken from CurrentPlayerTurnIndex, not
        /// from ID; ID only decides which client acts. After a one-second pause, no movable pawn
        /// ends the turn through PlayerTurnUpdate and one movable pawn is moved at once. With
        /// several, pawn selection opens, except that a 6 with no pawn initialized moves the first
        /// valid pawn and ConsecutiveSix 3 opens no selection.
        /// </summary>
        private IEnumerator IE_DiceRolledRemoteEvent(int RolledNumber, int ConsecutiveSix, string ID)
        {
            var CurrentTurnPlayer = LudoGameManager.Instance.Players[LudoGameManager.Instance.CurrentPlayerTurnIndex];
            // A separate list is built from LudoAI's result before the wait, so the count and
            // first entry used below come from that copy.
            var ValidPawns = new List<Pawns>(LudoAI.HasPlayerAnyMoveablePawns(CurrentTurnPlayer, RolledNumber));
            LudoUIManager.Instance.RemotePlayerDiceRolled(CurrentTurnPlayer, RolledNumber);
            // One-second pause after the UI has shown the rolled number.
            yield return new WaitForSeconds(1);
            //If Has No Valid Moves, Skip Turn
            if (ValidPawns.Count == 0)
            {
                // No movable pawn: the turn is passed with the roller's ID.
                LudoGameManager.Instance.PlayerTurnUpdate(false, ID);
            }
            else
            {
                // Online, only the client whose local player is the roller (ID) acts; the other
                // clients have shown the roll and do nothing more here.
                if (LudoGameManager.PlayingOnline)
                {
                    //If Has Only Single Pawn To Move, No Need To Select
                    if (ValidPawns.Count == 1 && ID.Equals(LudoGameManager.Instance.LocalPlayer.PlayerId))
                        NetCode.Instance.NotifyOtherPlayersOfPawnMoved(ValidPawns[0], RolledNumber);
                    //If Has Multiple Pawns To Select Than Enable Selection From Player

                    else if (ID.Equals(LudoGameManager.Instance.LocalPlayer.PlayerId))
                    {
                        // A 6 while none of the local pawns is initialized moves the first valid
                        // pawn without asking; online this happens even when ConsecutiveSix is 3.
                        if (RolledNumber == 6 &&
                            !LudoAI.HasInitializedPawns(LudoGameManager.Instance.LocalPlayer))
                        {
                            NetCode.Instance.NotifyOtherPlayersOfPawnMoved(ValidPawns[0],
                                RolledNumber);
                            //If Has Rolled 6 And Has Initialize Pawns Move The First Pawn
                        }
                        else
                        {
                            // Selection opens only below three sixes; with three, no move is sent
                            // from here.
                            if (ConsecutiveSix < 3)
                            {
                                LudoGameManager.Instance.SetGameState(LudoGameManager.GameState
                                    .TurnSelectingPawn);
                                CurrentTurnPlayer.ToggleIndicatorsAfterDiceRoll(ValidPawns);
                            }
                        }
                    }
                }

                else
                {
                    //if has only one valid pawn no need to select the pawn
                    if (ValidPawns.Count == 1)
                    {
                        // Offline, a single movable pawn is moved directly for every player, bots
                        // and humans alike.
                        NetCode.Instance.NotifyOtherPlayersOfPawnMoved(ValidPawns[0], RolledNumber);
                    }
                    else
                    {
                        //if player rolled 6 and there is a pawn to initialize then move that pawn.
                        if (RolledNumber == 6 &&
                            !LudoAI.HasInitializedPawns(LudoGameManager.Instance.CurrentPlayerTurn) &&
                            ConsecutiveSix < 3)
                        {
                            // Offline, this automatic first-pawn move for a 6 also requires fewer
                            // than three consecutive sixes, and it checks CurrentPlayerTurn, which
                            // offline is the roller.
                            NetCode.Instance.NotifyOtherPlayersOfPawnMoved(ValidPawns[0], RolledNumber);
                        }

                        else
                        {
                            // Pass-and-play highlights the current player's own valid pawns for
                            // selection.
                            if (LudoGameManager.SelectedGameMode == E_GameType.PlayLocal)
                            {
                                if (ConsecutiveSix < 3)
                                {
                                    LudoGameManager.Instance.SetGameState(LudoGameManager.GameState
                                        .TurnSelectingPawn);
                                    CurrentTurnPlayer.ToggleIndicatorsAfterDiceRoll(ValidPawns);
                                }
                            }
                            else if (LudoGameManager.SelectedGameMode == E_GameType.PlayBots &&
                                     ConsecutiveSix < 3)
                            {
                                // Bot mode always highlights through LocalPlayer. When the roller
                                // is a bot, LudoAI.GetBestPawnToMove picks the pawn and the move
                                // is sent at once.
                                LudoGameManager.Instance.SetGameState(LudoGameManager.GameState
                                    .TurnSelectingPawn);
                                LudoGameManager.Instance.LocalPlayer.ToggleIndicatorsAfterDiceRoll(
                                    ValidPawns);

                                if (LudoGameManager.Instance.LocalPlayer != CurrentTurnPlayer
                                    && ValidPawns.Count > 0)
                                {
                                    NetCode.Instance.NotifyOtherPlayersOfPawnMoved(
                                        LudoAI.GetBestPawnToMove(ValidPawns, RolledNumber),
                                        RolledNumber);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Ends the match, passing up to four finishing ids to the results UI. Online it also sets
        /// GAME_COMPLETED on the room and hides emotes. Once GameFinished is set, Update,
        /// CheckGameFlow, OnTurnSkipped and OnPlayerLeftRoom ignore further calls.
        /// </summary>
        public void OnRemoteGameCompleted(int PlayersCount, string FirstID, string SecondID, string ThirdID,
            string FourthID)
        {
            if (LudoGameManager.PlayingOnline)
            {
                // InitializePlayers added this key, which matters because SetRoomProperties only
                // overwrites keys that already exist.
                SetRoomProperties(LudoUtility.GAME_COMPLETED, true);
                if (EmoteHandler.Instance)
                {
                    EmoteHandler.Instance.DisableAll();
                }
            }

            // The win sound and results screen play in every mode, not only online.
            SoundsManager.Instance.PlayLudoSound(SoundsManager.LudoSound.GameWon);

            LudoUIManager.Instance.OnGameCompleted(FirstID, SecondID, ThirdID, FourthID);
            LudoGameManager.Instance.SetGameState(LudoGameManager.GameState.GameFinished);
        }

        /// <summary>
        /// Only changes a key that is already in the table; a missing key is not added, but the
        /// table is still sent back to the room.
        /// </summary>
        private void SetRoomProperties(string Key, bool value)
        {
            var hash = PhotonNetwork.CurrentRoom.CustomProperties;
            if (hash.ContainsKey(Key))
            {
                hash[Key] = value;
            }

            PhotonNetwork.CurrentRoom.SetCustomProperties(hash);
        }

        private void VibrateDevice()
        {
            // Vibration is on unless the saved "vibrate" setting is 0 or less; with no saved value
            // the default 1 applies.
            if (PlayerPrefs.GetInt("vibrate", 1) > 0)
                Handheld.Vibrate();
        }

        /// <summary>
        /// Photon callback for any player leaving. It is ignored offline and after the game ends.
        /// Otherwise the leaver is marked in the UI and removed from ActivePlayers (which also
        /// cancels their score and checks for game end), and the turn is passed on if they held it.
        /// </summary>
        public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
        {
            if (LudoGameManager.SelectedGameMode == E_GameType.PlayLocal ||
                LudoGameManager.SelectedGameMode == E_GameType.PlayBots)
                return;
            if (LudoGameManager.Instance.CurrentGameState == LudoGameManager.GameState.GameFinished) return;


            LudoUIManager.Instance.OnPlayerDisconnected(otherPlayer);
            RemovePlayerFromActivePlayers(otherPlayer.UserId);
            // The turn passes if the leaver was the current player.
            if (LudoGameManager.Instance.CurrentPlayerTurn.PlayerId.Equals(otherPlayer.UserId))
                LudoGameManager.Instance.HostUpdateTurn(false);
            // An expired turn timer also passes the turn. The two checks are independent, so when
            // both hold, HostUpdateTurn runs twice in this call.
            if (Timer.Instance.TurnTimeRemaining <= 0)
            {
                LudoGameManager.Instance.HostUpdateTurn(false);
            }
        }

        /// <summary>
        /// Online only: a player who reaches zero lives is dropped from ActivePlayers like a
        /// leaver; a positive life count changes nothing here.
        /// </summary>
        public void OnRemotePlayerLifeLost(string PlayerID, int LivesRemaining)
        {
            if (LudoGameManager.SelectedGameMode == E_GameType.PlayLocal ||
                LudoGameManager.SelectedGameMode == E_GameType.PlayBots)
                return;

            if (LivesRemaining == 0)
                RemovePlayerFromActivePlayers(PlayerID);
        }

        /// <summary>
        /// Online only. It finds the first Players entry whose PlayerId equals id; if that player
        /// is still active, it moves to the disconnected list. In every match case the score is
        /// cancelled by adding the negative of the current score, then CurrentScore becomes -1; for
        /// example, a score of 35 adds -35 and the UI then shows -1. CheckGameCompleted runs even
        /// when no player matched.
        /// </summary>
        public void RemovePlayerFromActivePlayers(string id)
        {
            if (LudoGameManager.SelectedGameMode == E_GameType.PlayLocal ||
                LudoGameManager.SelectedGameMode == E_GameType.PlayBots)
                return;
            foreach (var p in LudoGameManager.Instance.Players)
            {
                if (p.PlayerId == id)
                {
                    // The Contains check keeps a repeated call for the same id from adding the
                    // player to the disconnected list twice; the score steps below still run on
                    // each call.
                    if (LudoGameManager.Instance.ActivePlayers.Contains(p))
                    {
                        print("Disconnected players: " + LudoGameManager.Instance.DisconnectedPlayers.Count);
                        Debug.Log("Removing player from active players list. Players Remaining: " +
                                  LudoGameManager.Instance.ActivePlayers.Count);
                        LudoGameManager.Instance.ActivePlayers.Remove(p);
                        LudoGameManager.Instance.AddDisconnectedPlayer(p);
                    }

                    LudoGameManager.Instance.GameDataManager.AddPlayerScore(
                        p,
                        p.GetCurrentScore() * -1);
                    p.CurrentScore = -1;
                    LudoUIManager.Instance.UpdatePlayerScore(p);
                    break;
                }
            }

            LudoGameManager.Instance.CheckGameCompleted();
        }

        /// <summary>
        /// Empty override: room property changes, including the GAME_COMPLETED flag and the
        /// per-user entries written by this class, cause no action here.
        /// </summary>
        public override void OnRoomPropertiesUpdate(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
        }
    }
}
