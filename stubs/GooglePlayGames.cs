// Stand-in for the Google Play Games plugin (GooglePlayGames, .BasicApi, .BasicApi.Multiplayer):
// sign-in and real-time rooms. The game's server is not rebuilt: sign-in succeeds with a local
// user; a quick game, an invitation or an inbox accept makes a room of this player and one
// opponent, in the seat the host chose, and reports setup progress and OnRoomConnected(true);
// as the plugin does, the room's callbacks come on the game thread a frame later.
// Every message sent is recorded, the host hands in the opponent's messages and departure, and
// achievements keep their progress: once initialised, the platform instance is kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    /// <summary>Runs the plugin's callbacks in the Update of a kept object, once a whole frame has
    /// passed since they arose (the server's answer is never immediate).</summary>
    internal class PlayGamesHelperObject : MonoBehaviour
    {
        static PlayGamesHelperObject instance;
        static readonly List<(int frame, Action action)> queue = new List<(int, Action)>();

        internal static void RunOnGameThread(Action action)
        {
            if (instance == null)
            {
                queue.Clear();
                var go = new GameObject("PlayGamesHelperObject");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PlayGamesHelperObject>();
            }
            queue.Add((Time.frameCount, action));
        }

        void Update()
        {
            var due = queue.Where(q => q.frame + 1 < Time.frameCount).ToList();
            queue.RemoveAll(q => q.frame + 1 < Time.frameCount);
            foreach (var q in due)
            {
                try { q.action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }

        public ILocalUser localUser { get; } = new LocalUser();
        public RealTimeMultiplayerClient RealTime { get; } = new RealTimeMultiplayerClient();
        /// <summary>Progress per achievement id: percent reported, or steps incremented.</summary>
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        /// <summary>Once there is an instance, it is kept.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance ??= new PlayGamesPlatform();
        /// <summary>Host side: a fresh start of the app, with a server of its own.</summary>
        public static void Restart() => instance = null;
        public static PlayGamesPlatform Activate() => Instance;

        public void ShowAchievementsUI() => Debug.Log("PlayGames: achievements UI");

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Achievements[achievementID] = progress;
            callback(true);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Achievements.TryGetValue(achievementID, out double v);
            Achievements[achievementID] = v + steps;
            callback(true);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant
    {
        public string ParticipantId { get; }
        public Participant(string id) { ParticipantId = id; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class RealTimeMultiplayerClient
    {
        /// <summary>Host side: the seat (0 or 1) this player takes in the next room.</summary>
        public static int Seat;
        /// <summary>Every message this player sent, in order.</summary>
        public readonly List<byte[]> Sent = new List<byte[]>();
        RealTimeMultiplayerListener listener;
        List<Participant> room = new List<Participant>();
        Participant self, opponent;

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) => Connect(listener);
        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) => Connect(listener);
        public void AcceptFromInbox(RealTimeMultiplayerListener listener) => Connect(listener);
        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener) => Connect(listener);

        void Connect(RealTimeMultiplayerListener l)
        {
            listener = l;
            self = new Participant("p_self");
            opponent = new Participant("p_opponent");
            room = Seat == 0 ? new List<Participant> { self, opponent } : new List<Participant> { opponent, self };
            PlayGamesHelperObject.RunOnGameThread(() => l.OnRoomSetupProgress(20));
            PlayGamesHelperObject.RunOnGameThread(() => l.OnPeersConnected(new[] { opponent.ParticipantId }));
            PlayGamesHelperObject.RunOnGameThread(() => l.OnRoomConnected(true));
        }

        public void ShowWaitingRoomUI() => Debug.Log("PlayGames: waiting room UI");
        public Participant GetSelf() => self;
        public Participant GetParticipant(string participantId) => room.FirstOrDefault(p => p.ParticipantId == participantId);
        public List<Participant> GetConnectedParticipants() => room.ToList();
        public void SendMessageToAll(bool reliable, byte[] data) => Sent.Add(data.ToArray());

        public void LeaveRoom()
        {
            var l = listener;
            listener = null;
            room = new List<Participant>();
            if (l != null) PlayGamesHelperObject.RunOnGameThread(l.OnLeftRoom);
        }

        /// <summary>Host side: a message from the opponent.</summary>
        public void Receive(byte[] data) => listener?.OnRealTimeMessageReceived(true, opponent.ParticipantId, data);

        /// <summary>Host side: the opponent drops out of the room.</summary>
        public void OpponentLeaves()
        {
            room.Remove(opponent);
            listener?.OnPeersDisconnected(new[] { opponent.ParticipantId });
        }
    }
}
