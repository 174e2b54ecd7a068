/*
 * Plays the scenes that Program.Build makes on the stub engine, the way a person would, and checks
 * what the GameManager and the other scripts show. The static constructor hooks Build and then a
 * handler that records the scene's name and its new GameManager, so right after any LoadScene the
 * fields scene and gm describe the scene just built. Run, Lane and Play move time on in 1/60 s
 * frames, pressing keys only on a run's first frame or for the wall that holds a bullet. The
 * engine, PlayerPrefs and these fields are static and shared, so the tests run one at a time and
 * each begins by loading its scene and, where a score matters, setting bestScore.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays scenes that the example builds, frame by frame, with keys and button clicks as a person would.
public class GameTests
{
    /// <summary>
    /// Key i presses wall i, in the order of InBulletCnt.
    /// </summary>
    static readonly KeyCode[] Keys = { KeyCode.J, KeyCode.K, KeyCode.F, KeyCode.R };
    static string scene;
    static GameManager gm;

    static GameTests()
    {
        // Build is added first so the GameManager exists when the second handler looks for it.
        SceneManager.sceneLoaded += Program.Build;
        SceneManager.sceneLoaded += name =>
        {
            scene = name;
            gm = Object.FindObjectsOfType<GameManager>()[0];
        };
    }

    /// <summary>
    /// Keys go down only on the first frame; the frame count is seconds × 60 in all, so Run(0.5f)
    /// gives 30 frames.
    /// </summary>
    static void Run(float seconds, params KeyCode[] keys)
    {
        Engine.Frame(1 / 60f, keys);
        for (int frame = 1; frame < seconds * 60; frame++)
        {
            Engine.Frame(1 / 60f);
        }
    }

    // The first wall that a bullet is in, as the player sees it, once one is.
    static int Lane()
    {
        // Gives up after 600 frames, ten seconds, and then returns -1.
        for (int frame = 0; frame < 600 && !gm.InBulletCnt.Contains(1); frame++)
        {
            Engine.Frame(1 / 60f);
        }
        return Array.IndexOf(gm.InBulletCnt, 1);
    }

    // Blocks each bullet as soon as it is in a wall.
    static void Play(Func<bool> done)
    {
        // Stops after 3600 frames, a minute, if done never turns true; each frame presses the key
        // of the first wall holding a bullet, or nothing.
        for (int frame = 0; frame < 3600 && !done(); frame++)
        {
            int lane = Array.IndexOf(gm.InBulletCnt, 1);
            Engine.Frame(1 / 60f, lane < 0 ? new KeyCode[0] : new[] { Keys[lane] });
        }
    }

    [Fact]
    public void MenuButtonsLoadTheirScenesReStartReloadsAndQuitEnds()
    {
        SceneManager.LoadScene("MainMenu");
        gm.start();
        Assert.Equal("Menu", scene);
        gm.stage();
        Assert.Equal("Mode", scene);
        gm.SelectStage();
        Assert.Equal("StageSelect", scene);
        gm.Stage2();
        Assert.Equal("stage2", scene);
        GameManager before = gm;
        // reStart reloads the current scene, which builds a new GameManager.
        gm.reStart();
        Assert.Equal("stage2", scene);
        Assert.NotSame(before, gm);
        gm.gotoMainManu();
        Assert.Equal("MainMenu", scene);
        bool quit = false;
        Application.quitting += () => quit = true;
        GameManager.Quit();
        Assert.True(quit);
    }

    [Fact]
    public void StageCountsDownPlaysMusicBlocksBulletsClearsAndEndsWhenHeartsAreGone()
    {
        PlayerPrefs.SetInt("bestScore", 0);
        SceneManager.LoadScene("stage1");
        // Each number is checked half a second into its own second, three seconds in all.
        foreach (string count in new[] { "3", "2", "1" })
        {
            Run(0.5f);
            Assert.Equal(count, gm.cntTxt.text);
            Run(0.5f);
        }
        Run(0.1f);
        Assert.False(gm.cntTxt.gameObject.activeSelf);
        AudioSource music = gm.GetComponent<AudioSource>();
        // About 4.5 s after the load the music is still off; 0.3 s later it plays.
        Run(1.4f);
        Assert.False(music.isPlaying);
        Run(0.3f);
        Assert.True(music.isPlaying);

        int lane = Lane();
        Bullet bullet = Object.FindObjectsOfType<Bullet>().Single();
        // The key is pressed on the frame after the bullet reaches its wall, which scores 5 or 10.
        Engine.Frame(1 / 60f, Keys[lane]);
        Assert.Contains(gm.score, new[] { 5, 10 });
        Assert.True(gm.score == 10 ? gm.perfect.isPlaying : gm.good.isPlaying);
        Assert.False(bullet.gameObject.activeInHierarchy);
        Engine.Frame(1 / 60f);
        Assert.Equal(0, gm.InBulletCnt[lane]);
        Assert.Equal(3, gm.heart);

        Play(() => gm.gayClear.activeSelf);
        Assert.Equal(gm.canon.Node.Length, gm.cnt);
        Assert.Equal(3, gm.heart);
        Assert.True(gm.gotoMainManuBtn.activeSelf);

        // Pressing a key whose wall is empty costs a heart; runs 1.1 s apart keep each press out
        // of the one-second guard.
        while (gm.heart > 0)
        {
            Run(1.1f, Keys[Array.IndexOf(gm.InBulletCnt, 0)]);
        }
        Assert.True(gm.reStartBtn.activeSelf);
        Assert.Equal("Score : " + gm.score, gm.FinScore.text);
        Assert.False(gm.canon.gameObject.activeSelf);
        Assert.Equal(gm.score, PlayerPrefs.GetInt("bestScore"));
        Assert.All(gm.heartImage, heart => Assert.Equal(0.5f, heart.color.a));
    }

    [Fact]
    public void HeartsGoForAnEmptyWallAndAMissedBulletNotTwiceInASecondAndAWorseGameKeepsTheBest()
    {
        PlayerPrefs.SetInt("bestScore", 100);
        SceneManager.LoadScene("stage1");
        Run(3.1f);
        // J with no bullet in any wall costs a heart; K half a second later does not.
        Run(0.5f, KeyCode.J);
        Assert.Equal(2, gm.heart);
        Run(0.6f, KeyCode.K);
        Assert.Equal(2, gm.heart);
        // Three seconds without a key let a bullet through, costing one more heart.
        Run(3f);
        Assert.Equal(1, gm.heart);
        Run(1.1f, Keys[Array.IndexOf(gm.InBulletCnt, 0)]);
        Assert.Equal("Score : 0", gm.FinScore.text);
        Run(1.1f, Keys[Array.IndexOf(gm.InBulletCnt, 0)]);
        Assert.Equal(0, gm.heart);
        Assert.Equal(100, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void CharacterSelectBrowsesBothWaysAndTheChoiceIsShownLater()
    {
        SceneManager.LoadScene("Character");
        gm.CharacterBack();
        Engine.Frame(1 / 60f);
        Assert.Equal("Yellow", gm.charName.text);
        Assert.Same(gm.charImage[3], gm.characterObj.sprite);
        gm.CharacterNext();
        gm.CharacterNext();
        Engine.Frame(1 / 60f);
        Assert.Equal("Blue", gm.charName.text);
        gm.characterChoose();
        gm.TextGone();
        Assert.True(gm.chooseText.gameObject.activeSelf);
        Assert.Equal("Blue is chosen!", gm.chooseText.text);
        gm.gotoMainManu();
        Engine.Frame(1 / 60f);
        Assert.Equal("Blue picture", gm.charImg.sprite.name);
    }

    [Fact]
    public void InfinityShowsTheBestScoreAndFiresPastItsList()
    {
        PlayerPrefs.SetInt("bestScore", 35);
        SceneManager.LoadScene("Infinity");
        Engine.Frame(1 / 60f);
        Assert.Equal("BestScore : 35", gm.infinityHighScoreText.text);
        // Infinity keeps firing after level has gone past the last entry of Node.
        Play(() => gm.canon.level > gm.canon.Node.Length);
        Assert.True(gm.canon.level > gm.canon.Node.Length);
    }

    [Fact]
    public void TutorialWaitsForEachBulletSlowsItShowsTheGuideAndStopsTheDamage()
    {
        SceneManager.LoadScene("Tutorial");
        // The tutorial's first bullet lands in wall 3, the R key.
        Assert.Equal(3, Lane());
        Run(1.5f);
        // 1.5 s later that bullet is still held there, and it is the only one.
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Assert.Equal(1, gm.InBulletCnt[3]);
        Text guide = Object.FindObjectsOfType<Wall>()[0].tutorialText;
        Assert.True(guide.gameObject.activeSelf);
        Assert.Equal("R를 눌러 위쪽 대포알을 없애보자!", guide.text);
        Assert.Equal(new Vector3(0, 328, 0), guide.rectTransform.localPosition);
        Run(0.1f, KeyCode.R);
        Assert.Equal(2, Lane());
        Run(1.1f, KeyCode.J);
        Run(1.1f, KeyCode.K);
        Run(1.1f, KeyCode.J);
        Assert.Equal(1, gm.heart);
        Assert.True(gm.stopTroll.gameObject.activeSelf);
    }

    [Fact]
    public void BulletKindsMoveAsTheirScriptsSay()
    {
        SceneManager.LoadScene("stage1");
        Rigidbody2D Fire(int kind)
        {
            // Instantiate activates the copy; the push gives 800 × 0.02 / 4 = 4 units a second
            // upward before each kind's script changes it.
            var body = Object.Instantiate(gm.canon.bullet[kind], new Vector3(0, 2), default).GetComponent<Rigidbody2D>();
            body.AddForce(Vector2.up * 800);
            return body;
        }
        Rigidbody2D speed = Fire(1), pause = Fire(2), turn = Fire(3);
        Transform snail = Fire(4).transform;
        Engine.Frame(1 / 60f);
        Assert.Equal(0.2f, speed.velocity.y, 0.01f);
        Assert.Equal(5, snail.eulerAngles.z, 0.01f);
        Assert.Equal(20 / 60f, snail.position.x, 0.01f);
        Run(0.3f);
        Assert.Equal(0, turn.velocity.y);
        Assert.Equal(4, Math.Abs(turn.velocity.x), 0.01f);
        Run(0.65f);
        Assert.Equal(Vector2.zero, pause.velocity);
        Assert.True(speed.velocity.y > 0.3f);
        Run(0.3f);
        Assert.Equal(4, pause.velocity.y, 0.01f);
    }

    [Fact]
    public void ColorTxtCyclesTheRainbowAndTxtColorTints()
    {
        SceneManager.LoadScene("MainMenu");
        var title = new GameObject("title");
        Text text = title.AddComponent<Text>();
        title.AddComponent<ColorTxt>();
        // Eight colours, checked 0.12 s apart, ending back at red.
        Color[] rainbow = { Color.red, new Color(1, 157f / 255, 0), Color.yellow, Color.green, Color.blue, new Color(0, 27f / 255, 211f / 255), new Color(180f / 255, 0, 1), Color.red };
        foreach (Color color in rainbow)
        {
            Assert.Equal(color, text.color);
            Run(0.12f);
        }
        SpriteRenderer tint = title.AddComponent<SpriteRenderer>();
        title.AddComponent<TxtColor>();
        Engine.Frame(1 / 60f);
        Assert.Equal(new Color(1, 0.3f, 0.3f, 0.5f), tint.color);
    }

    [Fact]
    public void DataLivesOnAcrossScenesAndALaterOneIsDestroyed()
    {
        SceneManager.LoadScene("MainMenu");
        Engine.Frame(1 / 60f);
        Data data = Object.FindObjectsOfType<Data>().Single();
        // Loading Menu removes MainMenu's objects but not the kept Data; reloading MainMenu builds
        // another Data, and only the first one remains.
        SceneManager.LoadScene("Menu");
        SceneManager.LoadScene("MainMenu");
        Engine.Frame(1 / 60f);
        Assert.Same(data, Object.FindObjectsOfType<Data>().Single());
    }
}
