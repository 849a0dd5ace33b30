using UnityEngine;
using Data;
using Profile;

/// <summary>
/// One row per player level: a health value, then the level needed to unlock the monster at that
/// row's index.
/// </summary>
public class PlayerLevelData : DatabaseContainer
{
    private int[] m_healthLevels;
    private int[] m_monsterUnlocks;

	public PlayerLevelData()
	{
        TextResource = "Data/PlayerLevels";
        m_monsterUnlocks = new int[PlayerProfile.NumMonsters];
        for (int i = 0; i < m_monsterUnlocks.Length; ++i)
        {
            // Stays 0 for any monster index the file has no row for.
            m_monsterUnlocks[i] = 0; //initially locked
        }
	}

	public override void Load()
    {
        TextAsset ttf = UnityEngine.Resources.Load(TextResource) as TextAsset;

        TSVFileReader reader = new TSVFileReader(ttf.text, true);

        // The health table is sized by the row count, so Health only covers levels that exist in
        // the file.
        m_healthLevels = new int[reader.NumRows];

        for (int i = 0; i < reader.NumRows; ++i)
        {
            m_healthLevels[i] = reader.GetInt();

            if (i < m_monsterUnlocks.Length)
            {
                m_monsterUnlocks[i] = reader.GetInt();
            }
            else
            {
                // The unlock cell must still be consumed so the next row's read starts at its
                // health cell.
                reader.GetInt();
            }
        }
    }

    /// <summary>
    /// The health given to a player when they reach a level
    /// </summary>
    /// <param name="level">The level (Starting with 1)</param>
    /// <returns>0 if the level is out of range</returns>
    public int Health( int level )
    {
        if (level < 1 || level > m_healthLevels.Length)
        {
            return 0;
        }
        return m_healthLevels[level - 1];
    }

    /// <summary>
    /// Get the level required to extend a new monster
    /// </summary>
    /// <returns>returns -1 if there are too many monsters </returns>
    public int MonsterUnlockLevel(int numMonsters)
    {
        // numMonsters counts the monsters already owned, so it is also the index of the next one
        // to unlock. A negative value is not checked and throws.
        if (numMonsters >= m_monsterUnlocks.Length)
        {
            return -1;
        }
        return m_monsterUnlocks[numMonsters];
    }
}
