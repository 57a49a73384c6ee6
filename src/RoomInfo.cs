using System.Collections.Generic;

/// <summary>
/// Google Play room as its JSON arrives (GooglePlayModel.MatchFound maps it with LitJson).
/// </summary>
public class RoomInfo
{
    public List<string> participantIds;
    public string roomId;
}
