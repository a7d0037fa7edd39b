using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	static void Wait(float seconds)
	{
		for (int i = 0; i < seconds / 0.02f - 0.5f; i++)
			Engine.Frame(0.02f);
	}

	[Fact]
	public void PedalRisesWhileHeldAndFallsWhenReleased()
	{
		var pedal = new GameObject("gas").AddComponent<RCC_UIController>();
		pedal.OnPointerDown(null);
		Wait(0.2f);
		Assert.Equal(0.6, pedal.input, 3);
		Wait(1);
		Assert.Equal(1, pedal.input);
		pedal.OnPointerUp(null);
		Wait(0.2f);
		Assert.Equal(0.4, pedal.input, 3);
		pedal.gameObject.SetActive(false);
		Assert.Equal(0, pedal.input);
	}
}
