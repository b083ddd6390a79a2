/// <summary>
/// Delegate type for handlers that receive an updated YandexAppMetricaConfig.
/// </summary>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
