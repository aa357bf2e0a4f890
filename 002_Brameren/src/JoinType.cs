/// <summary>Types of "join or create room" operations.</summary>
internal enum JoinType { CreateRoom, JoinRoom, JoinRandomRoom, JoinOrCreateRoom }
