using DigIt;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest {
    static string Text (string path) { return GameObject.Find(path).GetComponentInChildren<Text>().text; }

    [Fact]
    public void StartUpShowsTheMainMenu () {
        Play();
        Assert.True(MainView.instance.container.activeSelf);
        Assert.False(GameView.instance.container.activeSelf);
        Assert.False(StageView.instance.container.activeSelf);
        Assert.Equal("开始游戏", Text("Canvas/Main/Box/PlayButton"));
        Assert.Equal("Level 1", Text("Canvas/Main/Box/LevelButton"));
    }
}
