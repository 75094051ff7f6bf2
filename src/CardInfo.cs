/// <summary>
/// One card of the card data; the arrays hold a value per level.
/// </summary>
public class CardInfo
{
    public string CardId;
    public string CardName;
    public string Race;
    public int Star;
    public int Cost;
    public int[] AttackArray;
    public int[] HpArray;
}
