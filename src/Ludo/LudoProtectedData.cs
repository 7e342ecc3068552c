/*
 * Keeps the per-seat game record for up to four players in fixed numbered fields: each seat's
 * player id, pawns finished, score and lives. A constructor chooses how many seats are filled,
 * giving each filled seat a zero score, zero pawns finished and three lives. Every other method
 * finds a Player's seat by comparing its PlayerId with the stored ids in seat order 1 to 4, then
 * reads or changes that seat's fields. Add methods accumulate locally, while the Sync methods
 * overwrite a seat with a value received from elsewhere and also push it to the Player object and
 * the UI.
 */
namespace Ludo
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    public class LudoProtectedData
    {

        // Players connected to this session
        [SerializeField] int NoOfConnectedPlayers;
        /// <summary>
        /// Seat ids are the keys every lookup matches against; seats the constructor does not fill
        /// stay null, so only a Player whose PlayerId is null could match them.
        /// </summary>
        [SerializeField] string player1Id;
        [SerializeField] string player2Id;
        [SerializeField] string player3Id;
        [SerializeField] string player4Id;

        // Players Pawns finished
        [SerializeField] int Player1PawnsFinished;
        [SerializeField] int Player2PawnsFinished;
        [SerializeField] int Player3PawnsFinished;
        [SerializeField] int Player4PawnsFinished;

        // Player scores
        [SerializeField] int Player1Score;
        [SerializeField] int Player2Score;
        [SerializeField] int Player3Score;
        [SerializeField] int Player4Score;

        /// <summary>
        /// Lives start at 3 for each filled seat and drop by one per PlayerSkippedTurn, with no
        /// lower bound in this class.
        /// </summary>
        [SerializeField] int Player1Lives;
        [SerializeField] int Player2Lives;
        [SerializeField] int Player3Lives;
        [SerializeField] int Player4Lives;

        // Solo game
        public LudoProtectedData(string p1ID)
        {
            // Initializing Player Id
            player1Id = p1ID;

            // Initializing Player Pawns Finished
            Player1PawnsFinished = 0;

            // Initializing Player Scores
            Player1Score = 0;

            //Initializing Player Lives;
            Player1Lives = 3;

            NoOfConnectedPlayers = 1;
        }

        // Two Player Game
        public LudoProtectedData(string p1ID, string p2ID)
        {
            // Initializing Player Id
            player1Id = p1ID;
            // Initializing Player Pawns Finished
            Player1PawnsFinished = 0;
            // Initializing Player Scores
            Player1Score = 0;
            //Initializing Player Lives;
            Player1Lives = 3;

            // Initializing Player Id
            player2Id = p2ID;
            // Initializing Player Pawns Finished
            Player2PawnsFinished = 0;
            // Initializing Player Scores
            Player2Score = 0;
            //Initializing Player Lives;
            Player2Lives = 3;

            NoOfConnectedPlayers = 2;
        }

        /// <summary>
        /// Three-player game: fills seats 1 to 3 the same way as the other constructors and leaves
        /// seat 4 at its defaults.
        /// </summary>
        public LudoProtectedData(string p1ID, string p2ID, string p3ID)
        {
            // Initializing Player Id
            player1Id = p1ID;
            // Initializing Player Pawns Finished
            Player1PawnsFinished = 0;
            // Initializing Player Scores
            Player1Score = 0;
            //Initializing Player Lives;
            Player1Lives = 3;

            // Initializing Player Id
            player2Id = p2ID;
            // Initializing Player Pawns Finished
            Player2PawnsFinished = 0;
            // Initializing Player Scores
            Player2Score = 0;
            //Initializing Player Lives;
            Player2Lives = 3;

            // Initializing Player Id
            player3Id = p3ID;
            // Initializing Player Pawns Finished
            Player3PawnsFinished = 0;
            // Initializing Player Scores
            Player3Score = 0;
            //Initializing Player Lives;
            Player3Lives = 3;

            NoOfConnectedPlayers = 3;
        }

        // Four Player Game
        public LudoProtectedData(string p1ID, string p2ID, string p3ID, string p4ID)
        {
            // Initializing Player Id
            player1Id = p1ID;
            // Initializing Player Pawns Finished
            Player1PawnsFinished = 0;
            // Initializing Player Scores
            Player1Score = 0;
            //Initializing Player Lives;
            Player1Lives = 3;

            // Initializing Player Id
            player2Id = p2ID;
            // Initializing Player Pawns Finished
            Player2PawnsFinished = 0;
            // Initializing Player Scores
            Player2Score = 0;
            //Initializing Player Lives;
            Player2Lives = 3;

            // Initializing Player Id
            player3Id = p3ID;
            // Initializing Player Pawns Finished
            Player3PawnsFinished = 0;
            // Initializing Player Scores
            Player3Score = 0;
            //Initializing Player Lives;
            Player3Lives = 3;

            // Initializing Player Id
            player4Id = p4ID;
            // Initializing Player Pawns Finished
            Player4PawnsFinished = 0;
            // Initializing Player Scores
            Player4Score = 0;
            //Initializing Player Lives;
            Player4Lives = 3;

            NoOfConnectedPlayers = 4;
        }

        /// <summary>
        /// Adds ScoreToAdd to the matched seat's running total and hands the new total to the
        /// Player through SetPlayerScore; the UI is not refreshed here, so callers such as
        /// PathSquare update it themselves. For example a seat at 20 receiving 5 becomes 25 and the
        /// Player is set to 25. A null player or an unmatched id only logs.
        /// </summary>
        public void AddPlayerScore(Player player, int ScoreToAdd)
        {
            if (player == null)
            {
                Debug.Log("Null player found in Protected data while trying to add player score.");
                return;
            }

            // The == operator on strings compares by value, and the else-if chain stops at the
            // first seat whose id matches.
            if (player.PlayerId == player1Id)
            {
                Player1Score += ScoreToAdd;
                player.SetPlayerScore(Player1Score);
            }
            else if (player.PlayerId == player2Id)
            {
                Player2Score += ScoreToAdd;
                player.SetPlayerScore(Player2Score);
            }
            else if (player.PlayerId == player3Id)
            {
                Player3Score += ScoreToAdd;
                player.SetPlayerScore(Player3Score);
            }
            else if (player.PlayerId == player4Id)
            {
                Player4Score += ScoreToAdd;
                player.SetPlayerScore(Player4Score);
            }
            else
            {
                Debug.Log("Player not found");
            }

        }

        /// <summary>
        /// Returns the matched seat's score, or 0 when no seat matches, which cannot be told apart
        /// from a real score of 0. Unlike the methods around it, it has no null check on the
        /// player.
        /// </summary>
        public int GetPlayerScore(Player player)
        {
            if (player.PlayerId.Equals(player1Id))
            {
                return Player1Score;
            }
            else if (player.PlayerId.Equals(player2Id))
            {
                return Player2Score;
            }
            else if (player.PlayerId.Equals(player3Id))
            {
                return Player3Score;
            }
            else if (player.PlayerId.Equals(player4Id))
            {
                return Player4Score;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Overwrites the matched seat's score with the given value rather than adding to it, then
        /// updates the Player and the on-screen score; an unmatched id does nothing and logs
        /// nothing.
        /// </summary>
        public void SyncPlayersScore(Player player, int score)
        {
            if (player == null)
            {
                Debug.Log("Null player found in Protected data while trying to add player score.");
                return;
            }

            if (player.PlayerId == player1Id)
            {
                Player1Score = score;
                player.SetPlayerScore(Player1Score);
                LudoUIManager.Instance.UpdatePlayerScore(player);
            }
            else if (player.PlayerId == player2Id)
            {
                Player2Score = score;
                player.SetPlayerScore(Player2Score);
                LudoUIManager.Instance.UpdatePlayerScore(player);
            }
            else if (player.PlayerId == player3Id)
            {
                Player3Score = score;
                player.SetPlayerScore(Player3Score);
                LudoUIManager.Instance.UpdatePlayerScore(player);
            }
            else if (player.PlayerId == player4Id)
            {
                Player4Score = score;
                player.SetPlayerScore(Player4Score);
                LudoUIManager.Instance.UpdatePlayerScore(player);
            }
        }

        /// <summary>
        /// Takes one life from the matched seat and logs the remainder; the log labels seats 1 to 4
        /// as Red, Green, Yellow and Blue. From the starting 3, three skips bring the seat to 0 and
        /// a fourth to -1.
        /// </summary>
        internal void PlayerSkippedTurn(Player player)
        {
            if (player.PlayerId == player1Id)
            {
                Player1Lives -= 1;
                Debug.Log("Red Lives remainging: " + Player1Lives);
            }
            else if (player.PlayerId == player2Id)
            {
                Player2Lives -= 1;
                Debug.Log("Green Lives remainging: " + Player2Lives);
            }
            else if (player.PlayerId == player3Id)
            {
                Player3Lives -= 1;
                Debug.Log("YEllow Lives remainging: " + Player3Lives);
            }
            else if (player.PlayerId == player4Id)
            {
                Player4Lives -= 1;
                Debug.Log("Blue Lives remainging: " + Player4Lives);
            }
            else
            {
                Debug.Log("Player id was not matched in LudoProtectedData");
            }
        }

        /// <summary>
        /// Returns the matched seat's lives or -1 when no seat matches, so a caller can tell a
        /// missing player apart from one with zero lives.
        /// </summary>
        internal int GetPlayerLives(Player player)
        {
            if (player.PlayerId == player1Id)
            {
                return (Player1Lives);
            }

            if (player.PlayerId == player2Id)
            {
                return (Player2Lives);
            }

            if (player.PlayerId == player3Id)
            {
                return (Player3Lives);
            }

            if (player.PlayerId == player4Id)
            {
                return (Player4Lives);
            }
            Debug.Log("Player id was not matched in LudoProtectedData");
            return -1;
        }

        /// <summary>
        /// Overwrites the matched seat's lives, the Player's Lives field and the on-screen lives
        /// with the same received value; a null player logs and an unmatched id is ignored.
        /// </summary>
        internal void SyncPlayerLives(Player player, int Lives)
        {
            Debug.Log("Syncing player Lives");
            if (player == null)
            {
                Debug.Log("Null player found in Protected data while trying to add player score.");
                return;
            }

            if (player.PlayerId == player1Id)
            {
                Player1Lives = Lives;
                player.Lives = Lives;
                LudoUIManager.Instance.UpdatePlayerLives(player.PlayerId, Lives);
            }
            else if (player.PlayerId == player2Id)
            {
                Player2Lives = Lives;
                player.Lives = Lives;
                LudoUIManager.Instance.UpdatePlayerLives(player.PlayerId, Lives);
            }
            else if (player.PlayerId == player3Id)
            {
                Player3Lives = Lives;
                player.Lives = Lives;
                LudoUIManager.Instance.UpdatePlayerLives(player.PlayerId, Lives);
            }
            else if (player.PlayerId == player4Id)
            {
                Player4Lives = Lives;
                player.Lives = Lives;
                LudoUIManager.Instance.UpdatePlayerLives(player.PlayerId, Lives);
            }
        }

        /// <summary>
        /// Logs and returns the seat count chosen by the constructor.
        /// </summary>
        public int GetNoOfPlayers()
        {
            Debug.Log(NoOfConnectedPlayers);
            return NoOfConnectedPlayers;
        }


        /// <summary>
        /// Uses separate if checks rather than an else-if chain, so every seat whose id equals the
        /// PlayerId is incremented; the Player's own counter is then incremented whether or not any
        /// seat matched.
        /// </summary>
        public void AddPawnFinishedForPlayer(Player player)
        {
            if (player.PlayerId == player1Id)
            {
                Player1PawnsFinished += 1;
            }
            if (player.PlayerId == player2Id)
            {
                Player2PawnsFinished += 1;
            }
            if (player.PlayerId == player3Id)
            {
                Player3PawnsFinished += 1;
            }
            if (player.PlayerId == player4Id)
            {
                Player4PawnsFinished += 1;
            }
            player.AddNumberOfPawnsFinished();
        }

        /// <summary>
        /// Returns the matched seat's finished-pawn count, or -1000 when no seat matches.
        /// </summary>
        public int GetPlayerPawnsFinished(Player player)
        {
            if (player.PlayerId == player1Id)
            {
                return (Player1PawnsFinished);
            }
            if (player.PlayerId == player2Id)
            {
                return (Player2PawnsFinished);
            }
            if (player.PlayerId == player3Id)
            {
                return (Player3PawnsFinished);
            }
            if (player.PlayerId == player4Id)
            {
                return (Player4PawnsFinished);
            }
            return -1000;
        }

        /// <summary>
        /// Returns the game manager's players sorted by CurrentScore from highest to lowest;
        /// OrderByDescending is stable, so tied players keep their original list order.
        /// </summary>
        public List<Player> OnGameTimeCompleted(List<Player> Players)
        {
            return LudoGameManager.Instance.Players.OrderByDescending(x => x.CurrentScore).ToList();
        }

        /// <summary>
        /// Logs a single winner by team color or a tie with the number of players, and returns the
        /// same list unchanged.
        /// </summary>
        List<Player> GameCompleted(List<Player> WinningPlayers)
        {
            if (WinningPlayers.Count == 1)
            {
                Debug.Log($"ProtectedData: {WinningPlayers[0].GetTeamColor()} player wins.");
            }
            else
            {
                Debug.Log($"ProtectedData: Game Tied for {WinningPlayers.Count} players.");
            }
            return WinningPlayers;
        }
    }
}
