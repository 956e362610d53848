/*
 * Whether the match is played alone against the AI (single) or in a room of the room server (multi).
 */
public enum GameSingleMultiType
{
    SingleGame, //单机 (人机模式)
    MultiGame //联网 (房间)
}
