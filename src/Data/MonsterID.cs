namespace Data
{
    /// <summary>
    /// Monster identifier; the value equals MonsterData's MonsterID (its row index), in the order
    /// AnalyticsManager.OnMonsterUnlocked names them.
    /// </summary>
    public enum MonsterID
    {
        Ferocious = 0,
        Shigoto = 1,
        Boathead = 2,
        Reginald = 3
    }
}
