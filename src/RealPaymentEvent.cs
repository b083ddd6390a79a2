/// <summary>
/// Analytics event for a real-money purchase, filled from store product metadata.
/// </summary>
public class RealPaymentEvent: AnalyticEvent
{
    public string TransactionID;
    public float Price;
    public string ProductName;
    public string Currency;

    public RealPaymentEvent() : base()
    {
        this.Name = "real_payment";
    }
}
