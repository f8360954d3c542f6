/*
 * Builds the Game scene's objects in code, setting each script's private serialized fields by name
 * with SetField, as a scene file would. Engine.Load calls Build with its building flag set, so no
 * Awake or OnEnable runs until every reference is in place. The tile and projectile templates are
 * flagged isPrefab, so only copies made from them by Instantiate ever wake or update. The board is
 * Size by Size; red starts owning column 0 and blue column Size - 1. Each player gets a
 * headquarters outside its own edge, a config with three fire levels, its own key bindings and a
 * charge bar.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Transmission.Example
{
    /// <summary>
    /// The Game scene, as Unity's scene file would hold it: the scripts' objects with their
    /// serialized fields set. Missing art is one blank placeholder material.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Side length of the square board. Columns and rows both run 0 to Size - 1, and the middle
        /// positions below are derived from it.
        /// </summary>
        public const int Size = 10;

        public static void Build()
        {
            // One shared material for every sprite and image. A sprite renderer takes its own copy
            // the first time its material property is read, so colour changes made through that
            // property stay on that renderer.
            var blank = new Material();

            // With Size 10, red owns column 0 and blue owns column 9 at the start, rows 0 to 9 in
            // each.
            TileGrid grid = new GameObject("Grid").AddComponent<TileGrid>()
                .SetField("_tilePrefab", TilePrefab(blank))
                .SetField("_initialRedTiles", Column(0))
                .SetField("_initialBlueTiles", Column(Size - 1));

            // Red's HQ goes at x = -2 and blue's at Size + 1 = 11, each two units outside its own
            // edge column (0 and 9). The int argument is that edge column, where the player's
            // cursor starts.
            Player red = MakePlayer(PlayerColor.Red, grid, 0, -2f, KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S, KeyCode.F);
            Player blue = MakePlayer(PlayerColor.Blue, grid, Size - 1, Size + 1f,
                KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Return);

            // The game-over screen and the detector below are both handed this one GameInfo, which
            // reads the grid and writes to these four texts and two images.
            GameInfo gameInfo = new GameObject("Game Info").AddComponent<GameInfo>()
                .SetField("_tileGrid", grid)
                .SetField("_territoryImage", MakeImage(new GameObject("Territory"), blank))
                .SetField("_redTerritoryPercentageTextUI", MakeText("Red Territory"))
                .SetField("_blueTerritoryPercentageTextUI", MakeText("Blue Territory"))
                .SetField("_resilienceImage", MakeImage(new GameObject("Meter"), blank))
                .SetField("_redResiliencePercentageTextUI", MakeText("Red Meter"))
                .SetField("_blueResiliencePercentageTextUI", MakeText("Blue Meter"));

            AudioSource music = new GameObject("Music").AddComponent<AudioSource>();
            music.Play();
            TMP_Text pressSpace = MakeText("Press Space");
            pressSpace.text = "Press Space";
            pressSpace.gameObject.AddComponent<TextFader>();
            // Program prints the wins text only while an active object named Game Over Screen can
            // be found, so this name must stay as it is.
            GameOverScreen gameOverScreen = new GameObject("Game Over Screen").AddComponent<GameOverScreen>()
                .SetField("_fadeScreen", new GameObject("Fade Screen").AddComponent<FadeScreen>())
                .SetField("_xWinsText", MakeText("Wins Text"))
                .SetField("_gameInfo", gameInfo)
                .SetField("_celebrationAudio", new GameObject("Celebration").AddComponent<AudioSource>())
                .SetField("_musicAudioSource", music);
            new GameObject("Game Over Detector").AddComponent<GameOverDetector>()
                .SetField("_gameInfo", gameInfo)
                .SetField("_gameOverScreen", gameOverScreen);

            // Red's bar fills from the left and blue's from the right; Program reads
            // _LeftProportion from red's bar and _RightProportion from blue's.
            MakeChargeBar(red, false, blank);
            MakeChargeBar(blue, true, blank);
        }

        /// <summary>
        /// Every cell of one column, bottom row first: Column(0) gives (0, 0) through (0, 9).
        /// </summary>
        private static GridPos[] Column(int col) => Enumerable.Range(0, Size).Select(row => new GridPos(col, row)).ToArray();

        private static GameTile TilePrefab(Material blank)
        {
            // Because the template is a prefab, its Outline and Centre children count as prefab
            // too, through isPrefab's parent check.
            var tile = new GameObject("Tile") { isPrefab = true };
            tile.AddComponent<GameTileRender>()
                .SetField("_outlineRenderer", MakeSprite(tile, "Outline", blank))
                .SetField("_centreRenderer", MakeSprite(tile, "Centre", blank));
            // No GameTile is added directly, so this returns null unless adding GameTileRender put
            // one on the object.
            return tile.GetComponent<GameTile>();
        }

        private static Player MakePlayer(PlayerColor color, TileGrid grid, int col, float hqCol,
            KeyCode left, KeyCode right, KeyCode up, KeyCode down, KeyCode fire)
        {
            var projectile = new GameObject(color + " Projectile") { isPrefab = true };
            Projectile projectilePrefab = projectile.AddComponent<Projectile>()
                .SetField("_renderer", MakeSprite(projectile, "Sprite", null))
                .SetField("_particles", projectile.AddComponent<ParticleSystem>())
                .SetField("_launchAudio", new AudioClip())
                .SetField("_explodeAudio", new AudioClip());
            // Three levels whose _chargeTime rises 0.5, 1.5 and 3 with _strength 0, 1 and 2; all
            // share a _travelSpeed of 12.
            var fireLevels = new List<ActionInfo> { FireLevel(0.5f, 0), FireLevel(1.5f, 1), FireLevel(3f, 2) };
            // CreateInstance sets both fields before it calls the asset's Awake, so Awake can
            // already read them.
            PlayerConfig config = ScriptableObject.CreateInstance<PlayerConfig>(("_fireLevels", fireLevels), ("_projectilePrefab", projectilePrefab));

            Transform hq = new GameObject(color + " HQ").transform;
            // The vertical middle of the board: (10 - 1) / 2f = 4.5, halfway between rows 4 and 5.
            hq.position = new Vector3(hqCol, (Size - 1) / 2f);
            var gameObject = new GameObject(color + " Player");
            // The cursor's start row is Size / 2 in integer division, which is row 5 for Size 10.
            Player player = gameObject.AddComponent<Player>()
                .SetField("_color", color)
                .SetField("_initialSelectionPos", new GridPos(col, Size / 2))
                .SetField("_tileGrid", grid)
                .SetField("_playerConfig", config)
                .SetField("_hqTransform", hq)
                .SetField("_clickAudio", new AudioClip())
                .SetField("_audioSource", gameObject.AddComponent<AudioSource>())
                .SetField("_chargingAudioSource", gameObject.AddComponent<AudioSource>());
            gameObject.AddComponent<PlayerInput>()
                .SetField("_leftKey", left)
                .SetField("_rightKey", right)
                .SetField("_upKey", up)
                .SetField("_downKey", down)
                .SetField("_fireKey", fire)
                .SetField("_player", player);
            return player;
        }

        /// <summary>
        /// ActionInfo is built with new rather than added as a component, which SetField allows
        /// because it works on any class instance.
        /// </summary>
        private static ActionInfo FireLevel(float chargeTime, int strength)
        {
            return new ActionInfo()
                .SetField("_chargeTime", chargeTime)
                .SetField("_strength", strength)
                .SetField("_travelSpeed", 12f);
        }

        /// <summary>
        /// The Image goes on the bar's own object, not on a child, so Program finds it by the bar's
        /// name.
        /// </summary>
        private static void MakeChargeBar(Player player, bool fillFromRight, Material blank)
        {
            var gameObject = new GameObject(player.color + " Charge Bar");
            gameObject.AddComponent<ChargeBar>()
                .SetField("_fillFromRight", fillFromRight)
                .SetField("_player", player)
                .SetField("_uiImage", MakeImage(gameObject, blank));
        }

        /// <summary>
        /// The sprite becomes a named child of the parent, so Transform.Find(name) on the parent
        /// reaches it, as Program does for Outline and Centre.
        /// </summary>
        private static SpriteRenderer MakeSprite(GameObject parent, string name, Material blank)
        {
            SpriteRenderer sprite = new GameObject(name).AddComponent<SpriteRenderer>();
            sprite.sharedMaterial = blank;
            sprite.transform.parent = parent.transform;
            return sprite;
        }

        private static Image MakeImage(GameObject gameObject, Material blank)
        {
            // Image.material is a plain property, so every image built here holds the same blank
            // instance.
            Image image = gameObject.AddComponent<Image>();
            image.material = blank;
            return image;
        }

        /// <summary>
        /// Each text gets an object of its own so that GameObject.Find can reach it by this name,
        /// as Program does.
        /// </summary>
        private static TMP_Text MakeText(string name) => new GameObject(name).AddComponent<TMP_Text>();
    }
}
