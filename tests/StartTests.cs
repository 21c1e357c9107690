using UnityEngine;
using Xunit;

public class StartTests : AppTest
{
	[Fact]
	public void StartShowsAppStartWithItsScreen()
	{
		Start();
		Assert.Equal(AppState.AppStart, State);
		Assert.True(Gui.appStartGUIController.holder.activeInHierarchy);
		// Shown with no transition: the transition holder is off, so the back key works at once.
		Assert.False(Gui.transitionHolder.activeInHierarchy);
		Assert.Contains("state=AppStart", Run("state"));
		Assert.NotNull(Service<LegoConfigService>.I.configData);
	}
}
