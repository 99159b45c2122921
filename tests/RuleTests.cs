/*
 * Checks the rules beneath the jobs. Some tests build bullets, ships, enemies or a Score directly
 * and step them with their own update calls, so each rule shows in isolation. Others drive the
 * shared game through Play. Because xUnit builds a new instance for each test, the constructor
 * resets the game before every test, so the GL context is current before any sprite is built. The
 * asserted numbers show bounds, cooldowns, damage, decoy lifetime, enemy aim and wave makeup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Input;
using Xunit;

namespace JamShooter.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, each class built as the game builds it.
    /// </summary>
    [Collection("the game window")]
    public class RuleTests
    {
        public RuleTests()
        {
            // Sprites are built in the game's GL context.
            Play.fresh();
        }

        [Fact]
        public void esc_quits_in_every_state()
        {
            Game game = Play.fresh();
            int closings = 0;
            // The handler cancels each close so the shared window outlives this test, and it
            // counts how many closes were asked for.
            EventHandler<System.ComponentModel.CancelEventArgs> keep_open = (sender, e) => { closings++; e.Cancel = true; };
            game.Closing += keep_open;
            try
            {
                // Escape is tried on the menu, in a round and on the game-over screen; game_state
                // is set to 2 directly to reach the last of these.
                foreach (Func<Game> state in new Func<Game>[] { Play.fresh, Play.playing, () => { Play.set(game, "game_state", 2); return game; } })
                {
                    state();
                    Play.update();
                    // ProcessEvents runs after each update so that a close asked for during the
                    // update reaches the handler before the count is read; without Escape the
                    // count stays 0.
                    game.ProcessEvents();
                    Assert.Equal(0, closings);

                    Play.press(Key.Escape, true);
                    Play.update();
                    game.ProcessEvents();
                    Assert.Equal(1, closings);
                    // Escape is released and the count cleared so the next state starts from
                    // nothing.
                    Play.press(Key.Escape, false);
                    closings = 0;
                }
            }
            finally
            {
                // The handler is removed even when an assertion fails, so it does not stay
                // attached to the shared game.
                game.Closing -= keep_open;
            }
        }

        [Fact]
        public void collision_needs_the_circles_to_overlap_not_touch()
        {
            // Bullets at the origin and at x 2 only touch and do not collide, while bullets 1.99
            // apart overlap. The offset (-1.4, -0.5) is about 1.49 away, inside the same limit of
            // 2.
            Bullet shot = new Bullet(0, 0, 0);
            Assert.False(shot.collide(new Bullet(2, 0, 0)));
            Assert.True(shot.collide(new Bullet(1.99f, 0, 0)));
            Assert.True(shot.collide(new Bullet(-1.4f, -0.5f, 0)));
        }

        [Fact]
        public void opposite_keys_cancel_and_arrows_steer_like_wasd()
        {
            Game game = Play.playing();
            PlayerShipSolid ship = Play.get<PlayerShipSolid>(game, "player_ship");
            // Left cancels Right and W cancels S, so five updates leave the ship at rest at the
            // origin.
            Play.press(Key.Left, true);
            Play.press(Key.Right, true);
            Play.press(Key.W, true);
            Play.press(Key.S, true);
            Play.update(5);
            Assert.Equal(0f, ship.x_pos);
            Assert.Equal(0f, ship.y_pos);

            // With only Left and W held, two updates move 0.5 and then 1, giving 1.5 on each axis,
            // so the arrows and WASD share one speed.
            Play.press(Key.Right, false);
            Play.press(Key.S, false);
            Play.update(2);
            Assert.Equal(-1.5f, ship.x_pos);
            Assert.Equal(1.5f, ship.y_pos);
        }

        [Fact]
        public void the_ship_stays_inside_the_play_area()
        {
            // Thrust is given before each update, as the game does, for 200 updates, far more than
            // it takes to reach a corner. The ranges accept a stop anywhere in a 6-unit band near
            // each bound rather than one exact value.
            PlayerShipSolid ship = new PlayerShipSolid(0, 0);
            for (int i = 0; i < 200; i++)
            {
                ship.thrust_left();
                ship.thrust_back();
                ship.update();
            }
            Assert.InRange(ship.x_pos, -416f, -410f);
            Assert.InRange(ship.y_pos, -316f, -310f);

            for (int i = 0; i < 200; i++)
            {
                ship.thrust_right();
                ship.thrust_forward();
                ship.update();
            }
            Assert.InRange(ship.x_pos, 410f, 416f);
            Assert.InRange(ship.y_pos, 310f, 316f);
        }

        [Fact]
        public void the_fire_cooldown_shortens_with_gun_power_down_to_three_updates()
        {
            PlayerShipSolid ship = new PlayerShipSolid(0, 0);
            // Adding 5000 returns a full meter of 1, so gun power is at its top.
            Assert.Equal(1f, ship.add_gun_power(5000));
            int shots = 0;
            // A shot is tried on each of nine updates, and three shots means one every 3 updates,
            // at steps 0, 3 and 6.
            for (int i = 0; i < 9; i++)
            {
                if (ship.shoot(0, 100) != null) shots++;
                ship.update();
            }
            Assert.Equal(3, shots);
        }

        [Fact]
        public void each_hit_costs_100_gun_power_and_the_third_kills()
        {
            PlayerShipSolid ship = new PlayerShipSolid(0, 0);
            // A directly built ship reads 0.101 after its first hit, so each hit removes 100 (201,
            // then 101, then 1). The third hit leaves 0 and a dead ship.
            Assert.Equal(0.101f, ship.take_damage());
            Assert.Equal(0.001f, ship.take_damage());
            Assert.False(ship.is_dead);
            Assert.Equal(0f, ship.take_damage());
            Assert.True(ship.is_dead);
            Assert.Equal(0, ship.gun_power);
        }

        [Fact]
        public void a_decoy_is_made_recalled_expires_and_ends_when_asked_for_a_decoy()
        {
            // The decoy is the ship's position mirrored through the origin, so (30, 40) becomes
            // (-30, -40).
            PlayerShipSolid ship = new PlayerShipSolid(30, 40);
            Ship decoy = ship.create_decoy();
            Assert.Equal(-30f, decoy.x_pos);
            Assert.Equal(-40f, decoy.y_pos);
            // Asking again while the decoy lives gives no new decoy and moves the ship to the
            // decoy's spot. That decoy is never updated here, and 300 more ship updates leave the
            // ship where it is.
            Assert.Null(ship.create_decoy());
            Assert.Equal(-30f, ship.x_pos);
            for (int i = 0; i < 300; i++) ship.update();
            Assert.Equal(-30f, ship.x_pos);

            // From (-30, -40) the new decoy stands at (30, 40). It lives through 299 paired
            // updates and dies on the 300th, when the ship jumps to its place at x 30.
            decoy = ship.create_decoy();
            for (int i = 0; i < 299; i++)
            {
                ship.update();
                decoy.update();
            }
            Assert.False(decoy.is_dead);
            Assert.Equal(-30f, ship.x_pos);
            ship.update();
            decoy.update();
            Assert.True(decoy.is_dead);
            Assert.Equal(30f, ship.x_pos);

            // A decoy asked for its own decoy returns null and ends itself.
            decoy = ship.create_decoy();
            Assert.Null(decoy.create_decoy());
            Assert.True(decoy.is_dead);
        }

        [Fact]
        public void the_decoy_moves_mirrored_and_cannot_shoot()
        {
            PlayerShipDecoy decoy = new PlayerShipDecoy(0, 0);
            // Forward and left for one update move the decoy 0.5 right and 0.5 down, the opposite
            // of the solid ship under the same keys.
            decoy.thrust_forward();
            decoy.thrust_left();
            decoy.update();
            Assert.Equal(0.5f, decoy.x_pos);
            Assert.Equal(-0.5f, decoy.y_pos);
            Assert.Null(decoy.shoot(0, 100));
        }

        [Fact]
        public void the_decoy_eats_enemy_shots_and_charges_the_gun_on_contact()
        {
            Game game = Play.playing();
            // The ship is moved to 120 and the decoy made at -120, with the ship coasting while
            // the decoy key is held.
            Play.press(Key.D, true);
            Play.update(20);
            Play.press(Key.D, false);
            Play.press(Key.ControlLeft, true);
            Play.update(20);
            Play.press(Key.ControlLeft, false);
            Play.update();
            PlayerShipSolid ship = Play.get<PlayerShipSolid>(game, "player_ship");
            Score score = Play.get<Score>(game, "player_score");
            List<Ship> ships = Play.get<List<Ship>>(game, "player_ships");
            List<Bullet> bad_bullets = Play.get<List<Bullet>>(game, "bad_bullets");
            Assert.Equal(-120f, ships[1].x_pos);

            // A slug on the decoy raises gun power to 252 and score to 5 instead of hurting the
            // ship.
            bad_bullets.Add(new Slug(-120, 0, 0));
            Play.update();
            Assert.Equal(252, ship.gun_power);
            Assert.Equal(0.252f, Play.get<PowerMeter>(game, "power_meter").percentage);
            Assert.Equal(5, score.score);
            Assert.False(ship.is_dead);

            // A peon 30 above the decoy makes contact on the 11th update. Gun power rises by 5 and
            // score by 10, and the peon survives the contact.
            EnemyPeon peon = new EnemyPeon(-120, 30, bad_bullets, ships);
            Play.get<List<Ship>>(game, "enemy_ships").Add(peon);
            Play.update(10);
            Assert.Equal(252, ship.gun_power);
            Play.update();
            Assert.Equal(257, ship.gun_power);
            Assert.Equal(15, score.score);
            Assert.False(peon.is_dead);
        }

        [Fact]
        public void ramming_an_enemy_kills_it_and_costs_100_gun_power()
        {
            Game game = Play.playing();
            // A peon 50 above the ship is gone after one update, and the meter drops from 0.202 to
            // 0.102.
            EnemyPeon peon = new EnemyPeon(0, 50, Play.get<List<Bullet>>(game, "bad_bullets"), Play.get<List<Ship>>(game, "player_ships"));
            List<Ship> enemies = Play.get<List<Ship>>(game, "enemy_ships");
            enemies.Add(peon);
            Play.update();
            Assert.DoesNotContain(peon, enemies);
            Assert.Equal(0.102f, Play.get<PowerMeter>(game, "power_meter").percentage);
        }

        [Fact]
        public void crabs_chase_a_near_decoy_before_the_player_and_die_off_screen()
        {
            // The player at (100, 0) is nearer the peon at (0, 100) than the decoy at (-150, 0),
            // about 141 against 180 units, yet the peon moves left toward the decoy. With only the
            // player listed, it moves right.
            PlayerShipSolid player = new PlayerShipSolid(100, 0);
            List<Ship> players = new List<Ship> { player, new PlayerShipDecoy(-150, 0) };
            EnemyPeon peon = new EnemyPeon(0, 100, new List<Bullet>(), players);
            peon.update();
            Assert.True(peon.x_pos < 0);

            peon = new EnemyPeon(0, 100, new List<Bullet>(), new List<Ship> { player });
            peon.update();
            Assert.True(peon.x_pos > 0);

            // A peon at y 440 lives through an update, while one at y -398 dies.
            peon = new EnemyPeon(0, 440, new List<Bullet>(), players);
            peon.update();
            Assert.False(peon.is_dead);
            peon = new EnemyPeon(0, -398, new List<Bullet>(), players);
            peon.update();
            Assert.True(peon.is_dead);
        }

        [Fact]
        public void turreters_aim_at_the_nearest_ship_and_jellies_fire_a_fixed_spread()
        {
            List<Ship> players = new List<Ship> { new PlayerShipSolid(-100, 0), new PlayerShipDecoy(300, 117) };
            List<Bullet> slugs = new List<Bullet>();
            // The gunship fires nothing for 60 updates and its first slug on the 61st. The slug's
            // angle equals atan2 from the slug's own position to the solid ship at (-100, 0),
            // compared in radians to five places.
            EnemyGunship gunship = new EnemyGunship(50, 300, slugs, players);
            for (int i = 0; i < 60; i++) gunship.update();
            Assert.Empty(slugs);
            gunship.update();
            Bullet slug = Assert.Single(slugs);
            Assert.Equal(Math.Atan2(-slug.y_pos, -100 - slug.x_pos), Play.get<float>(slug, "angle"), 5);

            slugs.Clear();
            // The mage's three slugs fly at 1.4π, 1.5π and 1.6π radians, whatever the ships'
            // positions. That is straight down, since game y grows upward, and 18 degrees to
            // either side.
            EnemyMage mage = new EnemyMage(0, 300, slugs, players);
            for (int i = 0; i < 61; i++) mage.update();
            Assert.Equal(new[] { 4.3982296f, 4.712389f, 5.0265484f }, slugs.Select(shot => Play.get<float>(shot, "angle")));

            // The Wizard fires only its own seven-shot volley, not Jelly's spread as well.
            slugs.Clear();
            EnemyWizard wizard = new EnemyWizard(0, 300, slugs, players);
            for (int i = 0; i < 61; i++) wizard.update();
            // The seven angles run from 1.35π to 1.65π in 9-degree steps, centred on straight
            // down.
            Assert.Equal(new[] { 4.2411504f, 4.3982296f, 4.55531f, 4.712389f, 4.8694687f, 5.0265484f, 5.183628f }, slugs.Select(shot => Play.get<float>(shot, "angle")));
        }

        [Fact]
        public void waves_grow_by_tier_with_harder_kinds_and_higher_caps()
        {
            Game game = Play.playing();
            List<Ship> enemies = Play.get<List<Ship>>(game, "enemy_ships");
            // With game_time set to 1198, the first update brings 2 enemies and the next brings
            // one more, with a peon first in the list.
            Play.set(game, "game_time", 1198);
            Play.update();
            Assert.Equal(2, enemies.Count);
            Play.update();
            Assert.Equal(3, enemies.Count);
            Assert.IsType<EnemyPeon>(enemies[0]);

            // At game_time 12000 a single update brings 8 enemies.
            Play.set(game, "game_time", 12000);
            Play.update();
            Assert.Equal(8, enemies.Count);
            HashSet<Type> late_kinds = new HashSet<Type>();
            // The list is cleared before each of twenty updates, so each pass collects only what
            // that update spawned. Together their kinds are exactly mage, warship, berzerker and
            // wizard, with no peon or gunship.
            for (int wave = 0; wave < 20; wave++)
            {
                enemies.Clear();
                Play.update();
                late_kinds.UnionWith(enemies.Select(enemy => enemy.GetType()));
            }
            Assert.Equal(new HashSet<Type> { typeof(EnemyMage), typeof(EnemyWarship), typeof(EnemyBerzerker), typeof(EnemyWizard) }, late_kinds);
        }

        [Fact]
        public void the_score_splits_into_its_digits()
        {
            Score score = new Score();
            // 305 splits with the most significant digit first. After Reset, a score of 0 still
            // gives one digit.
            score.Add(305);
            Assert.Equal(new[] { 3, 0, 5 }, (int[])Play.call(score, "score_array"));
            score.Reset();
            Assert.Equal(new[] { 0 }, (int[])Play.call(score, "score_array"));
        }

        [Fact]
        public void fire_held_at_death_does_not_skip_the_game_over_screen()
        {
            Game game = Play.playing();
            // With 100 gun power one slug kills, and fire is held through the fatal update.
            Play.get<PlayerShipSolid>(game, "player_ship").gun_power = 100;
            Play.get<List<Bullet>>(game, "bad_bullets").Add(new Slug(0, 0, 0));
            Play.press(Key.Space, true);
            Play.update();
            Assert.Equal(2, Play.get<int>(game, "game_state"));

            // Releasing the fire held since before death keeps the game-over screen up; only a
            // fresh press and release returns to the menu.
            Play.press(Key.Space, false);
            Play.update();
            Assert.Equal(2, Play.get<int>(game, "game_state"));
            Play.press(Key.Space, true);
            Play.update();
            Play.press(Key.Space, false);
            Play.update();
            Assert.Equal(0, Play.get<int>(game, "game_state"));
        }

        [Fact]
        public void a_missing_texture_is_looked_for_again_on_the_next_call()
        {
            Play.fresh();
            // The path is relative to the folder that holds media, which Play.fresh made the
            // current directory.
            string path = "media/textures/appears_later_test.png";
            // The miss returns 0 and is not kept, so once the file is copied in, the same name
            // loads as a nonzero texture.
            Assert.Equal(0, MediaLoader.load_texture("appears_later_test.png"));
            System.IO.File.Copy("media/textures/slug.png", path);
            try
            {
                Assert.NotEqual(0, MediaLoader.load_texture("appears_later_test.png"));
            }
            finally
            {
                // The copy is deleted even on failure, so the first assertion holds on the next
                // run.
                System.IO.File.Delete(path);
            }
        }
    }
}
