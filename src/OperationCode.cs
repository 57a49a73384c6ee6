namespace Gp6
{
    /// <summary>
    /// Codes of the game server's operations and of the events it answers with; an answer event
    /// mostly carries the code of the operation it answers. Parameters are keyed 0, 1, 2...
    /// </summary>
    public enum OperationCode : byte
    {
        Login,
        LoginUnsuccessful,
        Register,
        RegisterSuccessful,
        FastLogin,
        Logout,
        SetProperty,

        SendGhostData,
        DownloadGhosts,
        GhostData,
        GhostRaceParameters,

        SendRaceResults,
        GetRankingFromRace,

        FindNewGame,
        QuickJoinGame,
        ChangeReadyState,
        QuitLobby,
        UserJoined,
        UserStatesChanged,
        CounterChanged,
        TrackIndexChanged,
        AlternativeRaceAvailable,
        GameCreated,
        CreateNewGameCenterGame,
        ForceGameStart,
        CheckLevel,

        Start,
        ExitGame,
        MakeMaster,
        InstantiateObject,
        RPC,
        SynchObject,
        DestroyObject
    }
}
