using UnityEngine;
using Xunit;

public class StartTests : AppTest
{
	[Fact]
	public void StartShowsAppStartWithItsScreen()
	{
		string output = Start();
		Assert.Equal(AppState.AppStart, State);
		Assert.True(MySingleton<GUIController>.instance.appStartGUIController.holder.activeInHierarchy);
		// Shown with no transition: the transition holder is off, so the back key works at once.
		Assert.False(MySingleton<GUIController>.instance.transitionHolder.activeInHierarchy);
		Assert.Contains("state=AppStart", Run("state"));
		Assert.NotNull(Service<LegoConfigService>.I.configData);
	}
}
