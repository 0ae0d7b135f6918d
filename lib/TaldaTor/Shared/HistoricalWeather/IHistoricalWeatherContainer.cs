namespace TaldaTor.Shared.HistoricalWeather
{
    /// <summary>Marks a data service whose people and places historical weather can be looked up for.</summary>
    public interface IHistoricalWeatherContainer
    {
    }
}
