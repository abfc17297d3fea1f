using System.Linq;
using Assets.Scripts.Services;
using UnityEngine;
using Xunit;

public class StartTests : IClassFixture<Isolated>
{
    private readonly Isolated _game;

    public StartTests(Isolated game)
    {
        _game = game;
    }

    [Fact]
    public void PlayARun()
    {
        _game.Start(scene =>
        {
            scene.Run("wait 1");
            Assert.True(GameController.Instance.IsTutorial);
            scene.Run("tap");
            scene.Run("wait 1");
            Assert.True(GameController.PlayerCharacter.Dist > 0);
        });
    }
}
