/*
 * Checks visual pieces of running scenes: the game scene's debug text, frame-rate label and log
 * overlay, the game camera's depth mode and shader time, the text benchmark's spawns, and the
 * letter spacing of the menu's record label. Each test starts the game through the test host and
 * reads components or vertices back.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : TestBase
{
    [Fact]
    public void TheGameSceneShowsTheDebugReadoutTheFrameRateAndTheLog()
    {
        // Seed 1 makes the random draws repeatable, and tutorialDone makes Play go straight to the
        // game scene; a spawned coin is then moved onto the player to be collected.
        UnityEngine.Random.InitState(1);
        StartTo("MainMenu");
        PlayerDataLogic.instance.playerData.tutorialDone = true;
        Host.Click("Play");
        RunUntil(() => SceneManager.GetActiveScene().name == "Game", 5);
        Engine.Run(1);
        Host.Swipe("up");
        var debug = Host.Find("Canvas/DebugText").GetComponent<Text>();
        Coin coin = null;
        RunUntil(() => (coin = Object.FindObjectOfType<Coin>()) != null, 10);
        coin.transform.position = Host.Find("Player").transform.position;
        RunUntil(() => debug.text.Contains("Coins: 1"), 5);
        Debug.Log("Reporter line");
        Engine.Frame();

        // Distance is Time.time times 5 times 2, truncated, e.g. 34 m at 3.4 seconds; 33.3 ms is
        // 1000 divided by 30 frames per second.
        Assert.Equal(" Coins: 1\n Followers: 0\n PlayerPosition: 3\n TimePlayed: " + (int)Time.time + "s Distance: " + (int)(Time.time * 5 * 2) + "m\n Swipe: Up", debug.text);
        Assert.Contains("33.3 ms (30 fps)", Engine.guiLabels);
        Assert.Contains("Reporter line", Engine.guiLabels);
        AssertNoErrors();
    }

    [Fact]
    public void TheGameCameraRendersDepthAndPublishesUnityTime()
    {
        StartTo("MainMenu");
        Host.Execute("scene Game");
        Engine.Run(0.5f);
        var camera = Host.Find("Main Camera");

        Assert.Equal(DepthTextureMode.Depth, camera.GetComponent<Camera>().depthTextureMode);
        Assert.Equal(Time.time, Shader.GetGlobalFloat("unityTime"));

        var depth = camera.GetComponent<TCP2_CameraDepth>();
        // With RenderDepth off, re-enabling the component removes only the Depth flag, so
        // Depth|DepthNormals becomes DepthNormals and other modes set on the camera survive.
        camera.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth | DepthTextureMode.DepthNormals;
        depth.enabled = false;
        depth.RenderDepth = false;
        depth.enabled = true;
        Assert.Equal(DepthTextureMode.DepthNormals, camera.GetComponent<Camera>().depthTextureMode);
    }

    [Theory]
    [InlineData(0, typeof(TextMeshPro))]
    [InlineData(1, typeof(TextMesh))]
    public void Benchmark03SpawnsItsTextsBySpawnType(int spawnType, System.Type kind)
    {
        Host.Start();
        Host.Execute("scene Benchmark03");
        Build.Set(Object.FindObjectOfType<TMPro.Examples.Benchmark03>(), new { SpawnType = spawnType });
        Engine.Frame();

        // Twelve texts of the chosen kind are found: type 0 spawns TextMeshPro objects showing @,
        // type 1 TextMesh objects with the expected font.
        var texts = Engine.Hierarchy().Select(g => g.GetComponent(kind)).Where(c => c != null).ToList();
        Assert.Equal(12, texts.Count);
        if (spawnType == 0)
            Assert.All(texts, t => Assert.Equal("@", ((TextMeshPro)t).text));
        else
            Assert.All(texts, t => Assert.Equal("Arial", ((TextMesh)t).font.name));
        AssertNoErrors();
    }

    /// <summary>The menu's record label, spaced by 10 in the scene: each character's shift is its quad's x
    /// less where the Text put it (half the font size per column).</summary>
    [Theory]
    [InlineData(TextAnchor.UpperLeft, "0 2 4 | 0 2")]
    [InlineData(TextAnchor.MiddleCenter, "-2 0 2 | -1 1")]
    [InlineData(TextAnchor.LowerRight, "-4 -2 0 | -2 0")]
    public void LetterSpacingSpreadsEachLineFromItsAnchor(TextAnchor alignment, string shifts)
    {
        StartTo("MainMenu");
        var text = Host.Find("Menu/Record").GetComponent<Text>();
        text.alignment = alignment;
        text.fontSize = 20;
        text.text = "abc\nde";

        // Each character's quad starts every 6 vertices; index 3 is the newline, so 0 to 2 are the
        // first line and 4 to 5 the second. The left anchor keeps the first character still, the
        // right anchor the last, and the centre spreads both ways, e.g. -1 and 1 for the
        // two-character line.
        var x = Enumerable.Range(0, 6).Select(i => text.vertices[i * 6].position.x).ToArray();
        Assert.Equal(shifts, string.Join(" ", x[0], x[1] - 10, x[2] - 20) + " | " + string.Join(" ", x[4], x[5] - 10));
    }
}
