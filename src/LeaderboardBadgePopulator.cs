/*
 * Hides every badge node, then activates the node for the last badge entry whose required tier
 * count is at or below tierCount.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;

public class LeaderboardBadgePopulator : MonoBehaviour
{
    [SerializeField]
    private TopTierBadgeData m_badgeData = null;

    [SerializeField]
    public List<GameObject> m_badgeNodes = new List<GameObject>();

    public void Populate(int tierCount)
    {
        GameObject selectedNode = null;
        int index = 0;

        // Nodes are matched to badge data by position, so m_badgeNodes needs at least as many
        // items. Example: with requirements 1, 5, 10 and tierCount 6, only node 1 is shown.
        foreach(TopTierBadgeData.BadgeData bd in m_badgeData.Data)
        {
            m_badgeNodes[index].SetActive(false);
            if(bd.RequiredTierCount <= tierCount)
            {
                selectedNode = m_badgeNodes[index];
            }
            index++;
        }

        if( selectedNode != null)
        {
            selectedNode.SetActive(true);
        }
    }
}
