using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuLoadGameNeedsASaveAndNewGameGoesToLoading()
    {
        Play.Start();
        Assert.Contains("LoadGame (0.00, 0.00, 0.00) not interactable", Play.Run("show"));
        Assert.Contains("LoadGame is not interactable", Play.Run("click LoadGame"));
        Play.Run("click NewGame");
        Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
