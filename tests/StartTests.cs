/*
 * Two xUnit tests launch the game through GameRun, read its screen and fields by dotted path, and
 * check the start view; one quits and expects a save file, the other runs offline and expects no
 * login.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void AnEmptyDataFolderStartsAtTheStartViewAndQuitWritesTheSave()
	{
		using (GameRun game = new GameRun())
		{
			string screen = game.Show();
			Assert.Contains("IsStartView", screen);
			Assert.EndsWith("100%", (string)game.Get("StartView.Instance.LoadText.text"));
			// The check passes when either the connect button or the play button is active, so it
			// does not depend on which one is shown.
			Assert.True((bool)game.Get("StartView.Instance.ButtonConnect.gameObject.activeSelf") || (bool)game.Get("StartView.Instance.ButtonPlay.gameObject.activeSelf"));
			game.Do("quit");
			Assert.True(File.Exists(Path.Combine(game.DataDir, "SaveData.dat")));
		}
	}

	[Fact]
	public void OfflineTheStartViewComesUpWithoutTheServices()
	{
		using (GameRun game = new GameRun(null, null, "--offline"))
		{
			Assert.Contains("IsStartView", game.Show());
			Assert.False((bool)game.Get("PlayFabManager.isLogin"));
		}
	}
}
