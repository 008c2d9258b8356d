/// <summary>
/// Chooses between manual room creation and matchmaking when creating lobby matches.
/// </summary>
public enum LobbyMatchCreationSystem
{ 
    ManualRoomCreation,
    MatchMaking
}
