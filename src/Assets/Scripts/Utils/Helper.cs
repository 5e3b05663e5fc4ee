using System;
using UnityEngine;

/// <summary>
/// Small shared computations: pawn locators and SFX positions, distances, ballistic throws, score formatting, language.
/// </summary>
public static class Helper
{
	// Unity's default gravity (Physics.gravity).
	private static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

	/// <summary>
	/// Finds a transform by name in the hierarchy under root (root included), depth first. Null if none.
	/// </summary>
	public static Transform FindTransform(Transform root, string name)
	{
		if (root == null || string.IsNullOrEmpty(name))
			return null;
		if (root.name == name)
			return root;
		for (int i = 0; i < root.childCount; i++)
		{
			Transform found = FindTransform(root.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// World position of a pawn's locator plus an offset; the pawn's own position when the locator is missing.
	/// </summary>
	public static Vector3 FindPawnSfxPosition(Pawn pawn, string locatorName)
	{
		return FindPawnSfxPosition(pawn, locatorName, Vector3.zero);
	}

	public static Vector3 FindPawnSfxPosition(Pawn pawn, string locatorName, Vector3 offset)
	{
		Transform locator = FindTransform(pawn.transform, locatorName);
		Vector3 position = (locator != null) ? locator.position : pawn.transform.position;
		return position + offset;
	}

	/// <summary>
	/// Position of a locator on the pawn's logical plane: the locator's x and y, at the pawn's depth (z).
	/// </summary>
	public static Vector3 FindWorldLogicalPosition(Pawn pawn, string locatorName)
	{
		Vector3 pawnPosition = pawn.transform.position;
		Transform locator = FindTransform(pawn.transform, locatorName);
		if (locator == null)
			return pawnPosition;
		Vector3 locatorPosition = locator.position;
		return new Vector3(locatorPosition.x, locatorPosition.y, pawnPosition.z);
	}

	/// <summary>
	/// Offset that brings an effect in front of a pawn, toward the camera (tilted by Tweakables.cameraAngle).
	/// </summary>
	public static Vector3 FindOffsetToCameraPosition(Pawn pawn)
	{
		float angle = Tweakables.cameraAngle * Mathf.Deg2Rad;
		Vector3 towardCamera = new Vector3(0f, Mathf.Sin(angle), -Mathf.Cos(angle));
		return towardCamera * Tweakables.pawnSfxOffsetToCamera;
	}

	/// <summary>
	/// The pawn's position plus an offset, brought toward the camera.
	/// </summary>
	public static Vector3 FindMeshOffsetToCameraPosition(Pawn pawn, Vector3 offset)
	{
		return pawn.transform.position + offset + FindOffsetToCameraPosition(pawn);
	}

	/// <summary>
	/// Distance between two points on the ground plane (x, z).
	/// </summary>
	public static float GetDistance2DFromPoints(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	/// <summary>
	/// Initial velocity that takes a body under gravity from start to target in the given time.
	/// </summary>
	public static Vector3 GetInitialVelocity(Vector3 start, Vector3 target, float time)
	{
		Vector3 displacement = target - start;
		return displacement / time - gravity * (0.5f * time);
	}

	/// <summary>
	/// Number of flying coin sprites shown for a coin reward.
	/// </summary>
	public static int GetCoinsSpritesAmountForCoinsAmount(int coinsAmount)
	{
		if (coinsAmount >= Tweakables.rewardCoinsThresholdBig)
			return Tweakables.rewardCoinsAmountBig;
		if (coinsAmount >= Tweakables.rewardCoinsThresholdMedium)
			return Tweakables.rewardCoinsAmountMedium;
		return Tweakables.rewardCoinsAmountSmall;
	}

	/// <summary>
	/// A score with its thousands apart: 1234567 gives "1 234 567".
	/// </summary>
	public static string GetSpacedScore(long score)
	{
		string digits = Math.Abs(score).ToString();
		string result = string.Empty;
		int count = 0;
		for (int i = digits.Length - 1; i >= 0; i--)
		{
			if (count > 0 && count % 3 == 0)
				result = " " + result;
			result = digits[i] + result;
			count++;
		}
		if (score < 0)
			result = "-" + result;
		return result;
	}

	public static string GetSpacedScore(int score)
	{
		return GetSpacedScore((long)score);
	}

	/// <summary>
	/// The SystemLanguage named by a language name (as Localization names them); English when unknown.
	/// </summary>
	public static SystemLanguage GetSystemLanguage(string languageName)
	{
		SystemLanguage language;
		if (!string.IsNullOrEmpty(languageName) && Enum.TryParse<SystemLanguage>(languageName, true, out language))
			return language;
		return SystemLanguage.English;
	}
}
