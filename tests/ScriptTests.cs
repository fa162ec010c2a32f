using UnityEngine;
using Xunit;

/// <summary>The project's scripts on the engine stand-in: woken by the player loop, reached by name.</summary>
public class ScriptTests : GameTest
{
	[Fact]
	public void EmailNotSetLabelShowsForFiveSecondsThroughTheCoroutine()
	{
		WindowEmail window = new GameObject("WindowEmail").AddComponent<WindowEmail>();
		Frames(1);
		Assert.Same(window, WindowEmail.component);

		window.EmailIsSet(false);
		Assert.True(window.labelNotSet.enabled);
		EngineLoop.RunFor(4.5f, false);
		Assert.True(window.labelNotSet.enabled);
		EngineLoop.RunFor(1f, false);
		Assert.False(window.labelNotSet.enabled);
	}

	[Fact]
	public void DamageTextIsSetByNameThenRisesAndFades()
	{
		GameObject popup = (GameObject)Object.Instantiate(Resources.Load("Prefabs/DamageBase"));
		Damage damage = popup.GetComponent<Damage>();
		popup.SendMessage("SetText", "-12");
		Assert.Equal("-12", damage.currentText.Text);

		float y = popup.transform.position.y;
		EngineLoop.RunFor(0.5f, false);
		Assert.True(popup.transform.position.y > y);
		Assert.Equal(1f, damage.currentText.ColorTopLeft.a);
		EngineLoop.RunFor(2f, false);
		Assert.True(damage.currentText.ColorTopLeft.a <= 0f);
	}
}
