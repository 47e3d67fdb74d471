/// <summary>
/// The game's editions, as GamePlay selects them.
/// </summary>
public enum Version { full }

public enum AndroidVersion { bn }

public enum OtherVersion { wildtangent }
