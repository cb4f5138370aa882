using Quarirex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void BootReachesTheMainMenu()
        {
            GameHost.ToMainMenu();
            Assert.True(GameManager.isMainMenuOpen);
            Assert.True(GameManager.instance.mainMenu.gameObject.activeInHierarchy);
            Assert.False(EsSceneManager.showingLoadingScreen);
        }

        [Fact]
        public void NewGameWithATypedNameGivesThePlayerControl()
        {
            GameHost.NewGame("Ada");
            Assert.Equal("Ada", GameManager.SaveName);
            Assert.False(GameManager.isMainMenuOpen);
            Assert.False(EsInput.PlayerLock);
            Assert.True(Player.motor.enabled);
            Assert.Equal(new Vector3(1172.083f, 66.66f, 1589.911f).x, Player.position.x, 1);
        }

        [Fact]
        public void AnEmptyNameKeepsTheNameFieldOpen()
        {
            GameHost.ToMainMenu();
            GameHost.Run("/click NewGame", "", "/wait 8");
            Assert.True(GameManager.isMainMenuOpen);
            Assert.True(GameManager.instance.mainMenu.NameInputField.activeSelf);
        }
    }
}
