using UnityEngine;

public static class MathHelper {
    /// <summary>
    /// Returns a value between to coordinates for a given normalized spot
    /// </summary>
    /// <example>
    ///  return a point between positions at line for given normalized percent
    /// </example>
    public static Vector3 PointBetween(Vector3 a_Point1, Vector3 a_Point2, float a_NormalizedPercent) {
        Vector3 result = Vector3.zero;

        // Each axis uses the same formula as the float overload.
        float x		= a_Point1.x + (a_NormalizedPercent * (a_Point2.x - a_Point1.x));
        float y		= a_Point1.y + (a_NormalizedPercent * (a_Point2.y - a_Point1.y));
        float z		= a_Point1.z + (a_NormalizedPercent * (a_Point2.z - a_Point1.z));

        result = new Vector3(x, y, z);

        return result;
    }
    /// <summary>
    /// Returns a value between two given floats for a spot on the normalized space
    /// </summary>
    /// <example>
    /// return a pivot value between 0 and 10 at normalized 0.33 space
    /// </example>
    public static float PointBetween(float a_Point1, float a_Point2, float a_NormalizedPercent) {
        float result = 0;

        // The percent is not clamped, so 0.33 between 0 and 10 gives 3.3, and 1.5 extrapolates to
        // 15.
        result = (a_Point1 + (a_NormalizedPercent * (a_Point2 - a_Point1)));

        return result;
    }

    /// <summary>
    /// Returns the normalized position of a value within a min/max range
    /// </summary>
    public static float NormalizedValueBetween(float a_Value, float a_Min, float a_Max) {
        float result = (a_Value >= 0f && a_Value <= 1f) ? a_Value : 0f;

        // The result is not clamped, so 5 in the range 0 to 10 gives 0.5 and 15 gives 1.5. Equal
        // min and max divide by zero and give Infinity or NaN.
        result = ((a_Value - a_Min) / (a_Max - a_Min));

        return result;
    }

    public static T Clamp<T>(T value, T min, T max) where T : System.IComparable<T> {
        T result = value;
        if (value.CompareTo(max) > 0)
            result = max;
        // The min check runs last, so if min is greater than max, min wins.
        if (value.CompareTo(min) < 0)
            result = min;
        return result;
    }
}
