/*
 * Drives the game through the text commands that Run passes to Host.Execute, lets simulated time
 * pass with "wait", and then checks room state, loaded scenes and the texts of named objects. Each
 * test gets a fresh start from GameTest's constructor, which sets a 1/30 s frame step and starts
 * the host before the test body runs. Commands such as "online", "remote", "leave", "click" and
 * "slide" stand in for player and network actions. The asserts read PhotonNetwork,
 * EngineHost.LoadedScenes and UI components. Tests run one at a time, because GameTest.cs turns
 * off parallel runs for the assembly.
 */
using System.Linq;
using ExitGames.Client.Photon;
using Ludo;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, through the commands of the example.
/// </summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Name of the game scene; whether it appears in EngineHost.LoadedScenes tells whether a match
    /// has started or has been left.
    /// </summary>
    const string Ludo = App.GameUtility.SCENE_LUDO;

    [Fact]
    public void StartConnectsAndOpensTheMainMenu()
    {
        // Only the constructor has run, so connecting and opening the menu must happen within
        // Host.Start, with no loading panel left behind.
        Assert.True(PhotonNetwork.IsConnected);
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("LoadingPanel"));
    }

    [Fact]
    public void PlayOnlineStartsTheGameForAllFourSecondsAfterTheRoomIsFull()
    {
        // With "online 2" the local client is alone in a two-seat room, so it is master client and
        // only two player slots exist.
        Run("online 2", "wait 0.1");
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Equal("Online", Text("GameModeText"));
        Assert.NotNull(Find("PlayerSlot2"));
        Assert.Null(Find("PlayerSlot3"));

        // The second player fills the room; after 3.9 s the scene is still absent, and after 4.1 s
        // it is loaded, which fixes the start delay between those two times. The room is then
        // closed, and the local player, shown as "You", sits at red with the joiner at yellow.
        Run("remote Bob", "wait 3.9");
        Assert.DoesNotContain(Ludo, EngineHost.LoadedScenes);
        Run("wait 0.2");
        Assert.Contains(Ludo, EngineHost.LoadedScenes);
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.Equal("You", Text("RedPlayerNameText"));
        Assert.Equal("Bob", Text("YellowPlayerNameText"));
    }

    [Fact]
    public void CreateLobbyMakesAHiddenRoomUnderTheCode()
    {
        // The room takes the code as its name and is not visible, so a random join cannot find it;
        // only joining by the code reaches it.
        Run("create ABC 2", "wait 0.1");
        Assert.Equal("ABC", PhotonNetwork.CurrentRoom.Name);
        Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal("Private Lobby", Text("GameModeText"));

        // When the room is full, the game starts on the same delay as random online play but
        // records the mode as PlayFriends.
        Run("remote Bob", "wait 4.1");
        Assert.Contains(Ludo, EngineHost.LoadedScenes);
        Assert.Equal(E_GameType.PlayFriends, LudoGameManager.SelectedGameMode);
    }

    [Fact]
    public void JoinLobbyByCodeEntersThatRoom()
    {
        // A remote player creates XYZ first so that "join XYZ 4" has a room to enter; with two of
        // four seats taken, the search screen and its leave button stay up.
        Run("remote Alice XYZ", "join XYZ 4", "wait 0.1");
        Assert.Equal("XYZ", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(2, PhotonNetwork.CurrentRoom.PlayerCount);
        Assert.NotNull(Find("LeaveGameSearchButton"));
    }

    [Fact]
    public void LeavingTheSearchLeavesTheRoomAndOpensTheMenu()
    {
        // The leave button must both leave the room and swap the search canvas for the main menu.
        Run("online 2", "wait 0.1", "click LeaveGameSearchButton", "wait 0.1");
        Assert.False(PhotonNetwork.InRoom);
        Assert.Null(Find("GameSearchCanvas"));
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void APlayerLeavingAFullWaitingRoomStopsTheStart()
    {
        // The leave button shows while seats are free and is removed once the third player fills
        // the room and the start countdown runs.
        Run("online 3", "wait 0.1", "remote Ann", "wait 0.1");
        Assert.NotNull(Find("LeaveGameSearchButton"));
        Run("remote Ben", "wait 0.1");
        Assert.Null(Find("LeaveGameSearchButton"));

        // When a player leaves, the button returns, and the scene is still absent 5 s later, past
        // the 4 s delay, so the countdown was cancelled and not just delayed.
        Run("leave Ben", "wait 0.1");
        Assert.NotNull(Find("LeaveGameSearchButton"));
        Run("wait 5");
        Assert.DoesNotContain(Ludo, EngineHost.LoadedScenes);
    }

    [Fact]
    public void TheIndicatorShowsWhenTheNetworkIsUnreachable()
    {
        // Setting Application.internetReachability is enough to drive the indicator; the 0.1 s
        // waits give the game frames to notice each change.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("wait 0.1");
        Assert.NotNull(Find("UnreachableIndicator"));
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Run("wait 0.1");
        Assert.Null(Find("UnreachableIndicator"));
    }

    [Fact]
    public void TheHindiLocaleChangesTextFontAndSize()
    {
        // OnFontUpdated with index 1 and the Hindi font switches the title's text, font and size
        // (45); index 0 with a null font restores the English text and size 36.
        TextMeshProUGUI title = Find("MainMenuTitle").GetComponent<TextMeshProUGUI>();
        UpdateFontAsset locale = title.GetComponent<UpdateFontAsset>();

        locale.OnFontUpdated(1, LocaleSelctor.Instance.GetHindiFont());
        Assert.Equal("लूडो", title.text);
        Assert.Equal("F_Hindi", title.font.name);
        Assert.Equal(45, title.fontSize);

        locale.OnFontUpdated(0, null);
        Assert.Equal("Ludo", title.text);
        Assert.Equal(36, title.fontSize);

        // A bold text loses its bold in Hindi and gets it back in English.
        TextMeshProUGUI bold = new GameObject("BoldText").AddComponent<TextMeshProUGUI>();
        bold.fontStyle = FontStyles.Bold;
        UpdateFontAsset boldLocale = bold.gameObject.AddComponent<UpdateFontAsset>();
        // A component made in code has no strings yet; index 0 takes the first and index 1 the
        // second.
        boldLocale.SetStringInputs(new[] { "Play", "खेलें" });
        boldLocale.OnFontUpdated(1, LocaleSelctor.Instance.GetHindiFont());
        Assert.Equal(FontStyles.Normal, bold.fontStyle);
        boldLocale.OnFontUpdated(0, null);
        Assert.Equal(FontStyles.Bold, bold.fontStyle);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void ALocalGameLoadsThenPlaysTurnsWithTheDice(int players)
    {
        // Loading takes about 3.5 s: at 1.5 s the bar is half full, compared to one decimal place,
        // and after 2 s more the board and players are set.
        Run("local " + players, "wait 1.5");
        Assert.Equal(0.5f, Find("LoadingFillBar").GetComponent<Image>().fillAmount, 1);
        Run("wait 2");
        Assert.Equal(players, Game.Players.Length);
        // With two players the second sits at yellow, across from red; with three or four, player
        // n sits at LudoScene.Colors[n - 1], so Player 3 is at Colors[2].
        Assert.Equal("Player " + players, Text(players == 2 ? "YellowPlayerNameText" : LudoScene.Colors[players - 1] + "PlayerNameText"));
        Assert.Equal(Game.Players[0], Game.CurrentPlayerTurn);

        // The first six brings Red Pawn 1 out to Square 0 and keeps the turn; the four then walks
        // it to Square 4 and passes the turn. The score of 10 is the 6 and the 4 added together.
        Roll(6);
        Assert.Equal("Square 0", Square("Red Pawn 1"));
        Assert.Equal(Game.Players[0], Game.CurrentPlayerTurn);

        Roll(4);
        Assert.Equal("Square 4", Square("Red Pawn 1"));
        Assert.Equal("10", Text("RedPlayerScore"));
        Assert.Equal(Game.Players[1], Game.CurrentPlayerTurn);
    }

    [Fact]
    public void ABotPlaysItsTurnsToTheEndAroundAnIdlePlayer()
    {
        // A 0.1 s frame step lets 2400 s of play run in a third of the frames. The bot must finish
        // all four pawns and be first in FinishedPlayers, while none of the idle player's pawns
        // ever leaves spawn.
        EngineHost.FrameStep = 0.1f;
        Run("bots 2", "wait 2400");
        Assert.Equal(LudoGameManager.GameState.GameFinished, Game.CurrentGameState);
        Assert.Equal(Game.Players[1], Game.FinishedPlayers[0]);
        Assert.Equal(4, Game.Players[1].GetNumberOfPawnsFinished());
        Assert.All(Game.Players[0].Pawns, pawn => Assert.False(pawn.GetComponent<Pawns>().IsInitialized));
        Assert.NotNull(Find("GameCompletedScreen"));
    }

    [Fact]
    public void AnOnlineGameSeatsYouAtRedMovesByRpcAndEndsWhenTheOpponentLeaves()
    {
        // The stored colour preference is green, yet online the local player is still seated at
        // red; the preference only picks the board sprite.
        Run("pref ludoteamcolor green");
        StartOnline("Bob");
        Assert.Equal(Player.TeamColor.Red, Game.LocalPlayer.GetTeamColor());
        Assert.Equal("GreenBoardSprite", LudoBoard.Instance.BoardImage.sprite.name);
        Assert.Equal(Game.LocalPlayer, Game.CurrentPlayerTurn);

        Roll(6);
        Assert.Equal("Square 0", Square("Red Pawn 1"));

        // Bob's client syncs his pawns after his turn.
        Player bob = Game.Players[1];
        // The RPC carries four moved-step counts, one per pawn, and then the owner's id, so 5 in
        // the second slot sets the second pawn to 5 steps.
        NetCode.Instance.photonView.RPC("OnDataUpdateRemoteEvent", RpcTarget.All, new object[] { 0, 5, 0, 0, bob.PlayerId });
        Assert.Equal(5, bob.Pawns[1].GetComponent<Pawns>().MovedSteps);
        Assert.Equal("Square 31", Square("Yellow Pawn 2"));

        // Once the only opponent leaves, the game ends at once and the room's GAME_COMPLETED
        // property is set to true.
        Run("leave Bob", "wait 0.1");
        Assert.Equal(LudoGameManager.GameState.GameFinished, Game.CurrentGameState);
        Assert.Equal(true, PhotonNetwork.CurrentRoom.CustomProperties[LudoUtility.GAME_COMPLETED]);
        Assert.NotNull(Find("GameCompletedScreen"));
    }

    [Fact]
    public void AnUnplayedTurnIsSkippedAfterTwentyFiveSeconds()
    {
        // The turn is still the first player's 24.3 s after the board is ready and has passed by
        // 24.8 s, which places the turn limit between the two.
        StartLocal(2);
        Run("wait 24.3");
        Assert.Equal(Game.Players[0], Game.CurrentPlayerTurn);
        Run("wait 0.5");
        Assert.Equal(Game.Players[1], Game.CurrentPlayerTurn);
        Assert.Equal("Skipped Turn", Text("FaderMessageText"));
        Assert.Equal("Waiting for other players.", Text("PersistentMessageText"));
    }

    [Fact]
    public void AFaderMessageFadesAndAPersistentMessageStays()
    {
        StartLocal(2);
        // A fader message shows at full alpha and is faded out within 2.1 s; a persistent one
        // keeps its text for 5 s and more, until DisablePersistentMessage removes its box.
        CanvasGroup fader = Find("FaderMessage").GetComponent<CanvasGroup>();
        LudoUtility.Instance.ShowFaderMessage("Hello");
        Assert.Equal("Hello", Text("FaderMessageText"));
        Assert.Equal(1, fader.alpha);
        Run("wait 2.1");
        Assert.Equal(0, fader.alpha);

        LudoUtility.Instance.ShowPersistentMessage("Wait");
        Run("wait 5");
        Assert.Equal("Wait", Text("PersistentMessageText"));
        LudoUtility.Instance.DisablePersistentMessage();
        Assert.Null(Find("PersistentMessageBox"));
    }

    [Fact]
    public void ThePauseMenuSavesSettingsAndLeavesOnlyWhenConfirmed()
    {
        // The sounds slider starts at 100. Sliding it to 40 stores 40 and sets music volume to
        // 0.4, the value divided by 100; the vibrations toggle stores 0 and shows "Off".
        Run("local 2", "wait 0.1", "click PauseButton");
        Assert.NotNull(Find("PausePanel"));
        Assert.Equal(100, Find("Sounds").GetComponent<Slider>().value);

        Run("slide Sounds 40", "slide SFX 30", "click Vibrations");
        Assert.Equal(40, PlayerPrefs.GetInt("gamesound"));
        Assert.Equal(0.4f, SoundsManager.Instance.MusicSource.volume, 3);
        Assert.Equal(30, PlayerPrefs.GetInt("sfx"));
        Assert.Equal(0, PlayerPrefs.GetInt("vibrate"));
        Assert.Equal("Off", Text("VibraionsStatus"));

        Run("click ResumeButton");
        Assert.Null(Find("PausePanel"));
        // Denying closes the warning and keeps the game; only ConfirmLeave unloads the scene.
        Run("click PauseButton", "click LeaveButton", "click DenyLeave");
        Assert.Null(Find("LeaveWarning"));
        Run("click LeaveButton", "click ConfirmLeave", "wait 0.1");
        Assert.DoesNotContain(Ludo, EngineHost.LoadedScenes);
    }

    [Fact]
    public void HomeOnTheEndScreenUnloadsTheGameAndLeavesTheRoom()
    {
        // Music is silent during an online match and plays again once Home unloads the scene and
        // leaves the room.
        StartOnline("Bob");
        Assert.False(SoundsManager.Instance.MusicSource.isPlaying);
        Run("leave Bob", "wait 0.1", "click HomeButton", "wait 0.1");
        Assert.DoesNotContain(Ludo, EngineHost.LoadedScenes);
        Assert.False(PhotonNetwork.InRoom);
        Assert.True(SoundsManager.Instance.MusicSource.isPlaying);
    }

    [Fact]
    public void RefocusingOnlineAsksForTheStateAndAppliesTheAnswer()
    {
        StartOnline("Bob");
        // Losing and regaining focus online shows the loading canvas while the state is requested;
        // it is gone within 3.1 s.
        Run("focus off", "focus on");
        Assert.NotNull(Find("LoadingCanvas"));
        Run("wait 3.1");
        Assert.Null(Find("LoadingCanvas"));

        Player bob = Game.Players[1];
        // Only slots 0, 4, 5 and 6 are filled. The answer is addressed to the local user id, and
        // applying it moves the turn to the second player, at index 1.
        object[] answer = new object[10];
        answer[0] = (int) LudoGameManager.GameState.TurnRollingDice;
        answer[4] = bob.PlayerId;
        answer[5] = 12f;
        answer[6] = 1;
        LudoUnfocusHandler.Instance.photonView.RPC("RecieveSyncData", RpcTarget.All, PhotonNetwork.LocalPlayer.UserId, answer);
        Assert.Equal(1, Game.CurrentPlayerTurnIndex);
        Assert.Equal(bob, Game.CurrentPlayerTurn);
    }

    [Fact]
    public void TheVisualHelpersAnimate()
    {
        StartLocal(2);
        // A pawn's first child is its highlight, active at the start of the turn, with a scale
        // inside the range its pulse covers.
        Transform highlight = Pawn("Red Pawn 1").transform.GetChild(0);
        Assert.True(highlight.gameObject.activeSelf);
        Assert.InRange(highlight.localScale.x, 0.01f, 7);

        NextRoll(3);
        Run("click RedPlayerDice", "wait 0.1");
        // 0.1 s into a roll, the die image RedPDice is turned away from zero rotation.
        Assert.NotEqual(Vector3.zero, Find("RedPDice").transform.eulerAngles);

        // The floating score rises: 0.5 s in it lies between 10 and 40, and by 1.5 s it rests at
        // 50 showing "20".
        LudoUIManager.Instance.ScoreFloatingText(Game.Players[1], 20);
        RectTransform floating = Find("YellowFloatingText").GetComponent<RectTransform>();
        Run("wait 0.5");
        Assert.InRange(floating.anchoredPosition.y, 10, 40);
        Run("wait 1");
        Assert.Equal(50, floating.anchoredPosition.y);
        Assert.Equal("20", Text("YellowFloatingText"));
    }
}
