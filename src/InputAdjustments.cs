using UnityEngine;

/// <summary>
/// This class handles thumbstick input adjustments.
/// </summary>
public static class InputAdjustments {
    /// <summary>
    /// Projects the a circle onto a square
    /// </summary>
	/// <returns>The circular to square.</returns>
	/// <param name="originalValue">Original value.</param>
    public static Vector2 ProjectCircularToSquare(Vector2 originalValue) {
        originalValue = Vector2.ClampMagnitude(originalValue, 1);
        float d = Mathf.Abs(originalValue.x) + Mathf.Abs(originalValue.y);
        // m runs from 1 on the axes (|x|+|y|=1) toward 1/sqrt2 on the diagonals, stretching the
        // diagonal magnitude out to the square's corner.
        float m = Mathf.Lerp(1.0f, 1 / Mathf.Sqrt(2), (1 - d) / (1 - Mathf.Sqrt(2)));
        Vector2 squareCoordinates = originalValue/m;
        // Clamping keeps both axes in -1..1 after the stretch.
        squareCoordinates = new Vector2(Mathf.Clamp(squareCoordinates.x, -1, 1), Mathf.Clamp(squareCoordinates.y, -1, 1));
        return squareCoordinates;
    }

    // Return a scaled Vector2 such that the larger component has an absolute value of aDeadzoneSize. Useful for simple radial deadzones.
    // Note: For some reason Unity no likes out parameters and throws errors about insufficient parameters, so this doesn't use one.
    public static Vector2 RadialDeadzone(Vector2 aValue, float aDeadzoneSize)
    {
        // Magnitudes below the deadzone give a negative scale, which flips the direction, so
        // callers must check the magnitude first; a zero vector stays zero.
        return ((aValue.magnitude - aDeadzoneSize) / (1.0f - aDeadzoneSize)) * aValue.normalized;
    }
    
    // Return a scaled float value between [-1, 1] after aDeadzoneSize has been cut out near center position.
    public static float Deadzone(float aValue, float aDeadzoneSize)
    {
        // Example: 0.6 with a deadzone of 0.2 gives 0.4/0.8 = 0.5. A deadzone of 1 divides by
        // zero.
        return Mathf.Clamp01(Mathf.Abs(aValue) - aDeadzoneSize) / (1.0f - aDeadzoneSize) * Mathf.Sign(aValue);
    }

    // As above, but independently for both axes. Generally not recommended, except for D-Pads. Only use if you want an axis-aligned rectangular deadzone.
    public static Vector2 AxialDeadzone(Vector2 aValue, Vector2 aDeadzoneSize)
    {
        return new Vector2(
            Deadzone(aValue.x, aDeadzoneSize.x),
            Deadzone(aValue.y, aDeadzoneSize.y)
        );
    }

    // Applies an exponential curve to the specified aValue. A curve value of [1] is linear, larger values curve the output, and smaller values cause fast initial gains.
    public static float Curve(float aValue, float aCurvePower)
    {
        // The sign is kept, so negative inputs curve symmetrically.
        return Mathf.Pow(Mathf.Abs(aValue), aCurvePower) * Mathf.Sign(aValue);
    }

    // Same as above, but independently for both axes.
    public static Vector2 AxialCurve(Vector2 aValue, Vector2 aCurvePower)
    {
        return new Vector2(
            Curve(aValue.x, aCurvePower.x),
            Curve(aValue.y, aCurvePower.y)
        );
    }

    // As above, but with a single exponent for both axes based on the aValue's magnitude.
    // Note: You could also do a per-axis adjustment, which could serve as an alternative to the ProjectCircularToSquare adjustment.
    public static Vector2 RadialCurve(Vector2 aValue, float aCurvePower)
    {
        // This assumes a magnitude of at most 1; larger inputs grow with powers above 1.
        return Mathf.Pow(aValue.magnitude, aCurvePower) * aValue.normalized;
    }
}
