/// <summary>
/// What a customer support message grants. The integer comes from the message data.
/// </summary>
public enum CustomerSupportEffect
{
    AttackCards = 0,
    DefenseCards = 1,
    Energy = 2,
    Tokens = 3,
    PremiumCurrency = 4,
    RandomBronze = 5,
    RandomSilver = 6,
    RandomGold = 7,
    RandomDiamond = 8
}
