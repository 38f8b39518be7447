/// <summary>
/// Curves for animations, from progress 0 to 1.
/// </summary>
public static class EffectSteps
{
    /// <summary>
    /// Fast at first, slowing into 1.
    /// </summary>
    public static float InverseParabollicStep(float t)
    {
        return 1f - (1f - t) * (1f - t);
    }

    /// <summary>
    /// 0 at both ends and 1 half way.
    /// </summary>
    public static float RoundQuadratic(float t)
    {
        return 4f * t * (1f - t);
    }
}
