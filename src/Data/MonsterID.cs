namespace Data
{
    /// <summary>
    /// Monster identifier; the value equals MonsterData's MonsterID (its row index).
    /// </summary>
    public enum MonsterID
    {
        Boathead = 0,
        Ferocious = 1,
        Reginald = 2,
        Shigoto = 3
    }
}
