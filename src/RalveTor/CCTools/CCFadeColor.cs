/*
 * Fades only a color's alpha toward a target by fadeSpeed per second of frame time and clamps it
 * at the target. Example: alpha 0.2, target 1, speed 2 and a frame of 0.016 seconds give 0.232. A
 * speed of zero or below returns the color unchanged.
 */
using UnityEngine;

namespace RalveTor.CCTools {
	public class CCFadeColor {
		public CCFadeColor ()
		{
		}

		public static Color AlphaFade(Color color, float targetAlphaValue, float fadeSpeed) {
			if (fadeSpeed <= 0) {
				return color;
			}
			
			if (targetAlphaValue > color.a) {
				return AlphaFadeIn (color, targetAlphaValue, fadeSpeed);
			} else if (targetAlphaValue < color.a) {
				return AlphaFadeOut (color, targetAlphaValue, fadeSpeed);
			} else {
				return color;
			}
		}

		private static Color AlphaFadeIn (Color color, float targetAlphaValue, float fadeSpeed)
		{
			Color currentColor = color;
			if (currentColor.a < targetAlphaValue) {
				currentColor.a += fadeSpeed * Time.deltaTime;
				// The clamp stops a large frame time from overshooting, e.g. 0.95 plus 0.1 becomes
				// 1, not 1.05.
				if (currentColor.a > targetAlphaValue) {
					currentColor.a = targetAlphaValue;
				}
			}
			return currentColor;
		}

		private static Color AlphaFadeOut (Color color, float targetAlphaValue, float fadeSpeed)
		{
			Color currentColor = color;
			if (currentColor.a > targetAlphaValue) {
				currentColor.a -= fadeSpeed * Time.deltaTime;
				if (currentColor.a < targetAlphaValue) {
					currentColor.a = targetAlphaValue;
				}
			}
			return currentColor;
		}
	}
}
