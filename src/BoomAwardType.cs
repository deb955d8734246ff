// What a reward burst shows: coins (Coin, Money and MONEY are one) or diamonds.
public enum BoomAwardType
{
    Coin = 0,
    Money = Coin,
    MONEY = Coin,
    Diamond = 1
}
