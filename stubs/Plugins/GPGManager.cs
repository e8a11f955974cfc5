// Stand-in for the Play Games Services plugin's event manager (GPGManager): the service's answers reach the game
// through these events; the host delivers what the service would send by itself (a quest completed, a reward claimed).
using System;

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action userSignedOutEvent;
	public static event Action<GPGQuest> questCompletedEvent;
	public static event Action<GPGQuestMilestone> questClaimedRewardsForQuestMilestoneEvent;
	public static event Action snapshotListUserRequestedNewSnapshotEvent;
	public static event Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;
	public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
	public static event Action<string> loadSnapshotFailedEvent;

	// Host: the player completed the quest with that id (the service tells the game).
	public static void deliverQuestCompleted(string questId)
	{
		PlayGameServices.calls.Add("(quest completed) " + questId);
		GPGQuest quest = new GPGQuest();
		quest.questId = questId;
		if (questCompletedEvent != null)
		{
			questCompletedEvent(quest);
		}
	}

	// Host: the player claimed a quest milestone's reward; rewardData is the reward as JSON, e.g. {"coins": 500}.
	public static void deliverQuestRewardClaimed(string questId, string milestoneId, string rewardData)
	{
		PlayGameServices.calls.Add("(quest reward claimed) " + questId + " " + milestoneId);
		Console.WriteLine("[games] quest reward claimed: " + questId);
		GPGQuestMilestone milestone = new GPGQuestMilestone();
		milestone.rewardData = rewardData;
		if (questClaimedRewardsForQuestMilestoneEvent != null)
		{
			questClaimedRewardsForQuestMilestoneEvent(milestone);
		}
	}

	internal static void raiseAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
		{
			authenticationSucceededEvent(playerId);
		}
	}

	internal static void raiseAuthenticationFailed(string error)
	{
		if (authenticationFailedEvent != null)
		{
			authenticationFailedEvent(error);
		}
	}

	internal static void raiseUserSignedOut()
	{
		if (userSignedOutEvent != null)
		{
			userSignedOutEvent();
		}
	}

	internal static void raiseSnapshotListUserRequestedNewSnapshot()
	{
		if (snapshotListUserRequestedNewSnapshotEvent != null)
		{
			snapshotListUserRequestedNewSnapshotEvent();
		}
	}

	internal static void raiseSnapshotListUserSelectedSnapshot(GPGSnapshotMetadata metadata)
	{
		if (snapshotListUserSelectedSnapshotEvent != null)
		{
			snapshotListUserSelectedSnapshotEvent(metadata);
		}
	}

	internal static void raiseLoadSnapshotSucceeded(GPGSnapshot snapshot)
	{
		if (loadSnapshotSucceededEvent != null)
		{
			loadSnapshotSucceededEvent(snapshot);
		}
	}

	internal static void raiseLoadSnapshotFailed(string error)
	{
		if (loadSnapshotFailedEvent != null)
		{
			loadSnapshotFailedEvent(error);
		}
	}
}
