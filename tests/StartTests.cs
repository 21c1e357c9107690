using UnityEngine;
using Xunit;

public class StartTests : AppTest
{
	[Fact]
	public void StartShowsAppStartWithItsScreen()
	{
		string output = Start();
		Assert.Equal(AppState.AppStart, State);
		Assert.True(MySingleton<GUIController>.instance.appStartGUIController.gameObject.activeInHierarchy);
		Assert.Contains("state=AppStart", Run("state"));
		Assert.NotNull(Service<LegoConfigService>.I.configData);
	}
}
