/*
 * Builds card UI objects from card IDs or rewards and fetches card data from the Database
 * singleton. CreateCardUIFromReward routes through CreateCardUI, which instantiates the matching
 * template, gives the looked-up card to the template's populator, and then passes a CardInfo to
 * any IProfileCardChild inside it.
 */
using UnityEngine;
using System;
using Data;

public static class CardUtilities
{
    public static GameObject CreateCardUIFromReward(GameReward reward, GameObject attackCardTemplate, GameObject defenseCardTemplate)
    {
        // Any reward type other than AttackCard is built as a defense card.
        return CreateCardUI(reward.CardID, reward.Type == RewardType.AttackCard, attackCardTemplate, defenseCardTemplate);
    }

    public static GameObject CreateCardUI(int cardID, bool isAttackCard, GameObject attackCardTemplate, GameObject defenseCardTemplate, CardInfo cardInfo = null, bool isNew = true)
    {
        GameObject cardObj = null;
        if(isAttackCard)
        {
            AttackCardData dataRef = Database.Instance.GetData<AttackCardData>();
            // The template is cloned at the origin and must have an AttackCardPopulator in its
            // hierarchy, or the next line throws.
            cardObj = GameObject.Instantiate(attackCardTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            AttackCardPopulator populator = cardObj.GetComponentInChildren<AttackCardPopulator>();
            populator.AttackCard = dataRef[cardID];
            populator.Refresh();
        }
        else
        {
            DefenseCardData dataRef = Database.Instance.GetData<DefenseCardData>();
            cardObj = GameObject.Instantiate(defenseCardTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            DefenseCardPopulator populator = cardObj.GetComponentInChildren<DefenseCardPopulator>();
            populator.DefenseCard = dataRef[cardID];
            populator.Refresh();
        }

        IProfileCardChild child = cardObj.GetComponentInChildren(typeof(IProfileCardChild)) as IProfileCardChild;
        // When no CardInfo is supplied, one is built from the ID, the attack flag and isNew; it is
        // handed on only if the template contains an IProfileCardChild.
        if (cardInfo == null)
        {
            cardInfo = new CardInfo(cardID, isAttackCard, false, isNew, null);
        }
        if (child != null)
        {
            child.SetCardInfo(cardInfo);
        }

        return cardObj;
    }
    public static Card GetCard(int id, bool isAttack)
    {
        AttackCardData atkData = Database.Instance.GetData<AttackCardData>();
        DefenseCardData defData = Database.Instance.GetData<DefenseCardData>();

        if(isAttack)
        {
            return atkData[id];
        }

        return defData[id];
    }
}
