/// <summary>
/// Kind of a reward.
/// </summary>
public enum RewardType
{
    AttackCard,
    DefenseCard,
    Energy,
    Tokens,
    PremiumCurrency
}
