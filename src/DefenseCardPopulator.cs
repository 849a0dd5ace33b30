/*
 * Card populator for defense cards. It adds a typed DefenseCard view of Card and a Stealthed flag
 * whose setter plays the stealth or reveal animation.
 */
using UnityEngine;

public class DefenseCardPopulator : CardPopulator 
{

    public Data.DefenseCard DefenseCard
    {
        // Returns null when the assigned card is not a DefenseCard.
        get { return this.Card as Data.DefenseCard; }
        set { this.Card = value; }
    }

    protected override void InternalRefresh()
    {

    }

    private bool m_stealthed;
    public bool Stealthed
    {
        get
        {
            return m_stealthed;
        }
        set
        {
            m_stealthed = value;
            var animator = GetComponent<Animator>();
            if (animator != null)
            {
                if (m_stealthed)
                {
                    animator.Play("gamecard_stealth");
                }
                else
                {
                    animator.Play("gamecard_stealth_reveal");
                }
            }
        }
    }
}
