/*
 * Checks the start of the game: the boot reaches the main menu, a new game with a typed name gives
 * the player control at the start position, and an empty name keeps the menu and its name field
 * up.
 */
using Quarirex;
using Start;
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
            // Only x of the expected start position is compared, to one decimal place.
            Assert.Equal(new Vector3(1172.083f, 66.66f, 1589.911f).x, Player.position.x, 1);
            // The first schematic's notice has faded out (6 s, then 0.5 s to clear) and leaves the screen line; the tutorial that faded in stays.
            Program.RunSeconds(1);
            Program.ShowScreen();
            Assert.Equal("Received Canvas schematic", GameManager.instance.guiDia.NotifyText.text);
            // The notice text is still set on its component, so only the screen dump shows that it
            // faded.
            Assert.DoesNotContain("Received Canvas schematic", Program.LastScreen);
            Assert.Contains("Interact", Program.LastScreen);
        }

        [Fact]
        public void AnEmptyNameKeepsTheNameFieldOpen()
        {
            GameHost.ToMainMenu();
            // An empty string is typed as the name before the wait.
            GameHost.Run("/click NewGame", "", "/wait 8");
            Assert.True(GameManager.isMainMenuOpen);
            Assert.True(GameManager.instance.mainMenu.NameInputField.activeSelf);
        }
    }
}
