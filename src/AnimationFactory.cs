using System;
using Holoville.HOTween;
using UnityEngine;

public static class AnimationFactory
{
	/// <summary>
	/// Shakes target frequency times a second over duration, out to its local position plus
	/// positionAmount and its rotation plus rotationAmount (degrees), one way then the other, fading
	/// out and ending at rest.
	/// </summary>
	public static Sequence Shake(Transform target, float duration, float frequency, Vector3 positionAmount, Vector3 rotationAmount)
	{
		Sequence sequence = new Sequence();
		Rotator rotator = new Rotator { target = target, rest = target.localRotation };
		Vector3 rest = target.localPosition;
		int steps = Math.Max(1, Mathf.FloorToInt(duration * frequency));
		for (int i = 0; i < steps; i++)
		{
			float k = i == steps - 1 ? 0f : (i % 2 == 0 ? 1f : -1f) * (1f - (float)i / steps);
			sequence.Insert(i * duration / steps, HOTween.To(target, duration / steps, "localPosition", rest + positionAmount * k));
			sequence.Insert(i * duration / steps, HOTween.To(rotator, duration / steps, "angles", rotationAmount * k));
		}
		return sequence;
	}

	private class Rotator
	{
		public Transform target;
		public Quaternion rest;
		private Vector3 current;

		public Vector3 angles
		{
			get { return current; }
			set { current = value; target.localRotation = rest * Quaternion.Euler(value); }
		}
	}
}
