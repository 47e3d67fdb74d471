// Plays the engine's part for the game's scripts: keeps the prefabs, registers and loads the
// scenes, runs frames, and turns typed commands into the mouse.
using System;
using System.Linq;
using UnityEngine;

public static class Example
{
    // The faces in the order the level files number them.
    static readonly string[] faces = {
        "tile_bamboo_1_1", "tile_circle_1_1", "tile_character_1_1", "tile_dragons_1_1",
        "tile_dragons_2_1", "tile_dragons_3_1", "tile_wind_1_1", "tile_season_1_1" };

    /// <summary>
    /// Level 1 is used when there is no argument, and int.Parse throws on an argument that is not a
    /// number. Input ends at end of stream or at a line reading quit, with surrounding spaces
    /// allowed.
    /// </summary>
    public static void Main(string[] args)
    {
        start(args.Length > 0 ? int.Parse(args[0]) : 1);
        // Passing the whole current scene as the snapshot means no object counts as new, so the
        // first print lists only the board.
        print(Engine.sceneObjects);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            GameObject tile = null;
            if (command == "click" || command == "drag")
            {
                int index;
                // The index is checked against puzzletiles rather than the array length. A missing
                // or extra word, a non-number or an index out of range all leave tile null; for
                // example, "click 3" with 16 tiles takes entry 3.
                if (words.Length == 2 && int.TryParse(words[1], out index) && index >= 0 && index < GameGUI.puzzletiles)
                    tile = GameGUI.arrayTilesInPuzzle[index];
                // A matched (inactive) or destroyed tile is refused here, before any mouse message
                // reaches it.
                if (tile == null || !inPlay(tile))
                {
                    Console.WriteLine("no such tile in play: " + line);
                    continue;
                }
            }
            // The snapshot is taken before the command, so print lists only the effects spawned by
            // the command and its frame.
            GameObject[] before = Engine.sceneObjects;
            switch (command)
            {
                case "click": click(tile); break;
                case "drag": drag(tile); break;
                case "shuffle": GameGUI.gameGui.reshuffleTilePositions(); break;
                case "skip": GameGUI.gameGui.destroyPuzzleWithoutPlaying(); break;
                case "pause": pause(); break;
                default:
                    Console.WriteLine("unknown command: " + line + " (click N, drag N, shuffle, skip, pause, quit)");
                    // continue skips the frame and the print, so an unknown command leaves the
                    // game untouched.
                    continue;
            }
            // One frame lets new objects start and Update and coroutines react before the board is
            // printed.
            Engine.RunFrame();
            print(before);
        }
    }

    static GameObject prefab(string name)
    {
        // The constructor puts the object in the scene and KeepAsPrefab takes it out again.
        // Resources.Load can then find it by name, and it never gets Start or Update.
        return Engine.KeepAsPrefab(new GameObject(name));
    }

    // A scene's object is built inactive, wired, then made active, as a loaded scene is.
    static GameObject inactive(string name)
    {
        GameObject go = new GameObject(name);
        // While the object is inactive, AddComponent holds back Awake; it runs at SetActive(true),
        // after the scene's fields are filled in.
        go.SetActive(false);
        return go;
    }

    /// <summary>Keeps the prefabs, registers both scenes, loads startGame and runs frames until the level is in play.</summary>
    public static void start(int level)
    {
        GameObject[] tiles = new GameObject[faces.Length];
        for (int i = 0; i < faces.Length; i++)
        {
            tiles[i] = prefab(faces[i]);
            // Each tile prefab carries a Renderer, so copies carry one too; the tests hide tiles
            // through renderer.active.
            tiles[i].AddComponent<Renderer>();
        }
        GameObject sound = prefab("SoundEffect");
        // The prefab is out of the scene, so its SoundEffect does not wake; only copies do.
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundEffect>();
        GameObject crystalCollectEffect = prefab("crystalCollectEffect"), bambooEffect = prefab("bambooEffect"),
            circleEffect = prefab("circleEffect"), characterEffect = prefab("characterEffect"),
            dragonEffect = prefab("dragonEffect"), sleepEffect = prefab("sleepEffect"), vanishEffect = prefab("vanishEffect");

        // Each load runs the builder again, so a scene's objects are made fresh every time, while
        // the prefabs are shared across loads.
        Engine.RegisterScene("startGame", () =>
        {
            GameObject go = inactive("StartGame");
            go.AddComponent<StartGame>().level = level;
            go.SetActive(true);
        });
        Engine.RegisterScene("game", () =>
        {
            GameObject selected = inactive("SelectedEffect"), selected2 = inactive("SelectedEffect2"), go = inactive("GameGUI");
            GameGUI gui = go.AddComponent<GameGUI>();
            gui.tiles = tiles;
            gui.crystalCollectEffect = crystalCollectEffect;
            gui.bambooEffect = bambooEffect;
            gui.circleEffect = circleEffect;
            gui.characterEffect = characterEffect;
            gui.dragonEffect = dragonEffect;
            gui.sleepEffect = sleepEffect;
            gui.vanishEffect = vanishEffect;
            // The selection markers are activated before GameGUI, so GameObject.Find, which skips
            // inactive objects, can already see them when GameGUI wakes.
            selected.SetActive(true);
            selected2.SetActive(true);
            go.SetActive(true);
        });
        Application.LoadLevel("startGame");
        // Frame one builds startGame, and its Start asks for game. Frame two removes startGame,
        // builds game and starts GameGUI, which ends the loop.
        do Engine.RunFrame(); while (Application.loadedLevelName != "game");
        // The tiles built when the game scene started start in the next frame.
        Engine.RunFrame();
    }

    public static void click(GameObject tile)
    {
        // A press and a release on the same tile; each message goes to every behaviour on the
        // tile.
        tile.SendMessage("OnMouseDown");
        tile.SendMessage("OnMouseUp");
    }

    // Press on the tile and slide off it before the release.
    public static void drag(GameObject tile)
    {
        tile.SendMessage("OnMouseDown");
        tile.SendMessage("OnMouseExit");
        tile.SendMessage("OnMouseUp");
    }

    public static void pause()
    {
        // Objects without an OnApplicationPause handler are skipped, and no call ever sends false.
        foreach (GameObject go in Engine.sceneObjects) go.SendMessage("OnApplicationPause", true);
    }

    public static bool inPlay(GameObject tile)
    {
        // An inactive tile is matched or hidden; a tile out of the scene has been destroyed.
        return tile.active && tile.inScene;
    }

    /// <summary>The effects spawned since the snapshot: new objects that still carry Unity's clone suffix.</summary>
    public static GameObject[] effects(GameObject[] before)
    {
        // Except compares by reference, so only objects new since the snapshot remain. An effect
        // spawned and destroyed within the same step is not listed.
        return Engine.sceneObjects.Except(before).Where(go => go.name.EndsWith("(Clone)")).ToArray();
    }

    static void print(GameObject[] before)
    {
        foreach (GameObject go in effects(before))
            Console.WriteLine("effect: " + go.name + " at " + go.transform.position);
        Console.WriteLine("tiles in play:");
        // The printed indices are the ones click and drag accept, because both count up to
        // puzzletiles in the same array.
        for (int i = 0; i < GameGUI.puzzletiles; i++)
        {
            GameObject tile = GameGUI.arrayTilesInPuzzle[i];
            if (!inPlay(tile)) continue;
            TilesScript t = tile.GetComponent<TilesScript>();
            Console.WriteLine("  " + i + " " + tile.name + " row " + t.row + " column " + t.column + " depth " + t.depth
                + (GameGUI.gameGui.isTileOpen(tile) ? " open" : " blocked"));
        }
        GameObject selected = GameGUI.selectedtile;
        // If the selected tile is not in the array, IndexOf gives -1.
        Console.WriteLine("selected: " + (selected == null ? "none" : Array.IndexOf(GameGUI.arrayTilesInPuzzle, selected) + " " + selected.name));
        Console.WriteLine("paused: " + GameGUI.escPaused);
        if (GameGUI.showWin) Console.WriteLine("win: " + GameGUI.starsWon + " stars");
    }
}
