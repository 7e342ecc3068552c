/*
 * The Ludo scene, "SCENE_LUDO_NONVIP": the board (52 shared squares, a 6-square lane a colour, each
 * colour's path 57 squares from its own start; starts and stars are safe), spawn and home points, the
 * Player prefab with its four pawns, the four dice, the players' panels, the messages, the pause
 * menu, the end screen, and the scene's timings and scores.
 */
using System;
using Ludo;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class LudoScene
{
    /// <summary>
    /// The names come in enum value order, and index c is also cast to Player.TeamColor when the
    /// dice are built. The two agree only if the values run 0 to 3. The names also form field names
    /// such as "RedMovementPath".
    /// </summary>
    public static readonly string[] Colors = Enum.GetNames(typeof(Player.TeamColor));

    public static void Build()
    {
        // The root stays inactive until every component below is wired.
        Transform root = Root("Ludo Canvas");

        LudoGameManager manager = Add<LudoGameManager>("LudoGameManager", root);
        // These values replace the components' field initializers before any Awake runs.
        manager.PawnForwardStepTime = 0.1f;
        manager.PawnNextStepDelay = 0.05f;
        manager.PawnBackwardStepTime = 0.05f;
        manager.PawnKillingScore = 20;
        manager.PawnFinishedScore = 50;
        manager.PawnMovedScore = 1;
        Add<LudoMultiplayer>("LudoMultiplayer", root);
        Add<NetCode>("NetCode", root);

        BuildBoard(root, manager);
        BuildPlayerPrefab(root, manager);
        BuildPlayersUI(root);
        BuildMessages(root);
        BuildPause(root);

        EmoteHandler emotes = Add<EmoteHandler>("EmoteHandler", root);
        Fill(emotes, root);

        // Activating the root wakes every component built here at once, after all Set and Fill
        // calls.
        root.gameObject.SetActive(true);
    }

    static void BuildBoard(Transform root, LudoGameManager manager)
    {
        LudoBoard board = Add<LudoBoard>("Board", root);
        // Parent is an empty object inside the board.
        manager.Parent = Object("Players", board.transform);

        GameObject[] track = new GameObject[52];
        for (int i = 0; i < 52; i++)
        {
            // Squares 0, 13, 26 and 39 (each colour's start) and 8, 21, 34 and 47 (eight past each
            // start) are safe.
            track[i] = Square("Square " + i, board.transform, i % 13 == 0 || i % 13 == 8);
            // The 52 squares sit evenly on a circle of radius 300: square 13 is at a quarter turn,
            // about (0, 300).
            float angle = i * Mathf.PI * 2 / 52;
            track[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(300 * (float) Math.Cos(angle), 300 * (float) Math.Sin(angle));
        }

        for (int c = 0; c < 4; c++)
        {
            string color = Colors[c];
            GameObject[] path = new GameObject[57];
            // The 51 shared squares start at this colour's start and wrap modulo 52. For c = 1,
            // path[0] is track[13] and path[50] is track[(13 + 50) % 52] = track[11].
            for (int i = 0; i < 51; i++) path[i] = track[(13 * c + i) % 52];
            Vector2 start = path[0].GetComponent<RectTransform>().anchoredPosition;
            for (int i = 0; i < 6; i++)
            {
                path[51 + i] = Square(color + " Lane " + (i + 1), board.transform, false);
                // The six lane squares run from 0.8 times the start position down to 0.2 (0.8 -
                // 0.12 * 5), heading to the centre.
                path[51 + i].GetComponent<RectTransform>().anchoredPosition = start * (0.8f - 0.12f * i);
            }

            GameObject[] spawns = new GameObject[4];
            GameObject[] homes = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                spawns[i] = Object(color + " Spawn " + (i + 1), board.transform);
                // Spawn points sit outside the ring at 1.3 times the start position, 20 apart
                // sideways. Home points sit near the centre at 0.05 times it, 5 apart.
                spawns[i].GetComponent<RectTransform>().anchoredPosition = start * 1.3f + new Vector2(20 * i, 0);
                homes[i] = Object(color + " Home " + (i + 1), board.transform);
                homes[i].GetComponent<RectTransform>().anchoredPosition = start * 0.05f + new Vector2(5 * i, 0);
            }
            // The field names are built from the colour name and must match LudoBoard's fields;
            // Set throws ArgumentException when no field has that name.
            Set(board, color + "MovementPath", path);
            Set(board, color + "SpawnPoints", spawns);
            Set(board, color + "HomePoints", homes);
        }
        // Fill runs after the paths are set, so it only gives placeholders to references still
        // unset, such as the board image and sprites.
        Fill(board, board.transform);
    }

    static GameObject Square(string name, Transform parent, bool safe)
    {
        PathSquare square = Add<PathSquare>(name, parent);
        square.IsASafeSquare = safe;
        return square.gameObject;
    }

    /// <summary>
    /// The prefab is active under an inactive holder, so it never runs itself.
    /// </summary>
    static void BuildPlayerPrefab(Transform root, LudoGameManager manager)
    {
        Transform holder = Object("Prefabs", root, false).transform;
        Player prefab = Add<Player>("Player", holder);
        // Index i of Pawns and of Sprites refers to the same pawn object.
        prefab.Pawns = new GameObject[4];
        prefab.Sprites = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject pawn = Object("Pawn " + (i + 1), prefab.transform);
            prefab.Sprites[i] = pawn.AddComponent<Image>();
            pawn.AddComponent<Animator>();
            pawn.AddComponent<Pawns>();
            PawnTurnHighlights highlights = pawn.AddComponent<PawnTurnHighlights>();
            // FadeIndicator is wired first, so the Fill that follows leaves it alone and fills
            // only the other references under the pawn.
            Set(highlights, "FadeIndicator", Add<Image>("FadeIndicator", pawn.transform).gameObject);
            Fill(highlights, pawn.transform);
            prefab.Pawns[i] = pawn;
        }
        manager.PlayerPrefab = prefab;
        // Placeholders for the manager's unset references go under the inactive holder.
        Fill(manager, holder);
    }

    static void BuildPlayersUI(Transform root)
    {
        LudoUIManager ui = Add<LudoUIManager>("LudoUIManager", root);
        for (int c = 0; c < 4; c++)
        {
            string color = Colors[c];
            GameObject panel = Object(color + "PlayerProfilePanel", root);
            Set(ui, color + "PlayerProfilePanel", panel);
            // Each field name is the colour name plus a suffix, so all four seats are wired the
            // same way.
            Set(ui, color + "PlayerNameText", Text(color + "PlayerNameText", panel.transform, ""));
            Set(ui, color + "PlayerScore", Text(color + "PlayerScore", panel.transform, "0"));
            Set(ui, color + "FloatingText", Text(color + "FloatingText", panel.transform, "").GetComponent<RectTransform>());
            Set(ui, color + "PlayerProfileImage", Add<Image>(color + "PlayerProfileImage", panel.transform));
            Set(ui, color + "PlayerTurnTimer", Add<Image>(color + "PlayerTurnTimer", panel.transform));
            GameObject dicePanel = Object(color + "PlayerDicePanel", panel.transform);
            Set(ui, color + "PlayerDicePanel", dicePanel);
            Image dice = Add<Image>(color + "PlayerDice", dicePanel.transform);
            dice.gameObject.AddComponent<Dice>().DiceColor = (Player.TeamColor) c;
            Set(ui, color + "PlayerDice", dice);
            // The rolling-die object starts inactive.
            GameObject rolling = Object(color + "PDice", dicePanel.transform, false);
            rolling.AddComponent<RotateDice>();
            Set(ui, color + "PDice", rolling);
        }

        // The list ends up with faces 1 to 6 at indices 0 to 5 and the plain "Dice" sprite at
        // index 6.
        for (int i = 1; i <= 6; i++) ui.DiceSprites.Add(Asset<Sprite>("Dice " + i));
        ui.DiceSprites.Add(Asset<Sprite>("Dice"));

        GameObject delay = Object("DelayCanvas", root);
        Set(ui, "DelayCanvas", delay);
        Timer timer = Add<Timer>("Timer", root);
        // Timer's DelayCanvas is a Canvas on the same object the UI manager holds as DelayCanvas.
        // Disabling that Canvas hides the delay texts in Host.Show.
        Set(timer, "DelayCanvas", delay.AddComponent<Canvas>());
        Set(timer, "DelayTimeRemining", Text("DelayTimeRemining", delay.transform, "Loading..."));
        Set(timer, "LoadingFillBar", Add<Image>("LoadingFillBar", delay.transform));
        timer.MaxGameDelay = 3;

        GameObject loading = Object("LoadingCanvas", root, false);
        Text("LoadingCanvasText", loading.transform, "Syncing...");
        // One object serves both as the UI manager's PauseCanvas and as the unfocus handler's
        // LoadingCanvas.
        Set(ui, "PauseCanvas", loading);
        Set(Add<LudoUnfocusHandler>("LudoUnfocusHandler", root), "LoadingCanvas", loading);

        GameObject end = Object("GameCompletedScreen", root);
        ui.GameCompletedScreen = end;
        Text("GameCompletedTitle", end.transform, "Game Over");
        ui.FirstRemotePlayerName = Text("FirstRemotePlayerName", end.transform, "");
        string[] places = { "Second", "Third", "Fourth" };
        // These strings are used as field names by Set, so they must match the fields exactly as
        // they are spelled.
        string[] names = { "SecondRemotePlayerName", "ThirdtRemotePlayerName", "FourthRemotePlayerName" };
        for (int i = 0; i < 3; i++)
        {
            GameObject place = Object(places[i] + "PlayerPanel", end.transform);
            Set(ui, places[i] + "PlayerPanel", place);
            Set(ui, names[i], Text(names[i], place.transform, ""));
        }
        LudoEndGameUI endGame = Add<LudoEndGameUI>("LudoEndGameUI", end.transform);
        Button home = Add<Button>("HomeButton", end.transform);
        Text("HomeText", home.transform, "Home");
        Set(endGame, "HomeButton", home);
        // Every UI reference still unset gets a placeholder under the end screen.
        Fill(ui, end.transform);
    }

    static void BuildMessages(Transform root)
    {
        LudoUtility utility = Add<LudoUtility>("LudoUtility", root);
        utility.FadeMessage = Add<LudoFaderMessage>("FaderMessage", root);
        utility.FaderMessageText = Text("FaderMessageText", utility.FadeMessage.transform, "");
        // The persistent message box starts inactive; the fader message starts active.
        utility.PersistentMessageBox = Object("PersistentMessageBox", root, false);
        utility.PersistentMessageText = Text("PersistentMessageText", utility.PersistentMessageBox.transform, "");
    }

    static void BuildPause(Transform root)
    {
        LudoPause pause = Add<LudoPause>("LudoPause", root);
        pause.PauseButton = Add<Button>("PauseButton", root);
        pause.PausePanel = Object("PausePanel", root);
        // AnimationsHandler records the panel's anchored position in its Awake, once the root is
        // activated.
        pause.PausePanel.AddComponent<AnimationsHandler>();
        Transform panel = pause.PausePanel.transform;
        Text("PauseTitle", panel, "Paused");
        pause.LeaveWarning = Object("LeaveWarning", panel);
        Text("LeaveWarningText", pause.LeaveWarning.transform, "Leave the game?");
        pause.ConfirmLeave = Add<Button>("ConfirmLeave", pause.LeaveWarning.transform);
        pause.DenyLeave = Add<Button>("DenyLeave", pause.LeaveWarning.transform);
        pause.Vibrations = Add<Button>("Vibrations", panel);
        // The field name is looked up as it is spelled.
        Set(pause, "VibraionsStatus", Text("VibraionsStatus", pause.Vibrations.transform, ""));
        // Pause references still unset get placeholders under the pause panel.
        Fill(pause, panel);
    }
}
