/*
 * Shows a timed blink on a set of renderers. Enabling the component marks the static flag and
 * swaps each renderer to its blinking materials. Each frame then samples the curve at the time
 * since the loop start and writes it as alpha into those materials. After timeBlinking seconds the
 * component disables itself, and OnDisable clears the flag and restores the original materials.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ObleRex.Shooter.Effects
{
	public class Blinking :  MonoBehaviour
	{
		public float loopTime = 1;
		public float timeBlinking = 5;
		private float timeStart;
		private float lastTime;
		public AnimationCurve blinkAnimationCurve;
		public BlinkingData[] blinkingData;
		public static bool isEnabled;

		void OnEnable()
		{
			isEnabled = true;
			foreach (var bd in blinkingData)
			{
				bd.SetBlinkingMaterials();
			}
			timeStart = Time.time;
		}

		void OnDisable()
		{
			isEnabled = false;
			foreach (var bd in blinkingData)
			{
				bd.SetOriginalMaterials();
			}
		}

		void Update()
		{
			foreach (var bd in blinkingData)
			{
				float blinkingAlpha = blinkAnimationCurve.Evaluate(Time.time - timeStart);

				bd.Blinking(blinkingAlpha);
			}

			// Restarting the clock makes the curve replay, sampled only from 0 to just past
			// loopTime.
			if (Time.time - timeStart > loopTime)
			{
				timeStart = Time.time;
			}

			lastTime += Time.deltaTime;
			if (lastTime >= timeBlinking)
			{
				lastTime = 0;
				// Disabling here triggers OnDisable, which puts the original materials back.
				this.enabled = false;
			}
		}

		[Serializable]
		public class  BlinkingData
		{
			public Color bufferColor;
			public Renderer renderer;
			public Material[] originalMaterials;
			public Material[] blinkingMaterials;

			public void SetOriginalMaterials()
			{
				if (renderer)
				{
					renderer.sharedMaterials = originalMaterials;
				}
			}
			public void SetBlinkingMaterials()
			{
				if (renderer)
				{
					renderer.sharedMaterials = blinkingMaterials;
				}
			}

			public void Blinking(float blinkingAlpha)
			{
				foreach (var material in blinkingMaterials)
				{
					// Writes into the blinking material objects themselves, so every renderer
					// sharing them shows the same alpha.
					bufferColor.a = blinkingAlpha;
					material.color = bufferColor;
				}
			}
		}
	}
}
