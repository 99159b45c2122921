/*
 * Drives the game through Play as a player would, one job per test. Each test resets the shared
 * game with Play.fresh or Play.playing, sets keys, mouse buttons or the pointer, and steps
 * OnUpdateFrame. It then reads the game's private fields by name to check the outcome. As the
 * tests assert it, game_state reads 0 on the menu, 1 in a round and 2 on the game-over screen, and
 * gun power shows on the power meter in thousandths, so 202 reads 0.202.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Xunit;

namespace JamShooter.Tests
{
    /// <summary>
    /// One test for each job of the game, driven as a player drives it.
    /// </summary>
    [Collection("the game window")]
    public class JobTests
    {
        [Fact]
        public void start_stands_on_the_menu_with_its_screens_loaded()
        {
            Game game = Play.fresh();
            Play.update();

            // Both screen textures are nonzero after OnLoad, since a texture that cannot be found
            // loads as 0.
            Assert.Equal(0, Play.get<int>(game, "game_state"));
            Assert.NotEqual(0, Play.get<int>(game, "menu_texture"));
            Assert.NotEqual(0, Play.get<int>(game, "game_over_texture"));
        }

        [Fact]
        public void fire_released_on_the_menu_starts_a_round()
        {
            Game game = Play.fresh();
            // The press alone leaves the menu up; the round starts only once fire is released.
            Play.press(Key.Space, true);
            Play.update();
            Assert.Equal(0, Play.get<int>(game, "game_state"));

            Play.press(Key.Space, false);
            Play.update();
            PlayerShipSolid ship = Play.get<PlayerShipSolid>(game, "player_ship");
            Assert.Equal(1, Play.get<int>(game, "game_state"));
            Assert.Equal(new List<Ship> { ship }, Play.get<List<Ship>>(game, "player_ships"));
            Assert.Equal(0f, ship.x_pos);
            // The meter shows the round's starting gun power of 202, and the decoy timer starts
            // empty.
            Assert.Equal(0.202f, Play.get<PowerMeter>(game, "power_meter").percentage);
            Assert.Equal(0f, Play.get<TimerMeter>(game, "timer_meter").percentage);
        }

        [Fact]
        public void thrust_speeds_the_ship_to_its_top_speed_and_it_coasts_to_rest()
        {
            Game game = Play.playing();
            PlayerShipSolid ship = Play.get<PlayerShipSolid>(game, "player_ship");
            Play.press(Key.D, true);
            Play.update(20);
            // Speed grows 0.5 an update up to 6: 39 units in 12 updates, then 6 a step.
            Assert.Equal(87f, ship.x_pos);

            // Once thrust is released, the 33 units between 87 and 120 match speed falling by 0.5
            // an update from 6 (5.5 + 5 + ... + 0.5), so the ship is at rest well before the 20
            // updates end.
            Play.press(Key.D, false);
            Play.update(20);
            Assert.Equal(120f, ship.x_pos);
            Assert.Equal(0f, ship.y_pos);
        }

        [Fact]
        public void fire_sends_a_spinshot_toward_the_pointer_after_each_cooldown()
        {
            Game game = Play.playing();
            List<Bullet> shots = Play.get<List<Bullet>>(game, "the_bullets");
            // Up and to the right at 45 degrees from the ship at the centre.
            Play.point(700, 0);
            Play.press(Key.Space, true);
            Play.update();
            // The first shot leaves on the same update as the press and is placed 10 units from
            // the ship along the aim. Pointer (700, 0) is 300 pixels right of and 300 above the
            // centre, because window y grows downward while game y grows upward, giving 10/√2 on
            // each axis.
            Bullet shot = Assert.IsType<Spinshot>(Assert.Single(shots));
            Assert.Equal(10 / Math.Sqrt(2), shot.x_pos, 4);
            Assert.Equal(10 / Math.Sqrt(2), shot.y_pos, 4);

            // At 202 gun power the cooldown is 8 updates.
            Play.update(7);
            // Seven more updates still show one shot, and the eighth fires again.
            Assert.Single(shots);
            Play.update();
            Assert.Equal(2, shots.Count);
        }

        [Fact]
        public void g_adds_gun_power_shown_on_the_power_meter()
        {
            Game game = Play.playing();
            // One update with G held adds 100 to the starting 202.
            Play.press(Key.G, true);
            Play.update();

            Assert.Equal(302, Play.get<PlayerShipSolid>(game, "player_ship").gun_power);
            Assert.Equal(0.302f, Play.get<PowerMeter>(game, "power_meter").percentage);
        }

        [Fact]
        public void decoy_appears_mirrored_and_a_second_press_swaps_the_ship_to_it()
        {
            Game game = Play.playing();
            PlayerShipSolid ship = Play.get<PlayerShipSolid>(game, "player_ship");
            List<Ship> ships = Play.get<List<Ship>>(game, "player_ships");
            Play.press(Key.D, true);
            Play.update(20);
            Play.press(Key.D, false);
            Play.update(20);

            // Holding the decoy key does nothing yet; the decoy appears on release, as the round
            // start does.
            Play.press(Key.ControlLeft, true);
            Play.update();
            Assert.Single(ships);
            Play.press(Key.ControlLeft, false);
            Play.update();
            // The ship coasted to x 120, so the decoy appears at its mirror, -120, and the timer
            // meter fills.
            Ship decoy = Assert.IsType<PlayerShipDecoy>(ships[1]);
            Assert.Equal(-120f, decoy.x_pos);
            Assert.Equal(1f, Play.get<TimerMeter>(game, "timer_meter").percentage);

            // Right mouse pressed and released swaps the ship onto the decoy's spot, removes the
            // decoy and empties the timer.
            Play.press(MouseButton.Right, true);
            Play.update();
            Play.press(MouseButton.Right, false);
            Play.update();
            Assert.Equal(-120f, ship.x_pos);
            Assert.Equal(new List<Ship> { ship }, ships);
            Assert.Equal(0f, Play.get<TimerMeter>(game, "timer_meter").percentage);
        }

        [Fact]
        public void the_first_wave_brings_two_peons_from_above_the_screen()
        {
            Game game = Play.playing();
            // The first update of a round spawns the first wave.
            Play.update();

            List<Ship> enemies = Play.get<List<Ship>>(game, "enemy_ships");
            Assert.Equal(2, enemies.Count);
            Assert.All(enemies, enemy => Assert.IsType<EnemyPeon>(enemy));
            Assert.All(enemies, enemy => Assert.Equal(437f, enemy.y_pos));
        }

        [Fact]
        public void shots_kill_enemies_for_points_and_enemy_shots_cost_gun_power()
        {
            Game game = Play.playing();
            List<Ship> enemies = Play.get<List<Ship>>(game, "enemy_ships");
            List<Bullet> bad_bullets = Play.get<List<Bullet>>(game, "bad_bullets");
            // The peon at (0, 100) is straight above the ship, and the pointer at (400, 200) is
            // 100 pixels above the centre, so the held fire aims at it; seven updates are enough
            // for a shot to reach and kill it.
            EnemyPeon peon = new EnemyPeon(0, 100, bad_bullets, Play.get<List<Ship>>(game, "player_ships"));
            enemies.Add(peon);
            Play.point(400, 200);
            Play.press(Key.Space, true);
            Play.update(7);

            Assert.Equal(0, peon.hitpoints);
            Assert.DoesNotContain(peon, enemies);
            List<Actor> effects = Play.get<List<Actor>>(game, "effects");
            Assert.Contains(effects, effect => effect.GetType() == typeof(ExplosionPop));
            Assert.Contains(effects, effect => effect is ExplosionFireball);
            // A kill is worth 10 points.
            Assert.Equal(10, Play.get<Score>(game, "player_score").score);

            // A slug at the origin lands on the ship and costs 100 of its 202 gun power.
            bad_bullets.Add(new Slug(0, 0, 0));
            Play.update();
            Assert.Equal(102, Play.get<PlayerShipSolid>(game, "player_ship").gun_power);
            Assert.Equal(0.102f, Play.get<PowerMeter>(game, "power_meter").percentage);
        }

        [Fact]
        public void a_point_is_scored_every_61_updates_survived()
        {
            Game game = Play.playing();
            Score score = Play.get<Score>(game, "player_score");
            // Sixty updates are not enough; the point comes on the 61st.
            Play.update(60);
            Assert.Equal(0, score.score);
            Play.update();
            Assert.Equal(1, score.score);
        }

        [Fact]
        public void death_shows_the_score_until_fire_goes_back_to_the_menu()
        {
            Game game = Play.playing();
            Score score = Play.get<Score>(game, "player_score");
            // Points added directly let the test see that death keeps the score on the game-over
            // screen.
            score.Add(42);
            List<Bullet> bad_bullets = Play.get<List<Bullet>>(game, "bad_bullets");
            // Three slugs take gun power from 202 to 102 to 2 and then kill, and the state is
            // still 1 before each hit.
            for (int hit = 0; hit < 3; hit++)
            {
                Assert.Equal(1, Play.get<int>(game, "game_state"));
                bad_bullets.Add(new Slug(0, 0, 0));
                Play.update();
            }
            Assert.Equal(2, Play.get<int>(game, "game_state"));
            Assert.Equal(42, score.score);

            // Left mouse counts as fire here. The press keeps the game-over screen, and the
            // release returns to the menu and resets the score.
            Play.press(MouseButton.Left, true);
            Play.update();
            Assert.Equal(2, Play.get<int>(game, "game_state"));
            Play.press(MouseButton.Left, false);
            Play.update();
            Assert.Equal(0, Play.get<int>(game, "game_state"));
            Assert.Equal(0, score.score);
        }

        [Fact]
        public void media_loader_loads_each_texture_once_and_builds_each_quad_once()
        {
            Play.fresh();
            // Textures are found by file name. The same name returns the same id, another name a
            // new one, and a missing file 0.
            int laser = MediaLoader.load_texture("laser.png");
            Assert.NotEqual(0, laser);
            Assert.True(GL.IsTexture(laser));
            Assert.Equal(laser, MediaLoader.load_texture("laser.png"));
            Assert.NotEqual(laser, MediaLoader.load_texture("slug.png"));
            Assert.Equal(0, MediaLoader.load_texture("no_such_texture.png"));

            // Quads are keyed by their name, so the same name with other sizes returns the first
            // list, while a new name builds a new one.
            int quad = MediaLoader.create_quad(8, 64, "laser_quad_test");
            Assert.True(GL.IsList(quad));
            Assert.Equal(quad, MediaLoader.create_quad(500, 500, "laser_quad_test"));
            Assert.NotEqual(quad, MediaLoader.create_quad(8, 64, "other_quad_test"));
        }

        [Fact]
        public void a_spinshot_loops_through_all_seven_frames()
        {
            Game game = Play.playing();
            Play.press(Key.Space, true);
            Play.update();
            Bullet shot = Assert.Single(Play.get<List<Bullet>>(game, "the_bullets"));

            // Eight draws of a seven-frame cycle wrap round, leaving the first frame's texture
            // bound.
            for (int frame = 0; frame < 8; frame++) shot.draw();
            Assert.Equal(MediaLoader.load_texture("spiralshot1.01.png"), GL.GetInteger(GetPName.TextureBinding2D));
        }
    }
}
