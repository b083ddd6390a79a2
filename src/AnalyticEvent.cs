/// <summary>
/// Base for analytics events; each subclass sets Name in its constructor.
/// </summary>
public abstract class AnalyticEvent
{
    protected AnalyticEvent() { }
    public string Name { get; protected set; }
}
