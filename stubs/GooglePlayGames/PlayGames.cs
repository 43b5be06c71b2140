// Stand-in for the Google Play Games plug-in and service: sign-in, achievements, leaderboard and
// real-time rooms. There is no service and there are no other phones here: the host plays the other
// participants (joins them, delivers their messages and invitations) and reads what the game sent.
// It keeps achievement progress and the best leaderboard score so a run can show them.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Player
	{
		public readonly string DisplayName;
		public readonly string PlayerId;
		public Player(string displayName, string playerId) { DisplayName = displayName; PlayerId = playerId; }
	}

	public class Participant
	{
		public enum ParticipantStatus { NotInvitedYet, Invited, Joined, Declined, Left, Finished, Unresponsive, Unknown }
		public string DisplayName { get; private set; }
		public string ParticipantId { get; private set; }
		public ParticipantStatus Status { get; private set; }
		public Player Player { get; private set; }
		public bool IsAutomatch { get; private set; }
		public Participant(string displayName, string participantId, ParticipantStatus status, Player player, bool isAutomatch)
		{
			DisplayName = displayName; ParticipantId = participantId; Status = status; Player = player; IsAutomatch = isAutomatch;
		}
	}

	public class Invitation
	{
		public enum InvType { RealTime, TurnBased, Unknown }
		public InvType InvitationType { get; private set; }
		public string InvitationId { get; private set; }
		public Participant Inviter { get; private set; }
		public int Variant { get; private set; }
		public Invitation(InvType invType, string invId, Participant inviter, int variant)
		{
			InvitationType = invType; InvitationId = invId; Inviter = inviter; Variant = variant;
		}
	}

	public class TurnBasedMatch
	{
		public string MatchId { get; private set; }
		public TurnBasedMatch(string matchId) { MatchId = matchId; }
	}

	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class RealTimeClient
	{
		/// <summary>One message the game sent: to is null for "to all".</summary>
		public class Sent { public bool reliable; public string to; public byte[] data; }

		readonly PlayGamesPlatform platform;
		RealTimeMultiplayerListener listener;
		readonly List<Participant> room = new List<Participant>();
		bool connected;

		/// <summary>What the game last asked for ("QuickMatch", "Invite", "Inbox" or "Accept <id>"), and its variant.</summary>
		public string request;
		public int variant;
		public int maxOpponents;
		public readonly List<Sent> sent = new List<Sent>();

		internal RealTimeClient(PlayGamesPlatform platform) { this.platform = platform; }

		void Ask(string what, uint maxOpp, uint var, RealTimeMultiplayerListener l)
		{
			request = what; maxOpponents = (int)maxOpp; variant = (int)var; listener = l;
			room.Clear(); connected = false;
			l.OnRoomSetupProgress(0f);
		}
		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) { Ask("QuickMatch", maxOpponents, variant, l); }
		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) { Ask("Invite", maxOpponents, variant, l); }
		public void AcceptFromInbox(RealTimeMultiplayerListener l) { Ask("Inbox", 3, 0, l); }
		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener l) { Ask("Accept " + invitationId, 3, 0, l); }

		public void LeaveRoom()
		{
			bool was = listener != null;
			room.Clear(); connected = false; request = null;
			RealTimeMultiplayerListener l = listener;
			listener = null;
			if (was) l.OnLeftRoom();
		}
		public bool IsRoomConnected() { return connected; }
		/// <summary>Sorted by participant id, so every phone sees the same order.</summary>
		public List<Participant> GetConnectedParticipants()
		{
			List<Participant> list = new List<Participant>(room);
			list.Sort((a, b) => string.CompareOrdinal(a.ParticipantId, b.ParticipantId));
			return list;
		}
		public Participant GetSelf() { return platform.self; }
		public void SendMessageToAll(bool reliable, byte[] data) { sent.Add(new Sent { reliable = reliable, data = data }); }
		public void SendMessage(bool reliable, string participantId, byte[] data) { sent.Add(new Sent { reliable = reliable, to = participantId, data = data }); }

		// ---- the host's side: the other phones and the service ----
		/// <summary>The others join; the room connects with the game's own participant in it.</summary>
		public void Connect(params Participant[] others)
		{
			room.Clear();
			room.Add(platform.self);
			room.AddRange(others);
			connected = true;
			listener.OnRoomSetupProgress(100f);
			listener.OnRoomConnected(true);
		}
		public void Fail() { RealTimeMultiplayerListener l = listener; connected = false; l.OnRoomConnected(false); }
		public void Deliver(string senderId, bool reliable, byte[] data) { listener.OnRealTimeMessageReceived(reliable, senderId, data); }
		public void Disconnect(params string[] participantIds)
		{
			room.RemoveAll(p => Array.IndexOf(participantIds, p.ParticipantId) >= 0);
			listener.OnPeersDisconnected(participantIds);
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }
		static PlayGamesPlatform() { Reset(); }
		/// <summary>A fresh service: signed out, no progress, no room.</summary>
		public static void Reset() { Instance = new PlayGamesPlatform(); }

		bool signedIn;
		InvitationReceivedDelegate invitationHandler;
		public Participant self = new Participant("Me", "p_me", Participant.ParticipantStatus.Joined, new Player("Me", "player_me"), false);
		public readonly RealTimeClient RealTime;
		public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
		public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		/// <summary>The service screens the game opened, in order ("Achievements", "Leaderboard").</summary>
		public readonly List<string> screens = new List<string>();

		PlayGamesPlatform() { RealTime = new RealTimeClient(this); }

		public void Authenticate(Action<bool> callback) { signedIn = true; callback(true); }
		public bool IsAuthenticated() { return signedIn; }
		/// <summary>The screen's content, each achievement with its steps, goes to the host's output.</summary>
		public void ShowAchievementsUI()
		{
			screens.Add("Achievements");
			Console.WriteLine("Achievements: " + string.Join(", ", achievementSteps.Select(a => a.Key + " " + a.Value)));
		}
		public void ShowLeaderboardUI() { screens.Add("Leaderboard"); }
		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			int n;
			achievementSteps.TryGetValue(achievementId, out n);
			achievementSteps[achievementId] = n + steps;
			callback(signedIn);
		}
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!bestScores.TryGetValue(board, out best) || score > best) bestScores[board] = score;
			callback(signedIn);
		}
		public void RegisterInvitationDelegate(InvitationReceivedDelegate handler) { invitationHandler = handler; }

		/// <summary>The host's side: an invitation arrives from another phone.</summary>
		public void DeliverInvitation(Invitation invitation) { if (invitationHandler != null) invitationHandler(invitation, false); }
	}
}
