/*
 * Keeps the roster of players for a Ludo match and hands score, lives, finished-pawn and
 * skipped-turn bookkeeping to a LudoProtectedData object built from the players' ids. Each
 * constructor, taking one to four players, fills Players with the local player first and then
 * creates ProtectedData. The id-based sync methods look a player up in Players before forwarding.
 * Dice values come from Unity's random generator.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Ludo
{
    public class LudoGameDataManager
    {        
        /// <summary>
        /// The local player sits at index 0 and the remotes follow in argument order. The sync
        /// methods search this list by id.
        /// </summary>
        public List<Player> Players;
        private readonly Player LocalPlayer;
        /// <summary>
        /// Only the two-player constructor sets this. RemotePlayers is set only by the three- and
        /// four-player constructors, so at most one of the two is non-null.
        /// </summary>
        private readonly Player RemotePlayer;
        private readonly Player[] RemotePlayers;    

        [SerializeField]
        LudoProtectedData ProtectedData;

        //******************constructors*********
        public LudoGameDataManager(Player Local)
        {
            Players = new List<Player>();            
            Players.Add(Local);
            LocalPlayer = Local;
            ProtectedData = new LudoProtectedData(Local.PlayerId);            
        }

        public LudoGameDataManager(Player Local,Player Remote)
        {
            Players = new List<Player>();
            // If either player is missing, the constructor returns here with Players empty and
            // ProtectedData unassigned.
            if (Remote == null || Local == null)
            {
                return;
            }

            if(Players == null)
            {
                Debug.Log("Null");
                return;
            }
            Players.Add(Local);
            Players.Add(Remote);            
            LocalPlayer = Local;
            RemotePlayer = Remote;            
            ProtectedData = new LudoProtectedData(LocalPlayer.PlayerId,RemotePlayer.PlayerId);
        }

        public LudoGameDataManager(Player Local, Player Remote1, Player Remote2)
        {
            Players = new List<Player>();
            Players.Add(Local);
            Players.Add(Remote1);
            Players.Add(Remote2);
            
            RemotePlayers = new Player[2];
            LocalPlayer = Local;
            RemotePlayers[0] = Remote1;
            RemotePlayers[1] = Remote2;
            // The ids reach LudoProtectedData in Players order, local first, as in the other
            // constructors.
            ProtectedData = new LudoProtectedData(Players[0].PlayerId, Players[1].PlayerId, Players[2].PlayerId);
        }

        public LudoGameDataManager(Player Local, Player Remote1, Player Remote2,Player Remote3)
        {
            Players = new List<Player>();
            Players.Add(Local);
            Players.Add(Remote1);
            Players.Add(Remote2);
            Players.Add(Remote3);

            RemotePlayers = new Player[3];
            LocalPlayer = Local;
            RemotePlayers[0] = Remote1;
            RemotePlayers[1] = Remote2;
            RemotePlayers[2] = Remote3;
            ProtectedData = new LudoProtectedData(Players[0].PlayerId, Players[1].PlayerId, Players[2].PlayerId,Players[3].PlayerId);
        }

        //***********protected data************

        public void AddPlayerScore(Player player, int ScoreToAdd)
        {                   
            ProtectedData.AddPlayerScore(player, ScoreToAdd);
        }

        public int GetPlayerScores(Player player)
        {
            return ProtectedData.GetPlayerScore(player);
        }

        public void SyncPlayerScore(int Score, string id)
        {
            // This is a linear search. Only the first player whose PlayerId equals id is updated,
            // and an unknown id changes nothing.
            foreach(Player p in Players)
            {
                if(p.PlayerId == id)
                {
                    ProtectedData.SyncPlayersScore(p, Score);
                    return;
                }
            }
        }

        public int GetPlayerPawnsFinished(Player player)
        {
            return ProtectedData.GetPlayerPawnsFinished(player);
        }

        public void AddPlayerNoOfPawnsFinished(Player player)
        {
            ProtectedData.AddPawnFinishedForPlayer(player);
        }

        public void PlayerSkippedTurn(Player player)
        {
            ProtectedData.PlayerSkippedTurn(player);
        }

        public int GetLivesRemainging(Player player)
        {
            return ProtectedData.GetPlayerLives(player);
        }

        public void SyncPlayerLives(int Lives, string id)
        {
            // The lookup works the same way as in SyncPlayerScore, but it sets lives instead of
            // score.
            foreach(Player p in Players)
            {
                if (p.PlayerId == id)
                {
                    ProtectedData.SyncPlayerLives(p, Lives);
                    return;
                }
            }
        }

        public List<Player> GetWinnerPlayers()
        {
            // The whole roster is passed, so the result is drawn from every player in Players.
            return ProtectedData.OnGameTimeCompleted(Players);
        }

        public int GetDiceRandom()
        {
            // The integer overload excludes its upper bound, so results run from 1 to 6.
            return UnityEngine.Random.Range(1, 7);
        }

        public int GetNoOfPlayersConnected()
        {
            return ProtectedData.GetNoOfPlayers();                
        }
    }
}
