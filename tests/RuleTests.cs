/*
 * Checks the game rules by placing pawns directly with Move, which feeds a remote move event and
 * waits 0.3 s per step plus 1 s, and then querying LudoAI, board squares and players. Move takes
 * 1-based pawn numbers. A first move of 6 brings a pawn onto Square 0, so Move(p, 1, 6) then
 * Move(p, 1, n) leaves it n squares along its path, and a further 56 reaches home. The online
 * tests use the same room commands as the job tests and check seating, random matching and
 * leaving.
 */
using System.Collections.Generic;
using Ludo;
using Photon.Pun;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// With every pawn in spawn only a six gives moves: none for 5, all four for 6.
    /// </summary>
    [Fact]
    public void LudoAIAllowsAMoveOnlyWithinThePathAndEntryOnASix()
    {
        StartLocal(2);
        Player red = Game.Players[0];
        Pawns first = red.Pawns[0].GetComponent<Pawns>();
        Assert.Empty(LudoAI.HasPlayerAnyMoveablePawns(red, 5));
        Assert.Equal(4, LudoAI.HasPlayerAnyMoveablePawns(red, 6).Count);

        // At 50 steps the pawn can still move 6 (to 56, home) but not 7, which would overshoot.
        // With a 3 it is the only movable pawn, since the others still need a six.
        Move(red, 1, 6);
        Move(red, 1, 50);
        Assert.True(LudoAI.CanMoveThisPawn(first, 6));
        Assert.False(LudoAI.CanMoveThisPawn(first, 7));
        Assert.Equal(new List<Pawns> { first }, LudoAI.HasPlayerAnyMoveablePawns(red, 3));

        // Reaching 56 finishes the pawn; after that it cannot move and no longer counts as
        // initialized.
        Move(red, 1, 6);
        Assert.True(first.GetHasPawnFinished());
        Assert.False(LudoAI.CanMoveThisPawn(first, 1));
        Assert.False(LudoAI.HasInitializedPawns(red));
    }

    [Fact]
    public void LudoAIKillsOnlyOtherColoursOffSafeSquaresAndPrefersAKill()
    {
        StartLocal(2);
        Player red = Game.Players[0], yellow = Game.Players[1];
        // Index 8 of red's path is a star, which protects any colour; index 9 is plain, where only
        // a pawn of another colour can be killed.
        PathSquare star = LudoBoard.Instance.GetRedMovementPath()[8].GetComponent<PathSquare>();
        PathSquare plain = LudoBoard.Instance.GetRedMovementPath()[9].GetComponent<PathSquare>();
        Assert.False(LudoAI.CanKillPawn(star, Player.TeamColor.Yellow, Player.TeamColor.Red));
        Assert.False(LudoAI.CanKillPawn(plain, Player.TeamColor.Red, Player.TeamColor.Red));
        Assert.True(LudoAI.CanKillPawn(plain, Player.TeamColor.Yellow, Player.TeamColor.Red));

        // Yellow's square 4 is Red's square 30.
        Move(yellow, 1, 6);
        // Red pawn 1 ends at 20 and pawn 2 at 25, with yellow on red's 30. A 5 takes pawn 2 to 30
        // and a 10 takes pawn 1 to 30, so each kill picks its pawn; with 3 no kill is in reach and
        // pawn 2 is expected.
        Move(yellow, 1, 4);
        Move(red, 1, 6);
        Move(red, 1, 20);
        Move(red, 2, 6);
        Move(red, 2, 25);
        List<Pawns> both = LudoAI.HasPlayerAnyMoveablePawns(red, 5);
        Assert.Equal(red.Pawns[1].GetComponent<Pawns>(), LudoAI.GetBestPawnToMove(both, 5));
        Assert.Equal(red.Pawns[1].GetComponent<Pawns>(), LudoAI.GetBestPawnToMove(both, 3));
        Assert.Equal(red.Pawns[0].GetComponent<Pawns>(), LudoAI.GetBestPawnToMove(both, 10));
    }

    [Fact]
    public void ARollBelowSixLeavesThePawnsInTheirSpawnAndPassesTheTurn()
    {
        // The parent of a pawn still in spawn is named from "Player", not "Square"; with a 5 and
        // nothing on the board, the turn passes.
        StartLocal(2);
        Roll(5);
        Assert.Equal("Player", Square("Red Pawn 1").Substring(0, 6));
        Assert.False(Pawn("Red Pawn 1").IsInitialized);
        Assert.Equal(Game.Players[1], Game.CurrentPlayerTurn);
    }

    [Fact]
    public void AKillSendsThePawnBackToItsSpawnPointAndKeepsTheTurn()
    {
        StartLocal(2);
        Player red = Game.Players[0], yellow = Game.Players[1];
        Move(yellow, 1, 6);
        Move(yellow, 1, 4);
        Move(red, 1, 6);
        // The turn index is taken before the killing move to show that a kill keeps the turn.
        int turn = Game.CurrentPlayerTurnIndex;
        Move(red, 1, 30);

        Pawns killed = Pawn("Yellow Pawn 1");
        Assert.Equal("Square 30", Square("Red Pawn 1"));
        Assert.False(killed.IsInitialized);
        Assert.Equal(0, killed.MovedSteps);
        Assert.Equal(0, yellow.Pawn1MovedSteps);
        Assert.Equal(LudoBoard.Instance.GetYellowSpawnPoints()[0].GetComponent<RectTransform>().anchoredPosition, killed.GetRectTransform().anchoredPosition);
        Assert.Equal(turn, Game.CurrentPlayerTurnIndex);
        // The score is steps plus a kill bonus: 6 + 30 = 36, plus 20, gives 56, and the 20 also
        // floats over yellow.
        Assert.Equal(6 + 30 + 20, red.CurrentScore);
        Assert.Equal("20", Text("YellowFloatingText"));
    }

    [Fact]
    public void NoKillOnASafeSquare()
    {
        // The same layout as the kill test but at step 8, so both pawns end up sharing star square
        // 34.
        StartLocal(2);
        Player red = Game.Players[0], yellow = Game.Players[1];
        // Yellow's square 8 is Red's square 34, a star.
        Move(yellow, 1, 6);
        Move(yellow, 1, 8);
        Move(red, 1, 6);
        Move(red, 1, 34);
        Assert.Equal("Square 34", Square("Red Pawn 1"));
        Assert.Equal("Square 34", Square("Yellow Pawn 1"));
        Assert.Equal(2, LudoBoard.Instance.GetRedMovementPath()[34].GetComponent<PathSquare>().GetPawnsOnThisSquare().Count);
    }

    [Fact]
    public void FinishedPlayersLeaveTheTurnOrderAndTheGameEndsInFinishingOrder()
    {
        // Three players; each red pawn goes 6 and then 56, reaching its home square, and red
        // leaves the active players. Two 25 s timeouts then show that the turn never returns to
        // red.
        StartLocal(3);
        Player red = Game.Players[0], green = Game.Players[1], yellow = Game.Players[2];
        for (int pawn = 1; pawn <= 4; pawn++)
        {
            Move(red, pawn, 6);
            Move(red, pawn, 56);
        }
        Assert.Equal("Red Home 4", Square("Red Pawn 4"));
        Assert.Equal(4, red.GetNumberOfPawnsFinished());
        Assert.Equal("Pawn has finished!", Text("FaderMessageText"));
        Assert.DoesNotContain(red, Game.ActivePlayers);
        Run("wait 25", "wait 25");
        Assert.NotEqual(red, Game.CurrentPlayerTurn);

        for (int pawn = 1; pawn <= 4; pawn++)
        {
            Move(green, pawn, 6);
            Move(green, pawn, 56);
        }
        // When green also finishes, only one player is left, so the game ends and yellow is placed
        // last; a three-player game shows a third panel but no fourth.
        Assert.Equal(LudoGameManager.GameState.GameFinished, Game.CurrentGameState);
        Assert.Equal(new[] { red, green, yellow }, Game.FinishedPlayers);
        Assert.NotNull(Find("ThirdPlayerPanel"));
        Assert.Null(Find("FourthPlayerPanel"));
    }

    [Fact]
    public void AThirdSixInARowSkipsTheTurn()
    {
        StartLocal(2);
        // The first six enters a pawn at once; the second leaves a choice between the pawn on the
        // board and those in spawn, so the state waits for a pawn click.
        Roll(6);
        Roll(6);
        Assert.Equal(LudoGameManager.GameState.TurnSelectingPawn, Game.CurrentGameState);
        Run("click Red Pawn 1", "wait 2");
        Assert.Equal("Square 6", Square("Red Pawn 1"));
        Assert.Equal(Game.Players[0], Game.CurrentPlayerTurn);

        // A third six in a row moves nothing and passes the turn.
        Roll(6);
        Assert.Equal(Game.Players[1], Game.CurrentPlayerTurn);
        Assert.Equal("Square 6", Square("Red Pawn 1"));
    }

    [Fact]
    public void APawnThatCannotMoveIsRefused()
    {
        StartLocal(2);
        Player red = Game.Players[0];
        Move(red, 1, 6);
        // At 53, a 6 would reach 59, past 56, so clicking this pawn is refused and the state stays
        // on pawn selection; pawn 2 can still enter.
        Move(red, 1, 53);
        Run("wait 26");
        Roll(6);
        Run("click Red Pawn 1");
        Assert.Equal("Cannot move this pawn.", Text("FaderMessageText"));
        Assert.Equal(LudoGameManager.GameState.TurnSelectingPawn, Game.CurrentGameState);
        Run("click Red Pawn 2", "wait 2");
        Assert.Equal("Square 0", Square("Red Pawn 2"));
    }

    [Fact]
    public void ADieRollsOnceATurnAndOnlyForThePlayerWhoseTurnItIs()
    {
        // A second click while the die rolls does not re-roll, so it keeps 3; after the roll, no
        // pawn can move on 3, the turn passes, and the red die no longer takes clicks.
        StartLocal(2);
        NextRoll(3);
        Run("click RedPlayerDice");
        NextRoll(5);
        Run("click RedPlayerDice");
        Assert.Equal(3, Find("RedPlayerDice").GetComponent<Dice>().GetDiceRandom());
        Run("wait 2");
        Assert.Equal("Nothing to click named RedPlayerDice.", Host.Execute("click RedPlayerDice"));
    }

    [Fact]
    public void ProtectedDataKeepsEachPlayersScore()
    {
        StartLocal(2);
        Player red = Game.Players[0], yellow = Game.Players[1];
        // GameDataManager keeps its own tally: 5 and -8 give -3, while yellow.CurrentScore stays
        // 0. SyncPlayerScore writes straight to red's shown score.
        Game.GameDataManager.AddPlayerScore(yellow, 5);
        Game.GameDataManager.AddPlayerScore(yellow, -8);
        Assert.Equal(-3, Game.GameDataManager.GetPlayerScores(yellow));
        Assert.Equal(0, yellow.CurrentScore);
        Assert.Equal(0, Game.GameDataManager.GetPlayerScores(red));
        Game.GameDataManager.SyncPlayerScore(12, red.PlayerId);
        Assert.Equal("12", Text("RedPlayerScore"));
    }

    [Fact]
    public void ARandomJoinFindsOnlyARoomWithTheSameFilters()
    {
        // A three-seat room with a remote member is left behind; "online 2" does not match it and
        // makes a new room, while "online 3" joins it as a non-master second player.
        Run("online 3", "wait 0.1", "remote Bob", "wait 0.1", "click LeaveGameSearchButton", "wait 0.1");
        Run("online 2", "wait 0.1");
        Assert.Equal(1, PhotonNetwork.CurrentRoom.PlayerCount);
        Run("click LeaveGameSearchButton", "wait 0.1", "online 3", "wait 0.1");
        Assert.Equal(2, PhotonNetwork.CurrentRoom.PlayerCount);
        Assert.False(PhotonNetwork.IsMasterClient);
    }

    [Fact]
    public void AnUnknownLobbyCodeShowsThePopup()
    {
        // A missing code leaves the client outside any room, shows the popup and never opens the
        // search canvas.
        Run("join NOPE 2", "wait 0.1");
        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("Room does not exist.\nPlease try again later.", Text("PopupText"));
        Assert.Null(Find("GameSearchCanvas"));
    }

    [Fact]
    public void ARemotePlayerLeavingOnlineLeavesTheOthersPlaying()
    {
        StartOnline("Bob", "Carol");
        Assert.Equal("Bob", Text("GreenPlayerNameText"));
        Assert.Equal("Carol", Text("YellowPlayerNameText"));

        // With three players, one leaving removes that player's panel and leaves two active
        // players with the game still running.
        Run("leave Bob", "wait 0.1");
        Assert.Null(Find("GreenPlayerProfilePanel"));
        Assert.Equal(2, Game.ActivePlayers.Count);
        Assert.NotEqual(LudoGameManager.GameState.GameFinished, Game.CurrentGameState);
        Assert.Equal("Bob has disconnected.", Text("FaderMessageText"));
    }

    [Fact]
    public void AGameThatFillsAfterAPlayerLeftSeatsEveryoneInRoomOrder()
    {
        // A player leaves the full room before the start, and another fills the seat; 8.5 s covers
        // the start delay. Seats follow the room's current members in join order, and the local
        // player at red takes the first turn.
        Run("online 3", "wait 0.3", "remote Ann", "wait 0.3", "remote Ben", "wait 0.3", "leave Ben", "wait 1",
            "remote Cid", "wait 8.5");
        Assert.Equal("You", Text("RedPlayerNameText"));
        Assert.Equal("Ann", Text("GreenPlayerNameText"));
        Assert.Equal("Cid", Text("YellowPlayerNameText"));
        Assert.Equal(Game.LocalPlayer, Game.CurrentPlayerTurn);
        Assert.Equal(LudoGameManager.GameState.TurnRollingDice, Game.CurrentGameState);
    }
}
