/*
 * Handles player ship movement and the Solid ship's firing, health, animation and decoy.
 * PlayerShip changes velocity by acceleration up to top_speed and lets it decay back to zero.
 * PlayerShipSolid moves inside fixed bounds, paces shots with a timer scaled by gun_power, and
 * uses gun_power as its health. A decoy is a PlayerShipDecoy spawned at the mirrored point (-x,
 * -y) with the same lifetime as the owner's decoy_timer. When that timer runs out, or create_decoy
 * is called again, the owner mirrors its own position. The decoy reverses its thrust, never
 * shoots, and draws a fading trail of its recent positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OpenTK;
using OpenTK.Graphics.OpenGL;
using SdlDotNet.Input;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Particles;
using SdlDotNet.Audio;

namespace JamShooter
{
    public class PlayerShip : Ship
    {
        protected int texture_id;
        protected int display_list;

        /// <summary>
        /// The lifetime is counted in updates and is used by both the owner's countdown and the
        /// decoy's own.
        /// </summary>
        public int decoy_max_time = 300;
        public int decoy_timer;

        protected virtual void create_display_list()
        {
        }

        public override void thrust_forward()
        {
            vy += acceleration;
            if (vy > top_speed)
            {
                vy = top_speed;
            }
        }
        public override void thrust_back()
        {
            vy -= acceleration;
            if (vy < -top_speed)
            {
                vy = -top_speed;
            }
        }
        /// <summary>
        /// Speed falls toward zero by one acceleration step and snaps to zero once it is within a
        /// step. With acceleration 0.5, 1.2 becomes 0.7, and 0.3 becomes 0.
        /// </summary>
        public override void thrust_neutral_y()
        {
            if (vy < 0)
            {
                if (vy > -acceleration) vy = 0;
                else vy += acceleration;
            }

            if (vy > 0)
            {
                if (vy < acceleration) vy = 0;
                else vy -= acceleration;
            }
        }
        public override void thrust_left()
        {
            vx -= acceleration;
            if (vx < -top_speed)
            {
                vx = -top_speed;
            }
        }
        public override void thrust_right()
        {
            vx += acceleration;
            if (vx > top_speed)
            {
                vx = top_speed;
            }
        }
        public override void thrust_neutral_x()
        {
            if (vx < 0)
            {
                if (vx > -acceleration) vx = 0;
                else vx += acceleration;
            }

            if (vx > 0)
            {
                if (vx < acceleration) vx = 0;
                else vx -= acceleration;
            }
        }

        //return a value representing damage taken (per value)
        public virtual float take_damage() { return -1; }
    }

    public class PlayerShipSolid : PlayerShip
    {
        //abilities
        private bool decoy_deployed;

        //stats
        public int gun_power;
        public int max_gun_power;

        //draw things
        protected int current_frame;
        protected List<int> textures;
        protected int frame_time = 4;

        /// <summary>
        /// There are 36 frames, each shown for frame_time draws, so one cycle takes 144 draws.
        /// </summary>
        protected string[] texture_names =  { "spinnyship1.001.png", "spinnyship1.002.png", "spinnyship1.003.png", "spinnyship1.004.png",
                "spinnyship1.005.png","spinnyship1.006.png","spinnyship1.007.png", "spinnyship1.008.png", "spinnyship1.009.png",
                "spinnyship1.010.png","spinnyship1.011.png","spinnyship1.012.png", "spinnyship1.013.png", "spinnyship1.014.png",
                "spinnyship1.015.png","spinnyship1.016.png","spinnyship1.017.png", "spinnyship1.018.png", "spinnyship1.019.png",
                "spinnyship1.020.png","spinnyship1.021.png","spinnyship1.022.png", "spinnyship1.023.png", "spinnyship1.024.png",
                "spinnyship1.025.png","spinnyship1.026.png","spinnyship1.027.png", "spinnyship1.028.png", "spinnyship1.029.png",
                "spinnyship1.030.png","spinnyship1.031.png","spinnyship1.032.png", "spinnyship1.033.png", "spinnyship1.034.png",
                "spinnyship1.035.png","spinnyship1.036.png"};

        public PlayerShipSolid() { }
        public PlayerShipSolid(float start_x, float start_y)
        {
            top_speed = 6;
            acceleration = 0.5f;
            // gun_power also serves as health. take_damage removes 100 per hit, so 201 goes to
            // 101, then 1, and the third hit kills.
            gun_power = 201;
            max_gun_power = 1000;
            shoot_speed = 10;

            collide_with_bullet = true;
            collide_with_ship = true;
            collision_radius = 30;

            x = start_x;
            y = start_y;
            width = 90;
            height = 90;

            // The "player_solid" quad is cached, so decoys reuse this same 90 by 90 list.
            display_list = MediaLoader.create_quad(width, height, "player_solid");

            //Do draw stuff
            textures = new List<int>();

            foreach (string name in texture_names)
            {
                textures.Add(MediaLoader.load_texture(name));
            }

            is_player = true;
        }
        public override void update()
        {
            //Thrust in X component
            if ((vx > 0 && x < 410) || (vx < 0 && x > -410))
            {
                // The bound only checks the current position in the direction of motion, so the
                // ship can pass it by one step. At x 409 and vx 6 it reaches 415, and after that
                // only negative vx moves it.
                this.x += vx;
            }

            //Thrust in Y component
            if ((vy > 0 && y < 310) || (vy < 0 && y > -310))
            {
                this.y += vy;
            }

            //Reduce shoot_speed-forcer
            if (shoot_timer > 0)
            {
                shoot_timer--;
            }

            //Decoy stuff
            if (decoy_timer > 0)
            {
                decoy_timer--;
                // The teleport fires only on the update that brings the timer from 1 to 0.
                // create_decoy setting it to 0 directly skips this path.
                if (decoy_timer == 0)
                {
                    //teleport back
                    this.teleport();
                }
            }
        }
        public override void draw()
        {
            // The frame is read before the increment, and current_frame resets at 144, so the
            // index stays between 0 and 35.
            int tex = textures[current_frame/frame_time];
            current_frame++;
            if (current_frame / frame_time >= textures.Count) current_frame = 0;
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.Translate(x, y, 0);
            GL.Color4(1f, 1f, 1f, 1f);
            GL.BindTexture(TextureTarget.Texture2D, tex);
            GL.CallList(display_list);
            GL.PopMatrix();
        }

        public override Bullet shoot(float target_x, float target_y)
        {
            // The angle is computed even while cooling down. Atan2(dy, dx) aims from the ship
            // toward the target point.
            double angle = Math.Atan2(target_y - this.y, target_x - this.x);
            if (shoot_timer <= 0)
            {
                //use shoot-forcer
                shoot_timer = (int)(shoot_speed * (1.1f - ((float)gun_power / max_gun_power)));
                if (shoot_timer < 3) shoot_timer = 3;
                return new Spinshot(x, y, (float)angle);
            }
            // Callers get null whenever the cooldown is still running.
            return null;
        }

        public override Ship create_decoy()
        {
            if (!decoy_deployed)
            {
                decoy_deployed = true;
                decoy_timer = decoy_max_time;

                // The decoy starts at the point mirror of the owner, and the owner stays where it
                // is until teleport.
                return new PlayerShipDecoy(-x, -y);
            }
            else
            {
                // A second call ends the decoy early. The owner mirrors now, and clearing the
                // timer stops update's countdown.
                this.teleport();
                decoy_timer = 0;
                return null;
            }
        }
        public override void teleport()
        {
            if (decoy_deployed)
            {
                // The owner moves to the point mirror of where it is now. Clearing the flag turns
                // later calls into no-ops.
                x = -x;
                y = -y;
                decoy_deployed = false;
            }
        }

        public float add_gun_power(int power_get)
        {
            gun_power += power_get;
            if (gun_power > max_gun_power) gun_power = max_gun_power;
            // The returned fraction is between 0 and 1, for example 0.201 at the starting power.
            return (float)gun_power / max_gun_power;
        }
        public override float take_damage()
        {
            gun_power -= 100;
            if (gun_power <= 0)
            {
                this.is_dead = true;
                gun_power = 0;
            }
            // The result never goes below 0, because a killing hit sets gun_power to 0.
            return (float)gun_power / max_gun_power;
        }
    }

    public class PlayerShipDecoy : PlayerShipSolid
    {
        List<float> x_history;
        List<float> y_history;
        int history_max;

        int ghost_delay;
        int ghost_delay_timer;

        public PlayerShipDecoy() { }
        /// <summary>
        /// The base constructor does the full Solid setup with shared cached textures and quad, and
        /// the lines below then override it.
        /// </summary>
        public PlayerShipDecoy(float start_x, float start_y) : base(start_x, start_y)
        {
            x_history = new List<float>();
            y_history = new List<float>();
            history_max = 10;
            ghost_delay = 2;
            ghost_delay_timer = 0;

            // Setting this counts the decoy's own lifetime down from 300.
            decoy_timer = decoy_max_time;

            collide_with_ship = false;
            collide_with_bullet = true;
            eat_bullets = true;

            // With this false, the decoy is not counted as a player.
            is_player = false;
        }
        public override void thrust_forward()
        {
            // Each direction calls its opposite. The neutral-decay methods are not overridden, so
            // slowing down works as usual.
            base.thrust_back();
        }
        public override void thrust_back()
        {
            base.thrust_forward();
        }
        public override void thrust_left()
        {
            base.thrust_right();
        }
        public override void thrust_right()
        {
            base.thrust_left();
        }
        
        public override Ship create_decoy()
        {
            // Asking a decoy for a decoy marks it dead instead.
            is_dead = true;
            return null;
        }
        public override void teleport()
        {
            //nope
        }

        public override Bullet shoot(float target_x, float target_y)
        {
            return null;
        }

        public override void update()
        {
            // base.update moves the decoy and counts decoy_timer down. Its teleport does nothing,
            // so on the update that reaches 0 the check below marks it dead.
            base.update();

            if (decoy_timer <= 0)
            {
                is_dead = true;
            }

            // With ghost_delay 2, a position is recorded on one update and then skipped on the
            // next two. Ten entries therefore cover about 30 updates.
            if (ghost_delay_timer == 0)
            {
                //record current values
                x_history.Insert(0, x);
                if (x_history.Count > history_max)
                {
                    // The newest position goes in at index 0, so removing index history_max drops
                    // the oldest once there are 11.
                    x_history.RemoveAt(history_max);
                }

                y_history.Insert(0, y);
                if (y_history.Count > history_max)
                {
                    y_history.RemoveAt(history_max);
                }

                ghost_delay_timer = ghost_delay;
            }
            else
            {
                ghost_delay_timer--;
            }
        }
        public override void draw()
        {
            int tex = textures[current_frame / frame_time];
            current_frame++;
            if (current_frame / frame_time >= textures.Count) current_frame = 0;
            GL.MatrixMode(MatrixMode.Modelview);

            //Ghost stuff
            float ghost_z = -0.000006f;
            float alpha = 0.05f;
            GL.BindTexture(TextureTarget.Texture2D, tex);
            // Ghosts draw from oldest to newest, with alpha and z rising each step. With 10
            // entries, alpha goes from 0.05 to 0.5 and z from -0.000006 to 0.000003, so the decoy
            // ends up at 0.000004.
            for (int i = x_history.Count - 1; i >= 0; i--)
            {
                GL.PushMatrix();
                GL.Translate(x_history[i], y_history[i], ghost_z);
                GL.Color4(1f, 1f, 1f, alpha);
                GL.CallList(display_list);
                GL.PopMatrix();

                ghost_z = ghost_z + 0.000001f;
                alpha += 0.05f;
            }

            // The decoy itself, opaque and nearer than its newest ghost.
            GL.PushMatrix();
            GL.Translate(x, y, ghost_z);
            GL.Color4(1f, 1f, 1f, 1f);
            GL.CallList(display_list);
            GL.PopMatrix();
        }
    }
}
