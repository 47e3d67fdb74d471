/*
 * Drives the game through Example under xUnit. xUnit builds a new instance per test, so the
 * constructor's Example.start gives each test a freshly loaded board, though static fields set by
 * a test stay set. The helpers read the board through GameGUI's static fields and TilesScript's
 * row, column and depth. act redirects the console while an action and one frame run, so sounds
 * printed by AudioSource.Play and the clones spawned as effects can both be checked. Tiles are
 * hidden through renderer.active to stand in for matched ones.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's scene is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the example joins it: each test starts Level1 from the startGame scene and plays
/// with the mouse as the host delivers it.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        Example.start(1);
    }

    static GameObject[] inPlay()
    {
        // Only the first puzzletiles entries count; hidden or destroyed tiles are dropped.
        return GameGUI.arrayTilesInPuzzle.Take(GameGUI.puzzletiles).Where(Example.inPlay).ToArray();
    }

    static bool open(GameObject tile)
    {
        return GameGUI.gameGui.isTileOpen(tile);
    }

    static TilesScript at(GameObject tile)
    {
        return tile.GetComponent<TilesScript>();
    }

    static GameObject[] openPair(bool sameFace)
    {
        GameObject[] open = inPlay().Where(GameTests.open).ToArray();
        // Ordered pairs are built, so (a, b) and (b, a) both appear. First throws when no pair
        // exists, so the result is never null.
        return (from a in open from b in open where a != b && (at(a).tile == at(b).tile) == sameFace select new[] { a, b }).First();
    }

    static bool aboveTwin(TilesScript upper, TilesScript lower)
    {
        // For example, a depth 1 tile at row 2, column 3 lies over a same-face depth 0 tile at row
        // 1, column 4.
        return upper.tile == lower.tile && upper.depth == lower.depth + 1 &&
            Math.Abs(upper.row - lower.row) <= 1 && Math.Abs(upper.column - lower.column) <= 1;
    }

    static void assertNoTwinAboveAndAnOpenPair()
    {
        TilesScript[] tiles = inPlay().Select(at).ToArray();
        Assert.DoesNotContain(tiles, upper => tiles.Any(lower => aboveTwin(upper, lower)));
        // openPair throws rather than returning null, so this fails through that exception when no
        // open matching pair exists.
        Assert.NotNull(openPair(true));
    }

    // Runs the action and a frame; gives what was printed (the sounds played) and the effects it spawned.
    static (string printed, GameObject[] spawned) act(Action action)
    {
        GameObject[] before = Engine.sceneObjects;
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
            Engine.RunFrame();
        }
        finally
        {
            // Restoring in finally keeps a failing action from leaving later output redirected.
            Console.SetOut(console);
        }
        return (printed.ToString(), Example.effects(before));
    }

    [Fact]
    public void StartGameOpensLevel1()
    {
        Assert.Equal("game", Application.loadedLevelName);
        GameObject[] tiles = inPlay();
        // Level1 has 16 tiles. Each face appears exactly twice under the same name, and the names
        // carry no clone suffix.
        Assert.Equal(16, tiles.Length);
        string level = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Puzzles/Level1.txt"));
        foreach (GameObject tile in tiles)
        {
            TilesScript t = at(tile);
            Assert.Contains("tile=" + t.row + "|" + t.column + "|" + t.depth + "|", level);
            Assert.DoesNotContain("(", tile.name);
            Assert.Equal(2, tiles.Count(other => at(other).tile == t.tile && other.name == tile.name));
        }
        // No two tiles share a row, column and depth slot.
        Assert.Equal(16, tiles.Select(t => (at(t).row, at(t).column, at(t).depth)).Distinct().Count());
        assertNoTwinAboveAndAnOpenPair();
    }

    [Fact]
    public void GameSceneSendsThePlayerToStartGameUntilStarted()
    {
        GameGUI.started = false;
        Application.LoadLevel("game");
        // A single RunFrame follows the chained loads: game sends the player back to startGame
        // before any tile is built.
        Engine.RunFrame();
        Assert.Equal("startGame", Application.loadedLevelName);
        Assert.DoesNotContain(Engine.sceneObjects, go => go.GetComponent<TilesScript>() != null);
    }

    [Fact]
    public void SoundEffectPlaysByNameUnlessMuted()
    {
        SoundEffect.Play(Sound.click);
        AudioSource audio = SoundEffect.Instance._audio;
        Assert.Equal("click", audio.clip.name);
        Assert.Equal(0.5f, audio.volume);
        Assert.True(audio.isPlaying);
        SoundEffect.Stop();
        Assert.False(audio.isPlaying);

        // With SoundOn set to 1, a new instance still sets the clip but does not play it. The
        // finally block sets 0 again so later tests hear sound.
        PlayerPrefs.SetInt("SoundOn", 1);
        try
        {
            UnityEngine.Object.Destroy(SoundEffect.Instance.gameObject);
            SoundEffect.Play(Sound.click);
            Assert.Equal("click", SoundEffect.Instance._audio.clip.name);
            Assert.False(SoundEffect.Instance._audio.isPlaying);
        }
        finally
        {
            PlayerPrefs.SetInt("SoundOn", 0);
            UnityEngine.Object.Destroy(SoundEffect.Instance.gameObject);
        }
    }

    [Fact]
    public void OpenTilesFollowTheLayersAndSideNeighbours()
    {
        GameObject[] tiles = inPlay();
        // Every tile of the lower layer lies within one row and column of an upper tile.
        Assert.All(tiles, tile => Assert.Equal(at(tile).depth == 1, open(tile)));
        // Hiding the upper layer leaves the lower one as the board, as if those tiles had been
        // matched.
        foreach (GameObject tile in tiles.Where(tile => at(tile).depth == 1)) tile.renderer.active = false;
        // Row ends are open; the others have a neighbour 2 columns away on both sides.
        Assert.All(tiles.Where(Example.inPlay), tile => Assert.Equal(at(tile).column % 6 == 0, open(tile)));
        // Once the tile at row 0, column 0 is gone, the tile at column 2 has no left neighbour and
        // opens.
        tiles.First(tile => Example.inPlay(tile) && at(tile).row == 0 && at(tile).column == 0).renderer.active = false;
        Assert.True(open(tiles.First(tile => at(tile).row == 0 && at(tile).column == 2)));
    }

    [Fact]
    public void ClickOnAnOpenTileSelectsIt()
    {
        GameObject tile = openPair(true)[0];
        act(() => Example.click(tile));
        Assert.Same(tile, GameGUI.selectedtile);
        Assert.True(GameGUI.selectedeffect.active);
        Assert.Equal(tile.transform.position, GameGUI.selectedeffect.transform.position);
    }

    [Fact]
    public void MatchingPairIsRemovedWithTheSuitsEffectAndSound()
    {
        GameObject[] pair = openPair(true);
        act(() => Example.click(pair[0]));
        var (printed, spawned) = act(() => Example.click(pair[1]));
        Assert.False(pair[0].active || pair[1].active);
        Assert.Null(GameGUI.selectedtile);
        Assert.False(GameGUI.selectedeffect.active);
        Assert.False(GameGUI.showWin);
        // Each entry holds a substring of the face name, the effect prefab and the clip; wind and
        // season have neither an effect nor a sound.
        string[] suit = new[] {
            new[] { "bamboo_", "bambooEffect", "bamboo-tile" }, new[] { "circle_", "circleEffect", "circle-tile" },
            new[] { "character_", "characterEffect", "character-tile" }, new[] { "dragons_1", "dragonEffect", "red-dragon" },
            new[] { "dragons_2", "dragonEffect", "green-dragon" }, new[] { "dragons_3", "dragonEffect", "white-dragon" },
            new[] { "wind_", null, null }, new[] { "season_", null, null } }.Single(s => pair[0].name.Contains(s[0]));
        if (suit[1] == null)
        {
            Assert.Empty(spawned);
            Assert.DoesNotContain("sound:", printed);
            return;
        }
        // One effect is spawned at each tile's position, in the order of the clicks.
        Assert.Equal(new[] { pair[0].transform.position, pair[1].transform.position }, spawned.Select(e => e.transform.position));
        Assert.All(spawned, e => Assert.Equal(suit[1] + "(Clone)", e.name));
        Assert.Equal("sound: " + suit[2], printed.Trim());
    }

    [Fact]
    public void MismatchSelectsTheOtherTileWithTheBadTileSound()
    {
        GameObject[] tiles = openPair(false);
        act(() => Example.click(tiles[0]));
        string printed = act(() => Example.click(tiles[1])).printed;
        Assert.Same(tiles[1], GameGUI.selectedtile);
        Assert.True(tiles[0].active && tiles[1].active);
        Assert.Equal("sound: bad-tile", printed.Trim());
    }

    [Fact]
    public void BlockedTileSleepsAndSelectsNothing()
    {
        // The first blocked tile; at the start, that is a lower-layer tile.
        GameObject tile = inPlay().First(t => !open(t));
        var (printed, spawned) = act(() => Example.click(tile));
        Assert.Null(GameGUI.selectedtile);
        Assert.Equal("sound: sleeping", printed.Trim());
        Assert.Equal("sleepEffect(Clone)", spawned.Single().name);
        Assert.Equal(tile.transform.position, spawned.Single().transform.position);
    }

    [Fact]
    public void SlidingOffBeforeReleaseSelectsNothing()
    {
        act(() => Example.drag(openPair(true)[0]));
        Assert.Null(GameGUI.selectedtile);
        Assert.False(GameGUI.selectedeffect2.active);
    }

    [Fact]
    public void RemovingTheLastPairWinsWithTheCirclePairsSound()
    {
        GameObject[] circles = inPlay().Where(tile => tile.name.Contains("circle")).ToArray();
        // The rest as if matched: a matched tile is hidden.
        foreach (GameObject tile in inPlay().Except(circles)) tile.renderer.active = false;
        act(() => Example.click(circles[0]));
        var (printed, spawned) = act(() => Example.click(circles[1]));
        Assert.Equal("sound: circle-tile", printed.Trim());
        Assert.Equal(2, spawned.Count(e => e.name == "circleEffect(Clone)"));
        Assert.True(GameGUI.showWin);
        Assert.InRange(GameGUI.starsWon, 1, 3);
        // After the win, the tiles are destroyed, not just hidden.
        Assert.DoesNotContain(Engine.sceneObjects, go => go.GetComponent<TilesScript>() != null);
    }

    [Fact]
    public void ReshuffleOfAFullBoardKeepsTwinsApartAndAPairOpen()
    {
        act(() => Example.click(openPair(true)[0]));
        act(() => GameGUI.gameGui.reshuffleTilePositions());
        Assert.Null(GameGUI.selectedtile);
        Assert.False(GameGUI.selectedeffect.active);
        assertNoTwinAboveAndAnOpenPair();
    }

    [Fact]
    public void ReshuffleOfFewTilesLaysThemFlatAndOpen()
    {
        // Eight tiles are left in play for the reshuffle.
        foreach (GameObject tile in inPlay().Skip(8)) tile.renderer.active = false;
        act(() => GameGUI.gameGui.reshuffleTilePositions());
        Assert.All(inPlay(), tile =>
        {
            Assert.Equal(0, at(tile).depth);
            Assert.Contains(at(tile).column, new[] { 0, 3 });
            Assert.True(open(tile));
        });
    }

    [Fact]
    public void SkipEndsTheLevelWithAWin()
    {
        act(() => GameGUI.gameGui.destroyPuzzleWithoutPlaying());
        Assert.Empty(inPlay());
        Assert.True(GameGUI.showWin);
        Assert.InRange(GameGUI.starsWon, 1, 3);
    }

    [Fact]
    public void CollectedCrystalIsHiddenWithTheCollectEffect()
    {
        // Any object can be collected; the crystal need not come from a prefab.
        GameObject crystal = new GameObject("Crystal");
        crystal.transform.position = new Vector3(1, 2, 3);
        var spawned = act(() => GameGUI.gameGui.collectCrystal(crystal)).spawned;
        Assert.False(crystal.active);
        Assert.Equal("crystalCollectEffect(Clone)", spawned.Single().name);
        Assert.Equal(crystal.transform.position, spawned.Single().transform.position);
    }

    [Fact]
    public void PauseIsFlaggedOnlyDuringUnpausedPlay()
    {
        act(Example.pause);
        Assert.True(GameGUI.escPaused);
        GameGUI.escPaused = false;
        // Setting gamePaused blocks the flag, and so does clearing gamePlaying below. escPaused is
        // reset between the checks so each one starts unflagged.
        GameGUI.gamePaused = true;
        act(Example.pause);
        Assert.False(GameGUI.escPaused);
        GameGUI.gamePaused = false;
        GameGUI.gamePlaying = false;
        act(Example.pause);
        Assert.False(GameGUI.escPaused);
    }
}
