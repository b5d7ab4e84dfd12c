/// <summary>
/// Names the flight models to choose from; model1 is the only one.
/// </summary>
public enum FlightModels
{
    model1
}
