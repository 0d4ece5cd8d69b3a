/// <summary>
/// Marks a still ring's perfect span.
/// </summary>
public sealed class PerfectStar : Recyclable<PerfectStar> {
}
