using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace game
{
	public class CommonIncludes : MonoBehaviour
	{
		public const bool COLLECTION_MODE = true;
		public const bool DEMO_MODE = false;
		public const bool SURVEY_EXIT_MESSAGE = false;
		public const bool GAMEPLAY_CHEATS_ON = true;
		public const bool MAP_CHEATS_ON = true;

		public static int FULL_VERSION_LEVEL_COUNT = 30;
		public static int DEMO_VERSION_LEVEL_COUNT = 14;
		public static int LEVEL_COUNT = 30; // всего игровых уровней (30 до добавления уровня остановки)
		public static int COLLECTION_LEVEL_COUNT = 31;
		public static int ARTEF_COUNT = 18;
		public static Vector3 NanVector3 = new Vector3(float.NaN, float.NaN, float.NaN);

		/// <summary>
		/// Reference direction for AngleByVector, tilted by sin(pi/8) on x; the result is measured
		/// from this vector rather than straight up.
		/// </summary>
		private static Vector2 baseV = new Vector2(-Mathf.Sin((float)(Math.PI / 8)), 1);
		// Угол наклона дороги к 2d плоскости 
		public static readonly float PlaneAngle = 1f / Mathf.Tan(35.7f * Mathf.PI / 180f);

		private static float sqrt2 = Mathf.Sqrt(2);

		public static Color ConvertColor(int r, int g, int b, int a)
		{
			return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
		}

		/// <summary>
		/// Returns defaultValue when the file is missing or neither texture format can decode the
		/// bytes.
		/// </summary>
		public static Sprite LoadNewSprite(string FilePath, Sprite defaultValue = null, float PixelsPerUnit = 100.0f, bool isMinimazed = false)
		{
			if (!File.Exists(FilePath))
			{
				return defaultValue;
			}

			// Load a PNG or JPG file from disk to a Texture2D
			// Returns null if load fails

			var fileData = File.ReadAllBytes(FilePath);

			// The 4x4 size is only a placeholder; LoadImage resizes the texture to the image it
			// decodes.
			Texture2D Tex2D = new Texture2D(4, 4, TextureFormat.ARGB32, isMinimazed);
			if (!Tex2D.LoadImage(fileData))
			{
				Tex2D = new Texture2D(4, 4, TextureFormat.RGB24, isMinimazed);
				if (!Tex2D.LoadImage(fileData))
					return defaultValue;
			}
			if (Tex2D)
				return Sprite.Create(Tex2D, new Rect(0, 0, Tex2D.width, Tex2D.height), new Vector2(0, 0), PixelsPerUnit);
			else
				return defaultValue;
		}

		public delegate void changeParametr(float value);

		public delegate void changeVector(Vector3 value);

		public delegate void procedure();

		// корутина отрабатываемая за указанное время
		public static IEnumerator UniversalTimeLerp(float startValue, float endValue, float forTime, changeParametr func)
		{
			// Plays the method after one frame and increments it
			float t = 0.0f;
			while (t < 1.0f)
			{
				func(Mathf.Lerp(startValue, endValue, t));
				yield return null; // Continues next frame               
				// Uses unscaled time, so this lerp keeps running while Time.timeScale is 0, for
				// example behind the paused scroll panel.
				t += Time.unscaledDeltaTime / forTime;
			}

			// The final call makes sure func always receives exactly endValue, because t usually
			// overshoots 1 on the last frame.
			func(endValue);
		}

		// корутина делающая процедуру через указанное время
		public static IEnumerator DoAfterSeconds(float waitSecond, procedure proc)
		{
			// A wait of half of float.MaxValue or more means never, and proc is not called.
			if (waitSecond >= float.MaxValue / 2) yield break;
			yield return new WaitForSeconds(waitSecond);
			proc();
		}

		// скалярное произведение векторов
		private static float Dot(Vector2 lhs, Vector2 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y;
		}

		// Угол между векторами
		private static float Angle(Vector2 from, Vector2 to)
		{
			var denominator = Mathf.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			const float kEpsilonNormalSqrt = 1e-15f;
			// Near-zero vectors give 0 degrees instead of dividing by zero.
			if (denominator < kEpsilonNormalSqrt) return 0f;

			// Clamping keeps rounding error from pushing the cosine outside [-1, 1], where Acos
			// would give NaN.
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1f, 1f);
			return Mathf.Acos(dot) * Mathf.Rad2Deg;
		}

		// Знаковый угол между векторами
		private static float SignedAngle(Vector2 from, Vector2 to)
		{
			float unsigned_angle = Angle(from, to);
			// The sign comes from the 2D cross product: positive when to lies counter-clockwise of
			// from.
			float sign = Mathf.Sign(from.x * to.y - from.y * to.x);
			return unsigned_angle * sign;
		}

		// угол вектора от севера
		public static float AngleByVector(Vector2 delta)
		{
			// Maps the signed angle into eight sectors; 180 minus the angle gives 0..360, and
			// dividing by 45 gives 0..8, so 90 degrees becomes 2.
			return (180 - SignedAngle(baseV, delta)) / 360 * 8;
		}

		/// <summary>
		/// Сравнивает типы
		/// </summary>
		public static bool IsPeopleTypesEqual(E_PEOPLE_TYPE typeA, E_PEOPLE_TYPE typeB)
		{
			return typeA == typeB;
		}

		// возвратная корутина
		public static IEnumerator UniversalPingPongLerp(float startValue, float endValue, float forTime, bool single_time, changeParametr func)
		{
			do
			{
				// Nested IEnumerators are run to completion by Unity before the next step
				// continues.
				yield return UniversalLerp(startValue, endValue, forTime, func);
				yield return UniversalLerp(endValue, startValue, forTime, func);
				// When single_time is false this loops forever, so the caller has to stop the
				// coroutine.
				func(startValue);
			} while (!single_time);
		}

		// линейная корутина
		public static IEnumerator UniversalLerp(float startValue, float endValue, float forTime, changeParametr func)
		{
			// Plays the method after one frame and increments it
			float t = 0.0f;
			while (t < 1.0f)
			{
				func(Mathf.Lerp(startValue, endValue, t));
				yield return null; // Continues next frame               
				// Unlike UniversalTimeLerp this uses scaled time, so it freezes when
				// Time.timeScale is 0.
				t += Time.deltaTime / forTime;
			}

			func(endValue);
		}

		// векторная линейная корутина
		public static IEnumerator UniversalLerp(Vector3 startValue, Vector3 endValue, float forTime, changeVector func)
		{
			// Plays the method after one frame and increments it
			float t = 0.0f;
			while (t < 1.0f)
			{
				func(Vector3.Lerp(startValue, endValue, t));
				yield return null; // Continues next frame               
				t += Time.deltaTime / forTime;
			}

			func(endValue);
		}

		public static Quaternion DirectionByVector2(Vector2 vector)
		{
			// y is stretched by sqrt(2) before rotating from the left axis, to suit the tilted
			// view.
			Vector3 result = new Vector3(vector.x, 0, vector.y * sqrt2);
			return Quaternion.FromToRotation(Vector2.left, result);
		}
	}
}
