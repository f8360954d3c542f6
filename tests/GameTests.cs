/*
 * Drives the example game through Program, which loads the scene and plays input strings frame by
 * frame, then checks the board, HUD texts, materials and audio through objects looked up by name.
 * The constructor restarts the game before each test, and parallel runs are disabled for the
 * assembly because all tests share the same scene objects and the static time scale. Helpers wrap
 * the common input patterns: Tap presses and releases a key, Fire charges a shot and then waits,
 * and RedWins chains three shots into a red win.
 */
using System.Linq;
using TMPro;
using Transmission.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Transmission.Tests
{
    /// <summary>
    /// Plays the example's Game scene frame by frame, pressing keys as a player would.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Expected screen for a fresh board: ten rows with red holding column 0 and blue column 9,
        /// a lowercase pair on the fifth printed row marking each cursor on its start tile, then
        /// 10% territory each (10 of 100 tiles), an even meter and no charge.
        /// </summary>
        private static readonly string StartScreen = string.Concat(Enumerable.Repeat("R . . . . . . . . B \n", 4))
            + "r . . . . . . . . b \n" + string.Concat(Enumerable.Repeat("R . . . . . . . . B \n", 5))
            + "Territory  Red 10%  Blue 10%\nMeter      Red 50%  Blue 50%\nCharge     Red 0.00  Blue 0.00\n";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test begins from a restarted game.
        /// </summary>
        public GameTests() => Program.Start();

        private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
        private static Player Red => Find<Player>("Red Player");
        private static TileGrid Grid => Find<TileGrid>("Grid");
        /// <summary>
        /// Scans every tile on each call, so the count reflects the board at the moment it is read.
        /// </summary>
        private static int Count(Owner owner) => Grid.allTiles.Count(tile => tile.ownedBy == owner);
        /// <summary>
        /// Tile objects are named by column and row, and each has its centre and outline renderers
        /// as named children.
        /// </summary>
        private static Material TileMaterial(int col, int row, string part)
        {
            return GameObject.Find($"Tile [{col}, {row}]").transform.Find(part).GetComponent<SpriteRenderer>().material;
        }

        /// <summary>
        /// The empty play after the key releases it, so repeated taps register as separate presses
        /// rather than one held key.
        /// </summary>
        private static void Tap(string key)
        {
            Program.Play(key);
            Program.Play("");
        }

        /// <summary>
        /// After charging with F held, the second play holds no key so the released shot can fly
        /// and land before the next step.
        /// </summary>
        private static void Fire(int chargeFrames)
        {
            Program.Play("F " + chargeFrames);
            Program.Play(" 100");
        }

        /// <summary>
        /// Each charged shot is followed by two right taps, which move the cursor only onto tiles
        /// the shot has claimed; the closing wait lets the last shot land and the win register.
        /// </summary>
        private static void RedWins()
        {
            for (int shot = 0; shot < 3; shot++)
            {
                Fire(190);
                Tap("D");
                Tap("D");
            }
            Program.Play(" 200");
        }

        [Fact]
        public void BoardStartsWithEachSideOnItsColumnAndEachCursorOnItsStartTile()
        {
            Assert.Equal(StartScreen, Program.Screen());
        }

        [Fact]
        public void CursorMovesOntoOwnTilesOnlyAndIsClampedAtTheEdge()
        {
            // Column 1 is not red yet, so D leaves the cursor at its start tile.
            Program.Play("D");
            Assert.Equal(new GridPos(0, 5), Red.selectionPos);
            // Column 0 is the left edge, so A is clamped and the cursor stays put.
            Program.Play("A");
            Assert.Equal(new GridPos(0, 5), Red.selectionPos);
            // Five separate taps take the row from 5 to 9, all red tiles in column 0, and only the
            // tile under the cursor keeps the selection flag.
            for (int press = 0; press < 5; press++)
            {
                Tap("W");
            }
            Assert.Equal(new GridPos(0, 9), Red.selectionPos);
            Assert.True(Grid.GetTileAt(new GridPos(0, 9)).isRedSelected);
            Assert.False(Grid.GetTileAt(new GridPos(0, 5)).isRedSelected);
        }

        [Fact]
        public void ChargeBelowTheLowestLevelFiresNothingAndCooldownDrainsBeforeAHeldKeyCharges()
        {
            // Twenty frames of charge stay below the lowest fire level, so nothing spawns and no
            // cooldown starts.
            Tap("F 20");
            Assert.Null(GameObject.Find("Red Projectile"));
            Assert.False(Red.isCoolingDown);

            // Releasing past the lowest level fires, starts the cooldown and leaves chargeTime at
            // 0.5.
            Tap("F 40");
            Assert.NotNull(GameObject.Find("Red Projectile"));
            Assert.True(Red.isCoolingDown);
            Assert.Equal(0.5f, Red.chargeTime);

            // Holding F during cooldown drains chargeTime instead of adding to it: 0.5 falls into
            // 0.3 to 0.34 after five frames.
            Program.Play("F 5");
            Assert.True(Red.isCoolingDown);
            Assert.InRange(Red.chargeTime, 0.3f, 0.34f);
            // Twenty-five frames later the cooldown is over, and the still-held key has built
            // charge back up into 0.1 to 0.3.
            Program.Play("F 25");
            Assert.False(Red.isCoolingDown);
            Assert.InRange(Red.chargeTime, 0.1f, 0.3f);
        }

        [Fact]
        public void ProjectileFliesFromTheHqAndClaimsTheTilesInReachOfTheLevelReached()
        {
            // The projectile spawns left of the grid and claims nothing until it lands, so red
            // still holds 10 tiles.
            Tap("F 100");
            Transform projectile = GameObject.Find("Red Projectile").transform;
            Assert.Equal(new Vector3(-2f, 4.5f), projectile.position);
            Assert.Equal(10, Count(Owner.Red));

            // On landing, column 1 of the cursor row turns red, 10 to 11 tiles; the next wait
            // removes the projectile.
            Program.Play(" 100");
            Assert.Equal(new Vector3(0f, 5f), projectile.position);
            Assert.Equal(Owner.Red, Grid.GetTileAt(new GridPos(1, 5)).ownedBy);
            Assert.Equal(11, Count(Owner.Red));
            Program.Play(" 100");
            Assert.Null(GameObject.Find("Red Projectile"));

            // A 200-frame charge reaches a higher level whose reach adds three more tiles, 11 to
            // 14.
            Fire(200);
            Assert.Equal(14, Count(Owner.Red));
        }

        [Fact]
        public void CursorOnATileThatIsTakenGoesBackToItsStartTile()
        {
            // After the cursor moves to (0, 6), that tile is handed to blue, and one frame later
            // the cursor is back at (0, 5) with the flag cleared.
            Tap("W");
            Grid.GetTileAt(new GridPos(0, 6)).ownedBy = Owner.Blue;
            Program.Play("");
            Assert.Equal(new GridPos(0, 5), Red.selectionPos);
            Assert.False(Grid.GetTileAt(new GridPos(0, 6)).isRedSelected);
        }

        [Fact]
        public void TerritoryAndMeterTextsFollowTheTilesHeld()
        {
            // Red holds 14 of 100 tiles. The meter is checked only as a range, and blue's meter
            // text must be its complement to 100.
            Fire(200);
            Assert.Equal("14%", Find<TMP_Text>("Red Territory").text);
            Assert.Equal("10%", Find<TMP_Text>("Blue Territory").text);
            int redMeter = int.Parse(Find<TMP_Text>("Red Meter").text.TrimEnd('%'));
            Assert.InRange(redMeter, 51, 99);
            Assert.Equal($"{100 - redMeter}%", Find<TMP_Text>("Blue Meter").text);
        }

        [Fact]
        public void GameOverShowsTheWinnerFreezesTimeStopsTheMusicAndIgnoresInput()
        {
            RedWins();
            Assert.Equal("Red Won!", Find<TMP_Text>("Wins Text").text);
            Assert.Equal(Color.red, Find<TMP_Text>("Wins Text").faceColor);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Find<AudioSource>("Music").isPlaying);
            Assert.True(Find<AudioSource>("Celebration").isPlaying);

            // Time is frozen, so a left tap no longer moves the cursor.
            GridPos cursor = Red.selectionPos;
            Tap("A");
            Assert.Equal(cursor, Red.selectionPos);
        }

        [Fact]
        public void SpaceOnTheGameOverScreenFadesInAndReloadsAFreshBoard()
        {
            RedWins();
            // Thirty frames of Space bring the fade to about half while the game over screen is
            // still shown.
            Program.Play("Space 30");
            Assert.InRange(Find<CanvasGroup>("Fade Screen").alpha, 0.4f, 0.6f);
            Assert.NotNull(GameObject.Find("Game Over Screen"));

            // Forty more frames finish the fade and reload the scene, restoring time scale and the
            // fresh board.
            Program.Play(" 40");
            Assert.Null(GameObject.Find("Game Over Screen"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(StartScreen, Program.Screen());
        }

        [Fact]
        public void ChargeBarsAndTilesShowChargeCooldownOwnersAndCursors()
        {
            // While F is held, the red bar's left proportion is chargeTime divided by 9, and its
            // colour is white.
            Program.Play("F 90");
            Material redBar = Find<Image>("Red Charge Bar").material;
            Assert.Equal(Red.chargeTime / 9f, redBar.GetFloat("_LeftProportion"));
            Assert.Equal(Color.white, redBar.GetColor("_LeftColor"));
            // One frame after release the bar turns grey while the cooldown runs; blue's untouched
            // bar stays empty and white.
            Program.Play("");
            Assert.Equal(Color.grey, redBar.GetColor("_LeftColor"));
            Assert.Equal(0f, Find<Image>("Blue Charge Bar").material.GetFloat("_RightProportion"));
            Assert.Equal(Color.white, Find<Image>("Blue Charge Bar").material.GetColor("_RightColor"));

            // Owned tile centres take their owner's colour, and neutral ones stay white.
            Assert.Equal(Color.red, TileMaterial(0, 0, "Centre").color);
            Assert.Equal(Color.blue, TileMaterial(9, 0, "Centre").color);
            Assert.Equal(Color.white, TileMaterial(5, 5, "Centre").color);
            // A cursor outline has its owner's channel at full, another channel below 1, and the
            // same colour on both halves; outlines without a cursor stay white.
            Color redCursor = TileMaterial(0, 5, "Outline").GetColor("_LeftColor");
            Assert.True(redCursor.r == 1f && redCursor.g < 1f && redCursor == TileMaterial(0, 5, "Outline").GetColor("_RightColor"));
            Color blueCursor = TileMaterial(9, 5, "Outline").GetColor("_RightColor");
            Assert.True(blueCursor.b == 1f && blueCursor.r < 1f && blueCursor == TileMaterial(9, 5, "Outline").GetColor("_LeftColor"));
            Assert.Equal(Color.white, TileMaterial(0, 0, "Outline").GetColor("_LeftColor"));
        }

        [Fact]
        public void ReachCoversTheTilesWithinStrengthStepsClippedAtTheEdge()
        {
            Player blue = Find<Player>("Blue Player");
            // Builds an action with only its strength set and applies it directly, bypassing
            // charge and projectile.
            void Apply(Player player, GridPos target, int strength)
            {
                new ActionApplier(player, target, Grid, new ActionInfo().SetField("_strength", strength)).Apply();
            }

            // Strength 0 claims only the target tile: red goes from 10 to 11.
            Apply(Red, new GridPos(5, 5), 0);
            Assert.Equal(11, Count(Owner.Red));
            // Strength 2 at the corner covers tiles within two steps, clipped to 6; three of them
            // are red in column 0, so blue reaches 16 and red drops to 8.
            Apply(blue, GridPos.zero, 2);
            Assert.Equal(16, Count(Owner.Blue));
            Assert.Equal(8, Count(Owner.Red));
            // Strength 3 at (5, 5) covers 1+4+8+12 = 25 tiles, all on the grid; one is already
            // red, so 8+24 = 32.
            Apply(Red, new GridPos(5, 5), 3);
            Assert.Equal(32, Count(Owner.Red));
        }

        [Fact]
        public void AdjacentTilesAreOnlyThoseOnTheGrid()
        {
            // Off-grid neighbours are dropped and the rest keep the order left, up, right, down; a
            // position off the grid has none.
            Assert.Equal(new[] { GridPos.up, GridPos.right }, Grid.AdjacentTilesForPos(GridPos.zero));
            Assert.Equal(new[] { new GridPos(8, 5), new GridPos(9, 6), new GridPos(9, 4) }, Grid.AdjacentTilesForPos(new GridPos(9, 5)));
            Assert.Empty(Grid.AdjacentTilesForPos(new GridPos(10, 5)));
        }

        [Theory]
        [InlineData(Owner.Red, "100%")]
        [InlineData(Owner.Blue, "0%")]
        public void MeterDecidesTheWinnerAtEitherEnd(Owner owner, string redMeter)
        {
            // With every tile given to one side, 120 frames let the meter run to its end and name
            // that side the winner.
            foreach (GameTile tile in Grid.allTiles)
            {
                tile.ownedBy = owner;
            }
            Program.Play(" 120");
            Assert.Equal(owner, Find<GameInfo>("Game Info").gameWinner);
            Assert.Equal(redMeter, Find<TMP_Text>("Red Meter").text);
        }
    }
}
