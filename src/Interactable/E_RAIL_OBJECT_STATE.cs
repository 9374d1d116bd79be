namespace Interactable
{
    /// <summary>
    /// What a rail part holds for a passing train.
    /// </summary>
    public enum E_RAIL_OBJECT_STATE
    {
        FREE,
        BLOCK,
        SPEED_DOWN,
        STOP,
        STATION,
        STATION_SHORT,
        STATION_WATER,
        STATION_BLOCK,
    }
}
