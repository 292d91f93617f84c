/// <summary>
/// Who a character belongs to: a free pedestrian, the player's team, or one of the rivals, which
/// GoManager numbers from 2 to 10.
/// </summary>
public enum CharacterType
{
    PEDESTRIAN,
    PLAYER
}
