/// <summary>
/// Specializes the generic point-of-interest system base for PointOfInterest components.
/// </summary>
public class PointOfInterestSystem : PointOfInterestSystemBase<PointOfInterest>
{
}
