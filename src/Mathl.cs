/// <summary>
/// Lerp and InverseLerp with the arguments and clamping of Mathf's.
/// </summary>
public static class Mathl
{
	/// <summary>
	/// a at t = 0, b at t = 1; t is clamped to 0..1, so Lerp(5, 25, 0.5) is 15.
	/// </summary>
	public static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * Clamp01(t);
	}

	/// <summary>
	/// Where value lies between a and b, clamped to 0..1; InverseLerp(-20, 20, 10) is 0.75. Equal a and
	/// b give 0.
	/// </summary>
	public static float InverseLerp(float a, float b, float value)
	{
		if (a == b)
		{
			return 0f;
		}
		return Clamp01((value - a) / (b - a));
	}

	private static float Clamp01(float value)
	{
		if (value < 0f)
		{
			return 0f;
		}
		if (value > 1f)
		{
			return 1f;
		}
		return value;
	}
}
