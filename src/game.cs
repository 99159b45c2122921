/*
 * Runs the game as an OpenTK window with three screens: title menu, active play and game over,
 * switched by fire input that acts on release. In play, each update frame spawns enemies from a
 * time-based wave table and moves player ships, including created decoys, along with enemies and
 * bullets. It then resolves ship and bullet collisions and prunes dead objects through staging
 * lists once iteration ends. The player ship list and enemy bullet list are handed by reference to
 * every enemy spawned. Rendering clears the buffers, draws the starfield and then the current
 * screen, nudging each sprite along z so the depth test layers them in draw order.
 */
using SdlDotNet.Audio;
using System;
using System.Drawing;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace JamShooter
{
    class Game : GameWindow
    {
        /// <summary>
        /// Holds the player's own ship plus any decoys; every spawned enemy keeps this same list
        /// object as its target set, so decoys added here become targets at once.
        /// </summary>
        List<Ship> player_ships;
        /// <summary>
        /// Staging for new decoys, merged after the decoy loop because adding to player_ships while
        /// enumerating it would throw.
        /// </summary>
        List<Ship> added_ships;
        List<Ship> enemy_ships;
        /// <summary>
        /// Shared staging list for removing dead ships from both ship lists; it is cleared after
        /// each use.
        /// </summary>
        List<Ship> removed_ships;
        /// <summary>
        /// Kept apart from player_ships so game over depends on this ship alone, even after it has
        /// been removed from the list.
        /// </summary>
        PlayerShipSolid player_ship;
        PowerMeter power_meter;
        TimerMeter timer_meter;
        Starfield background_stars;
        List<Bullet> the_bullets;
        /// <summary>
        /// Enemy shots; each enemy receives this list when spawned.
        /// </summary>
        List<Bullet> bad_bullets;
        /// <summary>
        /// Reused for both bullet lists and cleared between them.
        /// </summary>
        List<Bullet> removed_bullets;
        List<Actor> effects;
        List<Actor> removed_effects;
        private System.Random randNum;
        int menu_texture;
        int game_over_texture;
        Score player_score;
        Sound sound_explosion1;
        Sound sound_explosion2;
        Sound sound_hit;
        Sound sound_laser;
        Sound sound_warp;
        Sound sound_charge;
        Music music_level;
        Music music_title;

        /// <summary>
        /// Pressed flags start false and released flags true, so no action fires on the first
        /// frame.
        /// </summary>
        public Game() : base(800, 600, GraphicsMode.Default, "Jam Shooter")
        {
            VSync = VSyncMode.On;
            decoy_pressed = false;
            decoy_released = true;
            fire_pressed = false;
            fire_released = true;
            randNum = new System.Random();
        }

        // This method is called before the program loops to allow us to
        // set the initial state for our program.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);// Background color = black
            GL.ClearColor(0f, 0f, 0f, 0f);
            // Depth testing is what lets the small z offsets in draw_game decide which sprite
            // appears on top.
            GL.Enable(EnableCap.DepthTest);
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.Blend);
            // set the blend function to alpha transparency.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            
            background_stars = new Starfield();

            reset_game();

            game_state = game_state_menu;

            //Load Menu Image
            menu_texture = MediaLoader.load_texture("title_screen.png");
            game_over_texture = MediaLoader.load_texture("game_over_screen.png");

            // Throwaway instances that load the effect assets here rather than on the first hit
            // during play.
            new ExplosionFireball(0,0);
            new ExplosionPop(0,0);
            player_score = new Score();
            // Many mixer channels let overlapping sounds, such as several explosions in one frame,
            // play together.
            Mixer.ChannelsAllocated = 128;
            sound_explosion1 = new Sound("media/sounds/explosion1.wav");
            sound_explosion1.Volume = 25;

            sound_explosion2 = new Sound("media/sounds/explosion2.wav");
            sound_explosion2.Volume = 25;
            
            sound_hit = new Sound("media/sounds/hit.wav");
            sound_hit.Volume = 60;

            sound_laser = new Sound("media/sounds/laser.wav");
            sound_laser.Volume = 70;

            sound_warp = new Sound("media/sounds/warp.wav");
            sound_warp.Volume = 80;

            sound_charge = new Sound("media/sounds/charge.wav");
            sound_charge.Volume = 30;

            music_level = new Music("media/sounds/Level1.ogg");
            music_title = new Music("media/sounds/TitleMusic.ogg");
            music_title.Play(true);
        }

        /// <summary>
        /// Rebuilds every per-round list and meter from scratch; enemies from an earlier round keep
        /// references to the old lists, but the enemy list is replaced too, so they drop out.
        /// </summary>
        void reset_game()
        {
            //Gamestate variables
            game_time = 0;

            //Player ship
            player_ship = new PlayerShipSolid(0, 0);
            player_ships = new List<Ship>();
            player_ships.Add(player_ship);

            added_ships = new List<Ship>();
            enemy_ships = new List<Ship>();
            the_bullets = new List<Bullet>();
            bad_bullets = new List<Bullet>();
            removed_bullets = new List<Bullet>();
            removed_ships = new List<Ship>();
            effects = new List<Actor>();
            removed_effects = new List<Actor>();

            power_meter = new PowerMeter(0, -280);
            // add_gun_power's return value is what the meter shows, so calling it with 1 gives the
            // meter its starting reading.
            power_meter.percentage = player_ship.add_gun_power(1);
            timer_meter = new TimerMeter(0, -260);
            // The float cast keeps the ratio fractional instead of truncating it.
            timer_meter.percentage = (float)player_ship.decoy_timer / player_ship.decoy_max_time;
        }

        // Called when your window is resized. Set your viewport here. It is also
        // a good place to set up your projection matrix (which probably changes
        // along when the aspect ratio of your window).
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The viewport covers the whole client area, while the projection below always spans
            // 800 by 600 units centered on the origin, so world coordinates run from -400 to 400
            // and -300 to 300 at any window size.
            GL.Viewport(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);

            // Create your projection matrix here.
            Matrix4 projection = Matrix4.CreateOrthographic(800,600,-1,1);
            GL.MatrixMode(MatrixMode.Projection); // Loads a Projection Matrix
            GL.LoadMatrix(ref projection);        // Set the Current Matrix.
        }

        const int game_state_menu = 0;
        const int game_state_active = 1;
        const int game_state_over = 2;

        /// <summary>
        /// Counts frames of contact between enemies and a ship that ignores ship collisions;
        /// reset_game does not clear it.
        /// </summary>
        int gun_charge;
        /// <summary>
        /// Counts update frames toward the next survival point.
        /// </summary>
        int score_timer;
        int game_state;
        /// <summary>
        /// Update frames since reset_game; drives the wave table.
        /// </summary>
        int game_time;

        /// <summary>
        /// Each button has a pressed and released pair: pressed latches on a hold and released
        /// tracks whether the button is up. A handler acts only when both are true, which first
        /// happens on the frame the button is let go, and it then clears pressed so one press acts
        /// once.
        /// </summary>
        bool decoy_pressed;
        bool decoy_released;
        bool fire_pressed;
        bool fire_released;
        /// <summary>
        /// Records whether a fire press was still latched when the player died, so the game-over
        /// screen can swallow it.
        /// </summary>
        bool fire_pressed_on_game_over;

        // Add your game logic here.
        // e provides the time since the last function call.  Use it for time
        // based movement.
        protected override void OnUpdateFrame(FrameEventArgs e)
        {
            base.OnUpdateFrame(e);

            // Exit when Esc is pressed.
            if(Keyboard[Key.Escape]) Exit();

            // Set mouse coordinates with originin in the middle of the screen, scaled from the
            // client's pixels to the 800x600 view that OnResize projects.
            float mouse_x = (Mouse.X - ClientRectangle.Width / 2) * 800f / ClientRectangle.Width;
            // Example: in a 1600 by 1200 window the pixel (1600, 0) maps to (400, 300), the
            // top-right corner of the view.
            float mouse_y = (ClientRectangle.Height / 2 - Mouse.Y) * 600f / ClientRectangle.Height;

            // Allow for the firing of weapon systems and containing them to states.
            if (Keyboard[Key.ControlLeft] || Mouse[MouseButton.Right])
            {
                decoy_pressed = true;
                decoy_released = false;
            }
            else
            {
                // Released goes true only while the button is up; pressed stays latched until a
                // handler clears it.
                decoy_released = true;
            }

            if (Keyboard[Key.Space] || Mouse[MouseButton.Left])
            {
                fire_pressed = true;
                fire_released = false;
            }
            else
            {
                fire_released = true;
            }

            // updates the game.
            if (game_state == game_state_active)
            {
                update_game(mouse_x, mouse_y);
            }
            else if (game_state == game_state_over)
            {
                update_game_over(mouse_x, mouse_y);
            }
            else
            {
                // Any state other than active or over falls through to the menu.
                update_menu(mouse_x, mouse_y);
            }

            // The starfield moves on every screen, not only during play.
            background_stars.update();
        }

        //Updates what happens on the menu screen.
        private void update_menu(float mouse_x, float mouse_y)
        {
            // Starts on the release of a fire press; reset_game runs here, so every round begins
            // from fresh lists even after a game over.
            if (fire_pressed && fire_released)
            {
                game_state = game_state_active;
                reset_game();
                fire_pressed = false;
                music_title.Play(false);
                music_level.Play(true);
            }
        }

        //Updates what happens on the game over screen.
        private void update_game_over(float mouse_x, float mouse_y)
        {
            if (fire_pressed && fire_released)
            {
                // A press carried over from play is consumed by the first release without leaving,
                // so the next full press and release returns to the menu.
                if (fire_pressed_on_game_over)
                {
                    fire_pressed_on_game_over = false;
                    fire_pressed = false;
                }
                else
                {
                    game_state = game_state_menu;
                    // Score resets only here, so the game-over screen still draws the round's
                    // final total.
                    player_score.Reset();
                    fire_pressed = false;
                }
            }
        }

        //Updates what happens in the game.
        private void update_game(float mouse_x, float mouse_y)
        {
            // Wave management: spawn enemies based on elapsed time.
            game_time++;
            // (game_time + 1200) / 1200 is integer division, so tier 1 covers frames 1 to 1199 and
            // each later tier 1200 frames, 20 seconds at the 60 updates per second Main requests.
            // For example, frame 7300 gives 8500 / 1200 = 7.
            int low_wave = 1;
            int high_wave = 1;
            int up_wave_limit;
            // Each tier sets the inclusive range of enemy kinds and how many enemies are kept
            // alive; tiers 2 to 5 keep low_wave at its initial 1, and tier 11 onward uses the
            // default.
            switch ((game_time + 1200) / 1200)
            {
                case 1:
                    low_wave = 1;
                    high_wave = 1;
                    up_wave_limit = 2;
                    break;
                case 2:
                    high_wave = 2;
                    up_wave_limit = 3;
                    break;
                case 3:
                    high_wave = 2;
                    up_wave_limit = 3;
                    break;
                case 4:
                    high_wave = 3;
                    up_wave_limit = 4;
                    break;
                case 5:
                    high_wave = 3;
                    up_wave_limit = 4;
                    break;
                case 6:
                    low_wave = 1;
                    high_wave = 4;
                    up_wave_limit = 5;
                    break;
                case 7:
                    low_wave = 2;
                    high_wave = 4;
                    up_wave_limit = 5;
                    break;
                case 8:
                    low_wave = 2;
                    high_wave = 5;
                    up_wave_limit = 6;
                    break;
                case 9:
                    low_wave = 3;
                    high_wave = 5;
                    up_wave_limit = 6;
                    break;
                case 10:
                    low_wave = 4;
                    high_wave = 6;
                    up_wave_limit = 7;
                    break;
                default:
                    low_wave = 4;
                    high_wave = 7;
                    up_wave_limit = 8;
                    break;
            }

            // Refills up to the limit on every frame, so a destroyed enemy is replaced on the next
            // update; kind 1 and any unmatched value give a peon.
            while (enemy_ships.Count < up_wave_limit)
            {
                Enemy new_guy;
                // Next excludes its upper bound, hence the +1: tier 7 draws 2, 3 or 4, giving a
                // gunship, brawler or mage.
                switch (randNum.Next(low_wave, high_wave+1))
                {
                    case 2:
                        // x is drawn from -300 to 299 and y is 440, above the visible top at 300.
                        new_guy = new EnemyGunship(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                    case 3:
                        new_guy = new EnemyBrawler(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                    case 4:
                        new_guy = new EnemyMage(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                    case 5:
                        new_guy = new EnemyWarship(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                    case 6:
                        new_guy = new EnemyBerzerker(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                    case 7:
                        new_guy = new EnemyWizard(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                    default:
                        new_guy = new EnemyPeon(randNum.Next(-300, 300), 440, bad_bullets, player_ships);
                        break;
                }
                enemy_ships.Add(new_guy);
            }

            // Ask the player to update their motion based on accel/decel/thrust
            foreach (Ship guy in player_ships)
            {
                // Each axis accepts arrows or WASD; holding a key together with its opposite in
                // the same set cancels that set, and no thrust leads to the neutral call.
                if ((Keyboard[Key.Up] && !Keyboard[Key.Down]) || (Keyboard[Key.W] && !Keyboard[Key.S]))
                {
                    guy.thrust_forward();
                }
                else if ((Keyboard[Key.Down] && !Keyboard[Key.Up]) || (Keyboard[Key.S] && !Keyboard[Key.W]))
                {
                    guy.thrust_back();
                }
                else
                {
                    guy.thrust_neutral_y();
                }
                if ((Keyboard[Key.Left] && !Keyboard[Key.Right]) || (Keyboard[Key.A] && !Keyboard[Key.D]))
                {
                    guy.thrust_left();
                }
                else if ((Keyboard[Key.Right] && !Keyboard[Key.Left]) || (Keyboard[Key.D] && !Keyboard[Key.A]))
                {
                    guy.thrust_right();
                }
                else
                {
                    guy.thrust_neutral_x();
                }
                // Shoot stuff on the click of the left mouse button
                if (Keyboard[Key.Space] || Mouse[MouseButton.Left])
                {
                    // shoot returns null on cooldown, and always for a decoy, so only a real
                    // bullet is added and plays a sound.
                    Bullet guy_bullet = guy.shoot(mouse_x, mouse_y);
                    if(guy_bullet != null)
                    {
                        the_bullets.Add(guy_bullet);
                        sound_laser.Play();
                    }
                }
                // This sits inside the per-ship loop but targets player_ship, so with decoys
                // present it adds power once per ship in the list.
                if (Keyboard[Key.G])
                {
                    power_meter.percentage = player_ship.add_gun_power(100);
                }
            }
            // Fires once, on the release of the decoy button.
            if (decoy_pressed && decoy_released)
            {
                foreach (Ship guy in player_ships)
                {
                    Ship dem = guy.create_decoy();
                    if (dem != null)
                    {
                        added_ships.Add(dem);
                        sound_warp.Play();
                    }
                }
                decoy_pressed = false;
            }
            // Merged here so player_ships is not changed while being enumerated.
            foreach (Ship guy in added_ships)
            {
                player_ships.Add(guy);
            }
            added_ships.Clear();
            timer_meter.percentage = (float)player_ship.decoy_timer / player_ship.decoy_max_time;

            //Update all ships
            foreach (Ship guy in player_ships)
            {
                guy.update();
            }
            foreach (Ship guy in enemy_ships)
            {
                guy.update();
            }
            //Update bullets
            foreach (Bullet guy in the_bullets)
            {
                guy.update();
            }
            foreach (Bullet guy in bad_bullets)
            {
                guy.update();
            }

            // Test collision of player ship with other ships
            foreach (PlayerShip guy in player_ships)
            {
                // The outer loop casts every ship in player_ships to PlayerShip and this loop
                // every enemy to Enemy, so each list may hold only those types or the cast throws.
                foreach (Enemy fool in enemy_ships)
                {
                    if(fool.collide_with_ship && guy.collide(fool))
                    {
                        // A ship that collides with ships destroys the enemy and takes damage; the
                        // meter updates only when take_damage returns a positive value.
                        if (guy.collide_with_ship)
                        {
                            fool.is_dead = true;
                            float pow = guy.take_damage();
                            if(pow > 0)
                            {
                                power_meter.percentage = pow;
                            }
                            sound_explosion1.Play();
                        }
                        else
                        {
                            // A ship that ignores ship collisions charges instead: each
                            // overlapping enemy adds 1 per frame, and the 11th count grants 5 gun
                            // power and 10 points, then restarts the count.
                            gun_charge++;
                            if(gun_charge > 10)
                            {
                                power_meter.percentage = player_ship.add_gun_power(5);
                                player_score.Add(10);
                                gun_charge = 0;
                                sound_charge.Play();
                            }
                        }
                    }
                }

            }
            // Test Collision of bullets with all ships
            foreach (Bullet shot in the_bullets)
            {
                // There is no break after a hit, so one bullet can damage every enemy it overlaps
                // this frame, and points come per hit rather than per kill.
                foreach (Enemy fool in enemy_ships)
                {
                    if(fool.collide_with_bullet && shot.collide(fool))
                    {
                        // The enemy is only marked dead in its own next update, once hitpoints
                        // reach zero or below.
                        fool.hitpoints -= shot.damage;
                        shot.is_dead = true;
                        effects.Add(new ExplosionPop(shot.x_pos, shot.y_pos));
                        player_score.Add(fool.point_value);
                        sound_hit.Play();
                    }
                }
            }
            // Test Collision of enemy bullets with player ships
            foreach (Bullet shot in bad_bullets)
            {
                foreach (PlayerShip fool in player_ships)
                {
                    if(fool.collide_with_bullet && shot.collide(fool))
                    {
                        // A ship with eat_bullets set absorbs the shot for 50 gun power and 5
                        // points instead of taking damage; in either case the shot dies.
                        if (fool.eat_bullets)
                        {
                            power_meter.percentage = player_ship.add_gun_power(50);
                            sound_charge.Play();
                            player_score.Add(5);
                        }
                        else
                        {
                            float pow = fool.take_damage();
                            if(pow > 0)
                            {
                                power_meter.percentage = pow;
                            }
                            sound_explosion1.Play();
                            sound_explosion1.Play();
                        }
                        shot.is_dead = true;
                        effects.Add(new ExplosionPop(shot.x_pos, shot.y_pos));
                        sound_hit.Play();
                    }
                }
            }
            // Update player score, player gets 1 point per second survived
            score_timer++;
            // The timer must reach 61 before a point is added and it returns to 0, so points
            // arrive every 61 updates.
            if(score_timer > 60)
            {
                player_score.Add(1);
                score_timer = 0;
            }
            // Update dead bullets by adding them to the remove bullet list.
            foreach(Bullet shot in the_bullets)
            {
                // Dead entries are gathered first and removed in a second loop, because removing
                // from a List during foreach throws.
                if(shot.is_dead)
                {
                    removed_bullets.Add(shot);
                }
            }
            // Remove dead bullets from the live bullet list.
            foreach(Bullet shot in removed_bullets)
            {
                the_bullets.Remove(shot);
            }
            // Clear the dead bullet list.
            removed_bullets.Clear();
            // Update dead bullets by adding them to the remove bullet list.
            foreach(Bullet shot in bad_bullets)
            {
                if(shot.is_dead)
                {
                    removed_bullets.Add(shot);
                }
            }
            // Remove dead bullets from the live bullet list.
            foreach(Bullet shot in removed_bullets)
            {
                bad_bullets.Remove(shot);
            }
            // Clear the dead bullet list.
            removed_bullets.Clear();
            // Remove dead ships from the player ship list
            foreach(Ship guy in player_ships)
            {
                if(guy.is_dead)
                {
                    removed_ships.Add(guy);
                }
            }
            foreach(Ship guy in removed_ships)
            {
                player_ships.Remove(guy);
            }
            removed_ships.Clear();
            // Mark dead enemy ships for removal and explode them
            foreach(Ship guy in enemy_ships)
            {
                // Every removed enemy gets a fireball and explosion sound, including ones update
                // flagged for leaving the screen.
                if(guy.is_dead)
                {
                    removed_ships.Add(guy);
                    effects.Add(new ExplosionFireball(guy.x_pos, guy.y_pos));
                    sound_explosion2.Play();
                }
            }
            // Remove dead enemy ships from the enemy ship list
            foreach(Ship guy in removed_ships)
            {
                enemy_ships.Remove(guy);
            }
            removed_ships.Clear();
            // Remove all effects that have finished.
            foreach(Actor fx in effects)
            {
                if(fx.is_dead)
                {
                    removed_effects.Add(fx);
                }
            }
            foreach(Actor fx in removed_effects)
            {
               effects.Remove(fx);
            }
            removed_effects.Clear();
            // If yourship is dead... change to dead game state.
            if(player_ship.is_dead)
            {
                // Only player_ship is checked, so losing decoys never ends the round; copying
                // fire_pressed lets update_game_over ignore a latched press.
                fire_pressed_on_game_over = fire_pressed;
                game_state = game_state_over;
                music_level.Play(false);
                music_title.Play(true);
            }
        }

        // Draws the current screen.
        protected override void OnRenderFrame(FrameEventArgs e)
        {
            base.OnRenderFrame(e);

            // Depth is cleared along with color so last frame's z values can't hide this frame's
            // sprites.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.MatrixMode(MatrixMode.Modelview);

            // Drawn first on every screen, so everything else layers over it.
            background_stars.draw();

            if (game_state == game_state_active)
            {
                draw_game();
            }
            else if (game_state == game_state_over)
            {
                draw_game_over();
            }
            else
            {
                draw_menu();
            }

            SwapBuffers();
        }

        void draw_menu()
        {
            //Draw Menu Screen
            GL.BindTexture(TextureTarget.Texture2D, menu_texture);
            // The quad spans the full 800 by 600 projection; texture v runs from 1 at the bottom
            // to 0 at the top, so the image's first row lands on the top edge.
            GL.Begin(BeginMode.Quads);
            GL.Color4(1f, 1f, 1f, 1f);
            float tween = 400;
            float tweenz = 300;
            GL.TexCoord2(0, 1);
            GL.Vertex3(-tween, -tweenz, 0);
            GL.TexCoord2(1, 1);
            GL.Vertex3(tween, -tweenz, 0);
            GL.TexCoord2(1, 0);
            GL.Vertex3(tween, tweenz, 0);
            GL.TexCoord2(0, 0);
            GL.Vertex3(-tween, tweenz, 0);
            GL.End();
        }

        void draw_game_over()
        {
            //Draw Game Over Screen
            GL.BindTexture(TextureTarget.Texture2D, game_over_texture);
            GL.Begin(BeginMode.Quads);
            GL.Color4(1f, 1f, 1f, 1f);
            float tween = 400;
            float tweenz = 300;
            GL.TexCoord2(0, 1);
            GL.Vertex3(-tween, -tweenz, 0);
            GL.TexCoord2(1, 1);
            GL.Vertex3(tween, -tweenz, 0);
            GL.TexCoord2(1, 0);
            GL.Vertex3(tween, tweenz, 0);
            GL.TexCoord2(0, 0);
            GL.Vertex3(-tween, tweenz, 0);
            GL.End();
            // The score draws over the game-over image.
            player_score.draw();
        }

        void draw_game()
        {
            //Draw Player Ship
            GL.PushMatrix();
            // Each object is moved a further 0.00001 along z before drawing, so with depth testing
            // on, later objects sit nearer the viewer and overlay earlier ones, leaving effects
            // above bullets and bullets above ships. The offset accumulates into the meters and
            // score, and PopMatrix discards it.
            foreach (Ship guy in player_ships)
            {
                GL.Translate(0,0, .00001);
                guy.draw();
            }
            foreach (Enemy guy in enemy_ships)
            {
                GL.Translate(0,0, .00001);
                guy.draw();
            }
            foreach (Bullet guy in the_bullets)
            {
                GL.Translate(0,0, .00001);
                guy.draw();
            }
            foreach (Bullet guy in bad_bullets)
            {
                GL.Translate(0,0, .00001);
                guy.draw();
            }
            foreach (Actor fx in effects)
            {
                GL.Translate(0,0, .00001);
                fx.draw();
            }
            power_meter.draw();
            timer_meter.draw();
            player_score.draw();
            GL.PopMatrix();
        }

        /// <summary>
        /// Runs the window at 60 updates per second; the wave tiers, score timer and charge count
        /// are all measured in those update frames.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The 'using' idiom will automatically dispose the game_window when
            // run returns, i.e. the user closes the game_window.

            // Run at 60fps.
            using (Game game_window = new Game())
            {
                game_window.Run(60.0);
            }
        }
    }
}
