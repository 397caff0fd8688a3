/*
 * Steps each GUI animation by fixed time amounts and checks linear progress, clamping at the end
 * value and what a repeatable animation does with time past its end.
 */
using RagdollGame.AnimationSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The GUI animations, as their comments say.
	public class AnimationTests
	{
		[Fact]
		public void RotateIsLinearAndCarriesTheOvershootWhenRepeatable()
		{
			RotateAnimation once = new RotateAnimation(0, 90, 2, false);
			// Animate before Init leaves the angle at its start, so Init has to come first.
			once.Animate(1);
			Assert.Equal(0, once.GetCurrentAngle());
			once.Init();
			once.Animate(0.5f);
			// Half a second of a two-second run is a quarter of the way: 90 × 0.25 = 22.5.
			Assert.Equal(22.5f, once.GetCurrentAngle());
			once.Animate(3);
			Assert.Equal(90, once.GetCurrentAngle());
			Assert.False(once.IsRunning());

			RotateAnimation repeated = new RotateAnimation(0, 90, 2, true);
			repeated.Init();
			repeated.Animate(2.5f);
			// 2.5 s on a 2 s loop carries 0.5 s into the next pass, so the angle is 22.5 again and
			// the animation keeps running.
			Assert.Equal(22.5f, repeated.GetCurrentAngle());
			Assert.True(repeated.IsRunning());
		}

		[Fact]
		public void ScaleStopsOnTheEndingScaleAndRestartsFromTheStart()
		{
			ScaleAnimation scale = new ScaleAnimation(1, 2, 0.5f);
			scale.Init();
			scale.Animate(0.25f);
			// A quarter second of a half-second run is half way from 1 to 2.
			Assert.Equal(1.5f, scale.GetCurrentScale());
			scale.Animate(1);
			Assert.Equal(2, scale.GetCurrentScale());
			Assert.False(scale.IsRunning());
			scale.Init();
			Assert.Equal(1, scale.GetCurrentScale());
		}

		[Fact]
		public void TranslateEndsOnTheEndPointOrJumpsBackWhenRepeatable()
		{
			TranslateAnimation once = new TranslateAnimation(new Vector2(0, 0), new Vector2(100, 50), 2, false);
			once.Init();
			once.Animate(0.5f);
			Assert.Equal(new Vector2(25, 12.5f), once.GetCurrentPosition());
			once.Animate(2);
			Assert.Equal(new Vector2(100, 50), once.GetCurrentPosition());
			Assert.False(once.IsRunning());

			TranslateAnimation repeated = new TranslateAnimation(new Vector2(0, 0), new Vector2(100, 50), 2, true);
			repeated.Init();
			repeated.Animate(2.5f);
			Assert.Equal(new Vector2(25, 12.5f), repeated.GetCurrentPosition());
			Assert.True(repeated.IsRunning());
		}
	}
}
