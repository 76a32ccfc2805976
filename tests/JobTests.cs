// One test a job with the rules it rests on, through the scenes the example builds.
// The stand-in's state is static, so the tests run one at a time.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor below runs before every test.
/// </summary>
public class JobTests
{
    // A PlayerPrefs file of the tests' own, never the one a run uses.
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "beach-tests-playerprefs.txt");

    public JobTests()
    {
        // The path is read again on every Save, but the values PlayerPrefs holds stay cached in
        // memory from one test to the next.
        System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        // Reads the file if it has not been read yet and then empties the cache, so keys left by
        // an earlier test or run don't carry over; the file keeps its lines until the next Save.
        PlayerPrefs.DeleteAll();
        Example.registerScenes();
    }

    /// <summary>
    /// The queued load happens at the end of the first frame, and the second frame runs Start and
    /// the first Update; with 1 the scene is built and awake, but no script has started.
    /// </summary>
    static void load(string scene, int frames = 2)
    {
        SceneManager.LoadScene(scene);
        run("frames " + frames);
    }

    /// <summary>
    /// The screen lines the commands return are dropped; the tests check objects directly.
    /// </summary>
    static void run(params string[] commands)
    {
        foreach (string command in commands)
            Example.command(command);
    }

    /// <summary>
    /// Each helper throws if the named object is not in the active scene.
    /// </summary>
    static T find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static string scene => SceneManager.GetActiveScene().name;
    static Transform player => GameObject.Find("Player").transform;
    static Transform inventory => GameObject.Find("Inventory").transform;
    static int count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    [Fact]
    public void menuSettingsFirstRunThenSaved()
    {
        // The high score set here is expected back as 0 after a Menu load with no saved settings,
        // along with enableAudio 1 and reverseControl 0, and enableAudio=1 must already be written
        // to the file.
        PlayerPrefs.SetInt("highScore", 4);
        load("Menu");
        Assert.Equal(new[] { 1, 0, 0 }, new[] { "enableAudio", "reverseControl", "highScore" }.Select(PlayerPrefs.GetInt));
        Assert.Contains("enableAudio=1", File.ReadAllText(prefsFile));
        Assert.True(find<Toggle>("AudioToggle").isOn);
        Assert.False(find<Toggle>("ControlToggle").isOn);

        // The second load reads what is stored: the toggles follow these values and the volume is
        // 0.
        PlayerPrefs.SetInt("enableAudio", 0);
        PlayerPrefs.SetInt("reverseControl", 1);
        load("Menu");
        Assert.False(find<Toggle>("AudioToggle").isOn);
        Assert.True(find<Toggle>("ControlToggle").isOn);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void audioToggleSetsVolume()
    {
        load("Menu");
        // Each "audio" flips the toggle once, and the volume follows: 0, then 1.
        run("audio");
        Assert.Equal(0, AudioListener.volume);
        run("audio");
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void playSavesSettingsAndLoadsAfterFade()
    {
        load("Menu");
        // After play, 30 frames of the one-second fade leave the alpha near 0.5; the scene changes
        // only after 60 frames of fade, so 32 more frames (62 in all) are enough.
        run("audio", "control", "play", "frames 30");
        Assert.Contains("enableAudio=0", File.ReadAllText(prefsFile));
        Assert.Contains("reverseControl=1", File.ReadAllText(prefsFile));
        Assert.Equal("Menu", scene);
        Assert.InRange(find<Image>("Overlay").color.a, 0.4f, 0.6f);
        run("frames 32");
        Assert.Equal("MainGame", scene);

        // Play again from Result writes no settings.
        PlayerPrefs.DeleteAll();
        // Clearing first lets HasKey show that the Result scene's play button stored no
        // enableAudio.
        load("Result");
        run("play", "frames 62");
        Assert.Equal("MainGame", scene);
        Assert.False(PlayerPrefs.HasKey("enableAudio"));
    }

    [Fact]
    public void holdMovesRightReleaseWalksBackToShore()
    {
        load("MainGame");
        // With input off, holding space leaves the player at its start x of -6.
        find<PlayerController>("Player").setAcceptInput(false);
        run("space 10");
        Assert.Equal(-6, player.position.x, 3);
        find<PlayerController>("Player").setAcceptInput(true);
        // Ten frames at moveSpeed 0.1 take it from -6 to -5, facing right with the running sound
        // on.
        run("space 10");
        Assert.Equal(-5, player.position.x, 3);
        Assert.Equal(1, player.localScale.x);
        Assert.True(find<AudioSource>("Player").isPlaying);
        // A touch turns it to face left without moving it within these ten frames.
        run("touch 5", "frames 5");
        Assert.Equal(-5, player.position.x, 3);
        Assert.Equal(-1, player.localScale.x);
        run("frames 20");
        // Then it walks back to minX -5.5; the range allows just over one 0.1 step past it.
        Assert.InRange(player.position.x, -5.61f, -5.49f);
        Assert.False(find<AudioSource>("Player").isPlaying);
    }

    [Fact]
    public void reversedControlsWalkLeftWhenHeld()
    {
        PlayerPrefs.SetInt("reverseControl", 1);
        load("MainGame");
        // With reverseControl, no input moves the player right: ten frames at 0.1 add 1.
        float x = player.position.x;
        run("frames 10");
        Assert.Equal(x + 1, player.position.x, 3);
        // Holding space then walks it back to about -5.5, facing left.
        run("space 30");
        Assert.InRange(player.position.x, -5.61f, -5.49f);
        Assert.Equal(-1, player.localScale.x);
    }

    [Fact]
    public void carriedItemScoresAtShore()
    {
        load("MainGame");
        // Ten held frames bring the player to -5, then "hit" picks up the first floating item.
        run("space 10", "hit floatingObject");
        GameObject item = inventory.GetChild(0).gameObject;
        Assert.Equal(0.4f, item.transform.localPosition.y, 3);
        Assert.Null(item.GetComponent<Rigidbody2D>());
        run("space 300");
        // It follows a frame behind.
        Assert.InRange(player.position.x - item.transform.position.x, 0, 0.11f);
        // One item at a time.
        GameObject other = GameObject.FindGameObjectsWithTag("floatingObject").Last();
        // Engine.Frame is used directly so that the last tagged item is touched, not the first one
        // that "hit" would take.
        Engine.Frame(() => player.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other }));
        Assert.Equal(1, inventory.childCount);
        // 320 frames without input are enough to walk back to shore, where the carried item is
        // used up.
        run("frames 320");
        Assert.Equal(0, inventory.childCount);
        // The GameController saves the score in its next Update: one item brought back gives
        // lastScore 1.
        find<PlayerController>("Player").setGameOver(true);
        run("frames 1");
        Assert.Equal(1, PlayerPrefs.GetInt("lastScore"));
    }

    [Fact]
    public void oneCoconutPerIdlePeriod()
    {
        load("MainGame");
        // Before the player has moved, 200 idle frames bring no coconut.
        run("frames 200");
        Assert.Equal(0, count("coconut"));
        // coconutSpawnDelay is 2 s, or 120 frames: 100 idle frames after moving are too few, 130
        // are enough, and exactly one coconut appears at the spawner's y of 4.
        run("space 2", "frames 100");
        Assert.Equal(0, count("coconut"));
        run("frames 30");
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("coconut").Single().transform.position.y, 3);
        // With selfDestroyTime 3 s, or 180 frames, the coconut is gone 200 frames later.
        run("frames 200");
        Assert.Equal(0, count("coconut"));
    }

    [Fact]
    public void coconutHitEndsGameAndDropsItem()
    {
        load("MainGame");
        // 125 idle frames pass the 120-frame delay, so a coconut exists before "hit coconut" runs.
        run("space 2", "frames 125", "space 5", "hit floatingObject");
        GameObject item = inventory.GetChild(0).gameObject;
        run("hit coconut");
        Assert.True(find<PlayerController>("Player").isGameOver());
        Assert.Equal(1, player.localScale.x);
        Assert.False(find<AudioSource>("Player").isPlaying);
        Assert.Null(item.transform.parent);
        Assert.NotNull(item.GetComponent<Rigidbody2D>());
        Assert.Equal(20, player.rotation.eulerAngles.z);
    }

    [Fact]
    public void drownsOnlyBelowThreshold()
    {
        load("MainGame");
        // 118 frames plus the one that "water" runs come to about 2 s, half of waveTime 4, when
        // the wave is low (see the wave test) and the player's height over it stays above
        // drunkTreshold 0.7.
        run("frames 118", "water");
        Assert.False(find<PlayerController>("Player").isGameOver());
        // At 240 frames, one full waveTime, the wave is back at its top, where the gap of 0.5 is
        // under 0.7, so this contact drowns the player.
        run("frames 120", "water");
        Assert.True(find<PlayerController>("Player").isGameOver());
        Assert.Equal(-1, player.localScale.x);
        Assert.Same(find<PlayerController>("Player").drunkSound, find<AudioSource>("Player").lastOneShot);
    }

    [Fact]
    public void gameOverSavesScoreAndLoadsResult()
    {
        // A stale lastScore of 7 is expected to be overwritten with 0, because nothing was scored.
        PlayerPrefs.SetInt("lastScore", 7);
        load("MainGame");
        run("space 5");
        find<PlayerController>("Player").setGameOver(true);
        Assert.False(find<AudioSource>("Player").isPlaying);
        run("space 30");
        // Five held frames brought x from -6 to -5.5; after game over, 30 more held frames move it
        // no further.
        Assert.Equal(-5.5f, player.position.x, 3);
        Assert.Equal(0, PlayerPrefs.GetInt("lastScore"));
        Assert.Equal("MainGame", scene);
        // The 30 frames above cover half of the one-second fade; 32 more finish it, and the load
        // follows.
        run("frames 32");
        Assert.Equal("Result", scene);
    }

    [Fact]
    public void resultShowsScoresAndRecordOnlyWhenBeaten()
    {
        PlayerPrefs.SetInt("lastScore", 5);
        PlayerPrefs.SetInt("highScore", 3);
        // A last score of 5 over a high score of 3 becomes the high score too; after 10 frames
        // NewRecord's red has moved from 0.6 into 0.7–0.8. enableAudio is unset here, so the
        // volume is 0.
        load("Result", 10);
        Assert.Equal(new[] { "5", "5" }, new[] { "LastScore", "HighScore" }.Select(name => find<Text>(name).text));
        Assert.InRange(find<Text>("NewRecord").color.r, 0.7f, 0.8f);
        Assert.Equal(0.2f, find<Text>("NewRecord").color.g, 3);
        Assert.Equal(0, AudioListener.volume);

        // Now 2 is under the stored 5: the high score stays, NewRecord is not found, and
        // enableAudio 1 gives volume 1.
        PlayerPrefs.SetInt("lastScore", 2);
        PlayerPrefs.SetInt("enableAudio", 1);
        load("Result");
        Assert.Equal(new[] { "2", "5" }, new[] { "LastScore", "HighScore" }.Select(name => find<Text>(name).text));
        Assert.Null(GameObject.Find("NewRecord"));
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void itemsFollowCumulativeWeightsAndSpawnTime()
    {
        load("MainGame");
        // With spawnTime 3 s (180 frames) plus up to 2 s of randomDelay, 170 frames hold one item
        // and 310 hold two.
        run("frames 170");
        Assert.Equal(1, count("floatingObject"));
        run("frames 140");
        Assert.Equal(2, count("floatingObject"));

        // One frame leaves the spawner unstarted, so the fields changed below are in place when
        // its Start runs.
        load("MainGame", 1);
        ObjectSpawner spawner = find<ObjectSpawner>("ItemSpawner");
        // A weight of 0 for Bottle means it never spawns, while Can and Shell, at 0.5 each, both
        // appear within 40 frames with no wait between spawns.
        spawner.probabilityList = new[] { 0, 0.5f, 0.5f };
        spawner.spawnTime = spawner.randomDelay = 0;
        run("frames 40");
        string[] names = GameObject.FindGameObjectsWithTag("floatingObject").Select(item => item.name).ToArray();
        Assert.DoesNotContain("Bottle(Clone)", names);
        Assert.Contains("Can(Clone)", names);
        Assert.Contains("Shell(Clone)", names);
    }

    [Fact]
    public void waveGoesDownAndBackWithFlowAngles()
    {
        load("MainGame");
        Transform wave = GameObject.Find("Wave").transform;
        // After 60 frames the flow angle is 55–84; after 122 the wave is near its low point with
        // an angle of 125–154; after 240, one waveTime, it is back at (0, -2.5).
        run("frames 60");
        Assert.InRange(find<BuoyancyEffector2D>("Wave").flowAngle, 55, 84);
        run("frames 62");
        Assert.InRange(wave.position.y, -3.5f, -2.74f);
        Assert.InRange(find<BuoyancyEffector2D>("Wave").flowAngle, 125, 154);
        run("frames 118");
        Assert.Equal(-2.5f, wave.position.y, 2);
        Assert.Equal(0, wave.position.x, 2);
    }

    [Fact]
    public void fishSwimLeftWithTheWave()
    {
        // Three frames are enough for exactly one fish to be in the scene.
        load("MainGame", 3);
        Transform fish = Object.FindObjectsOfType<FishProperty>().Single().transform;
        Assert.Equal("waveSprite", fish.parent.gameObject.name);
        Assert.InRange(fish.position.y, -5.5f, -4.5f);
        Vector3 start = fish.localPosition;
        run("frames 30");
        // The fish keeps its local height and moves left 0.03 to 0.1 per frame relative to
        // waveSprite.
        Assert.Equal(start.y, fish.localPosition.y, 3);
        Assert.InRange((start.x - fish.localPosition.x) / 30, 0.0299f, 0.1001f);
    }

    [Fact]
    public void cloudsDriftLeft()
    {
        load("MainGame");
        Transform cloud = Object.FindObjectsOfType<CloudProperty>().Single().transform;
        float x = cloud.position.x;
        run("frames 10");
        // The cloud drifts left by 0.001 to 0.01 per frame.
        Assert.InRange((x - cloud.position.x) / 10, 0.00099f, 0.01001f);
    }

    [Fact]
    public void objectsPastTheEdgeAreRemoved()
    {
        load("MainGame", 3);
        Object.FindObjectsOfType<CloudProperty>().Single().transform.position = new Vector2(-21, 4);
        Object.FindObjectsOfType<FishProperty>().Single().transform.position = new Vector2(0, -21);
        // One frame after a cloud is moved to x -21 and a fish to y -21, both are gone, since
        // removal happens at that frame's end.
        run("frames 1");
        Assert.Empty(Object.FindObjectsOfType<CloudProperty>());
        Assert.Empty(Object.FindObjectsOfType<FishProperty>());
    }

    [Fact]
    public void titlePulsesTowardWhiteAndBack()
    {
        load("Menu", 1);
        run("frames 31");
        // After 31 frames, red and blue have both risen by 0.31, from 0.5 and 0.1; 32 more frames
        // bring red back near 0.5.
        Assert.Equal(0.81f, find<Text>("Title").color.r, 3);
        Assert.Equal(0.41f, find<Text>("Title").color.b, 3);
        run("frames 32");
        Assert.InRange(find<Text>("Title").color.r, 0.48f, 0.52f);
    }

    [Fact]
    public void logoBobsUpAndBack()
    {
        load("Menu", 1);
        // With maxMovePos 0.5, the logo is up 0.5 after 120 frames (2 s) and back at 0 after 240.
        run("frames 120");
        Assert.Equal(0.5f, GameObject.Find("Logo").transform.position.y, 2);
        run("frames 120");
        Assert.Equal(0, GameObject.Find("Logo").transform.position.y, 2);
    }
}
