/*
 * Boots against the test server and checks that the lobby loads with the server's starting player,
 * game 1 and purchases ready.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void GameBootsWithTheServersPlayerAndLoadsTheLobby()
	{
		Boot();
		Assert.Equal("lobby", Application.loadedLevelName);
		Assert.Equal(10000f, Player.current.money1);
		Assert.Equal(1, Player.current.level);
		Assert.NotNull(Player.GetGame(1));
		Assert.True(OpenIABManager.current.isReady);
	}
}
