/*
 * The host's part: it registers the two scenes, loads the menu, and turns typed commands into what
 * the missing menu, the remote players and a person at the screen would do.
 */
using System;
using System.Linq;
using System.Text;
using Ludo;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Both hosts are reset before Unity's random generator is seeded, so a run with the same seed
    /// repeats the same random sequence. Both scenes are registered by name before the menu is
    /// loaded, and two frames pass before the first command is read.
    /// </summary>
    public static void Start(int seed)
    {
        EngineHost.Reset();
        PhotonServer.Reset();
        UnityEngine.Random.InitState(seed);
        SceneManager.RegisterScene(MenuScene.Name, MenuScene.Build);
        SceneManager.RegisterScene(App.GameUtility.SCENE_LUDO, LudoScene.Build);
        SceneManager.LoadScene(MenuScene.Name, LoadSceneMode.Single);
        EngineHost.Frame();
        EngineHost.Frame();
    }

    /// <summary>
    /// Runs one command line; what it answers besides the game's own log is returned.
    /// </summary>
    public static string Execute(string line)
    {
        // Runs of spaces collapse into one separator, and a blank or all-space line returns an
        // empty answer.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // rest is everything after the first word, with its inner spaces kept, so "click Home
        // Button" looks for "Home Button".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            // A word with no case falls through to the "Unknown command" answer. A missing
            // argument throws IndexOutOfRangeException on words[n], so "online" on its own answers
            // "Missing a value: online".
            switch (words[0])
            {
                case "local":
                case "bots":
                    // The mode and seat count are stored before the Ludo scene loads, so it can
                    // read them. It loads additively, so the menu scene stays loaded.
                    GameManager.SetGameType(words[0] == "local" ? E_GameType.PlayLocal : E_GameType.PlayBots);
                    GameManager.LocalMaxPlayers = int.Parse(words[1]);
                    SceneManager.LoadScene(App.GameUtility.SCENE_LUDO, LoadSceneMode.Additive);
                    return "";
                case "online":
                    GamesMatchmaking.SearchOnlineGame(int.Parse(words[1]));
                    return "";
                case "create":
                    // The code comes before the count: "create ABC 4" calls CreateNewLobby(4,
                    // "ABC").
                    GamesMatchmaking.CreateNewLobby(int.Parse(words[2]), words[1]);
                    return "";
                case "join":
                    GamesMatchmaking.SearchGameWithCode(int.Parse(words[2]), words[1]);
                    return "";
                case "remote":
                    // The third word is optional; without it, null is passed.
                    return PhotonServer.RemoteJoin(words[1], words.Length > 2 ? words[2] : null) == null ? "Nobody joined." : "";
                case "leave":
                    return PhotonServer.RemoteLeave(words[1]) ? "" : "No remote player " + words[1] + ".";
                case "click":
                    return EngineHost.Click(rest) ? "" : "Nothing to click named " + rest + ".";
                case "slide":
                    GameObject slider = EngineHost.Find(words[1]);
                    if (slider == null || slider.GetComponent<Slider>() == null) return "No slider named " + words[1] + ".";
                    slider.GetComponent<Slider>().value = float.Parse(words[2]);
                    return "";
                case "focus":
                    EngineHost.Focus(words[1] == "on");
                    return "";
                case "pref":
                    // A value that parses as an int is stored with SetInt and anything else with
                    // SetString, so "pref Sound 1" stores the int 1.
                    if (int.TryParse(words[2], out int number)) PlayerPrefs.SetInt(words[1], number);
                    else PlayerPrefs.SetString(words[1], words[2]);
                    return "";
                case "wait":
                    EngineHost.Run(float.Parse(words[1]));
                    return "";
                case "show":
                    return Show();
            }
        }
        catch (IndexOutOfRangeException)
        {
            return "Missing a value: " + line;
        }
        catch (FormatException)
        {
            // Thrown by int.Parse or float.Parse on a word that is not a number.
            return "Not a number: " + line;
        }
        return "Unknown command: " + words[0];
    }

    /// <summary>
    /// What a player would see: the scenes, the game's state and turn, the texts on screen, the dice
    /// faces, the sliders, and the square each pawn stands on.
    /// </summary>
    public static string Show()
    {
        StringBuilder show = new StringBuilder();
        show.AppendLine("Scenes: " + string.Join(", ", EngineHost.LoadedScenes));
        show.AppendLine("Music: " + (SoundsManager.Instance && SoundsManager.Instance.MusicSource.isPlaying ? "playing" : "off"));
        if (LudoGameManager.Instance)
        {
            LudoGameManager game = LudoGameManager.Instance;
            // The turn part is added only while there is a current player.
            show.AppendLine("Game: " + game.CurrentGameState + (game.CurrentPlayerTurn ? ", turn: " + game.CurrentPlayerTurn.PlayerName + " (" + game.CurrentPlayerTurn.GetTeamColor() + ")" : ""));
        }
        // Only objects that are active in the hierarchy and not under a hidden canvas are listed.
        foreach (GameObject obj in EngineHost.AllObjects.Where(o => o.activeInHierarchy && !Hidden(o)))
        {
            TextMeshProUGUI text = obj.GetComponent<TextMeshProUGUI>();
            if (text && !string.IsNullOrEmpty(text.text)) show.AppendLine(obj.name + ": " + text.text.Replace("\n", " "));
            // A die shows the name of its current sprite, or "-" when it has none.
            if (obj.GetComponent<Dice>()) show.AppendLine(obj.name + ": " + (obj.GetComponent<Image>().sprite ? obj.GetComponent<Image>().sprite.name : "-"));
            if (obj.GetComponent<Slider>()) show.AppendLine(obj.name + ": " + obj.GetComponent<Slider>().value);
            if (obj.GetComponent<Pawns>()) show.AppendLine(obj.name + ": " + Square(obj.GetComponent<Pawns>()));
        }
        // TrimEnd drops the newline left by the last AppendLine.
        return show.ToString().TrimEnd();
    }

    /// <summary>
    /// A pawn parented to a Player object is not on a square: it reads "moving" if initialized and
    /// "spawn" if not. Otherwise the answer is the name of its parent square.
    /// </summary>
    static string Square(Pawns pawn)
    {
        Transform parent = pawn.transform.parent;
        if (parent.GetComponent<Player>()) return pawn.IsInitialized ? "moving" : "spawn";
        return parent.gameObject.name;
    }

    // Under a disabled Canvas or a faded-out CanvasGroup nothing is drawn.
    static bool Hidden(GameObject obj)
    {
        // The walk starts at the object itself. Alpha is compared exactly, so a group at 0.01
        // still counts as shown.
        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas && !canvas.enabled) return true;
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group && group.alpha == 0) return true;
        }
        return false;
    }
}
