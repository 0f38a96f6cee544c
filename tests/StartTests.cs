public class StartTests {
	[Fact]
	public void TheProgramStartsOnTheMainMenu() {
		string screen = ExampleRun.Run("wait 1\nscreen");
		Assert.Contains("-- screen (scene 0", screen);
	}
}
