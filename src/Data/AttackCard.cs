/*
 * An attack card built from a data row, which reads the shared card fields first and then one
 * integer interaction ID.
 */
namespace Data
{
    public class AttackCard : Card
    {
        public int InteractionID { get; protected set; }
        public static AttackCard Create(TSVFileReader reader)
        {
            var card = Create(new AttackCard(), reader) as AttackCard;
            card.InteractionID = reader.GetInt();
            return card;
        }
    }
}
