namespace TaldaTor.Shared.HistoricalWeather
{
    /// <summary>Looks up historical weather for the people and places of a tree; the data manager holds one when the application sets it.</summary>
    public interface IHistoricalWeatherManager
    {
    }
}
