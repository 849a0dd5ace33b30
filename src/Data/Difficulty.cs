namespace Data
{
    /// <summary>
    /// Interaction difficulty. DifficultyManager steps between Easy and VeryHard by adding or
    /// subtracting one, so those stay consecutive; Provoke is a special level used while provoked.
    /// </summary>
    public enum Difficulty
    {
        Easy = 0,
        Medium = 1,
        Hard = 2,
        VeryHard = 3,
        Provoke = 4
    }
}
