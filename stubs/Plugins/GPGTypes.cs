// Stand-in for the Play Games Services plugin's data types (GPGPlayerInfo, GPGQuest, GPGQuestMilestone, GPGSnapshot,
// GPGSnapshotMetadata, GPGSnapshotConflictPolicy): plain holders of what the service hands the game.

public class GPGPlayerInfo
{
	public string playerId;
	public string name;
	public string avatarUrl;

	public GPGPlayerInfo(string playerId, string name, string avatarUrl)
	{
		this.playerId = playerId;
		this.name = name;
		this.avatarUrl = avatarUrl;
	}
}

public class GPGQuest
{
	public string questId;
}

public class GPGQuestMilestone
{
	// The milestone's reward as the service's JSON text.
	public string rewardData;
}

public class GPGSnapshotMetadata
{
	public string name;
	public string description;
	// Increases with every save, so the newest snapshot has the highest value.
	public long lastModifiedTimestamp;
}

public class GPGSnapshot
{
	public GPGSnapshotMetadata metadata;
	public bool hasDataAvailable;
	public byte[] snapshotData;
}

public enum GPGSnapshotConflictPolicy
{
	LONGEST_PLAYTIME
}
