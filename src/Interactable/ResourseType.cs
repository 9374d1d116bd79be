namespace Interactable
{
    /// <summary>
    /// Cargo kinds of a railway station, as flags; bits 24 and above are left free for the station
    /// count that BaseRailroad.GetResourseTypes packs there.
    /// </summary>
    [System.Flags]
    public enum ResourseType
    {
        Empty = 0,
        Food = 1,
        Metal = 2,
        Wood = 4,
        Coal = 8,
        Gold = 16,
        Water = 32,
        Passengers = 64,
        Mail = 128,
    }
}
