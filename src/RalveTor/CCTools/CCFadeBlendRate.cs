/*
 * Steps a blend rate toward its target by at most blendRateSpeed per second of frame time, without
 * overshooting.
 */
using UnityEngine;

namespace RalveTor.CCTools {
	public class CCFadeBlendRate {
		public CCFadeBlendRate ()
		{
		}
		
		public static float BlendTowards (float currBlendRate, float targetBlendRate, float blendRateSpeed)
		{
			if (currBlendRate != targetBlendRate) {
				return Mathf.MoveTowards (currBlendRate, targetBlendRate, blendRateSpeed * Time.deltaTime);
			} else {
				return currBlendRate;
			}
		}
	}
}
