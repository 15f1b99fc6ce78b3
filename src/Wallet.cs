/// <summary>
/// Plain holder pairing a currency name with an integer balance, both set by the constructor.
/// </summary>
public class Wallet
{
    public string currency;
    public int balance;

    public Wallet(string currency, int balance)
    {
        this.currency = currency;
        this.balance = balance;
    }
}
