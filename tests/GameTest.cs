using System.Linq;
using Ludo;
using TMPro;
using UnityEngine;
using Xunit;

// The engine and the Photon server are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does, with the menu scene loaded and connected.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.FrameStep = 1f / 30;
        Host.Start(1);
    }

    protected static LudoGameManager Game => LudoGameManager.Instance;

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Assert.Equal("", Host.Execute(line));
    }

    protected static GameObject Find(string name) => EngineHost.Find(name);

    protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    protected static Pawns Pawn(string name) => EngineHost.AllObjects.First(o => o.name == name).GetComponent<Pawns>();

    protected static string Square(string pawn) => Pawn(pawn).transform.parent.gameObject.name;

    /// <summary>
    /// Seeds Random so that the next roll of a die gives that value.
    /// </summary>
    protected static void NextRoll(int value)
    {
        for (int seed = 0; ; seed++)
        {
            Random.InitState(seed);
            if (Random.Range(1, 7) != value) continue;
            Random.InitState(seed);
            return;
        }
    }

    protected static void Roll(int value, string die = "RedPlayerDice")
    {
        NextRoll(value);
        Run("click " + die, "wait 2");
    }

    /// <summary>
    /// Moves a pawn as a move announced through NetCode does, and waits for its walk to end.
    /// </summary>
    protected static void Move(Player player, int pawn, int steps)
    {
        NetCode.Instance.OnPawnMovedRemoteEvent(new object[] { pawn, steps, player.PlayerId });
        Run("wait " + (0.3f * steps + 1));
    }

    protected static void StartLocal(int players)
    {
        Run("local " + players, "wait 3.5");
        Assert.Equal(LudoGameManager.GameState.TurnRollingDice, Game.CurrentGameState);
    }

    protected static void StartOnline(params string[] remotes)
    {
        Run("online " + (remotes.Length + 1), "wait 0.1");
        foreach (string remote in remotes) Run("remote " + remote, "wait 0.1");
        Run("wait 7.5");
    }
}
