/*
 * Defines an enemy ship that drifts down the field at a fixed vertical speed while steering
 * sideways toward the closest ship in a shared target list. It also defines three variants that
 * change its stats, texture choice and quad. Each variant constructor runs the base constructor
 * first, then overwrites the stats and builds its display list from the final width and height.
 * Each frame, update picks a target, adjusts horizontal velocity, moves, and flags the ship dead
 * when it leaves the field or runs out of hitpoints. draw then renders the cached quad at the
 * current position.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;

namespace JamShooter
{
    public class Enemy : Ship
    {
        /// <summary>
        /// Only the variant constructors assign this; the base constructor leaves it at its
        /// default.
        /// </summary>
        protected int display_list; // A cached OpenGL drawing list.
        protected int texture_id;
        public int hitpoints;
        /// <summary>
        /// Kept between frames; update replaces it whenever a ship scores under the running
        /// minimum.
        /// </summary>
        protected Ship target = null;
        protected List<Bullet> bullets;
        /// <summary>
        /// The same list object the caller holds, so ships the caller adds later become targets
        /// without reassigning this field.
        /// </summary>
        protected List<Ship> players;
        public int max_points = 10; // The number of points necessary to activate a special.
        public int point_value = 1; // The number of game points gained for killing this foe.

        public Enemy ()
        {
        }
        /// <summary>
        /// color_option picks the texture: 1 is blue, 2 is yellow, and any other value is red, so
        /// EnemyBerzerker's 3 falls to the default.
        /// </summary>
        public Enemy (float start_x, float start_y, int color_option, List<Bullet> bullet_list, List<Ship> player_list)
        {
            x = start_x;
            y = start_y;

            width = 64;
            height = 64;
            vy = -3; // Inital velocity;

            hitpoints = 1; // This enemies health

            acceleration = .06f; //force
            top_speed = 3; // Max Speed

            bullets = bullet_list; // bullets their shoots
            players = player_list; // ships for target.
            collide_with_bullet = true;
            collide_with_ship = true;
            string texture;
            switch (color_option)
            {
                case 1:
                    texture = "crab_blue_small.png";
                    break;
                case 2:
                    texture = "crab_yellow_small.png";
                    break;
                default:
                    texture = "crab_red_small.png";
                    break;
            }

            texture_id = MediaLoader.load_texture(texture);
        }

        public override void update()
        {
            //Find closest target
            double min_dist = 1000; // min dist to nearest player
            double temp_dist;

            foreach (Ship guy in players)
            {
                // Plain Euclidean distance; the Abs calls don't change the result because each
                // term is squared.
                temp_dist = Math.Sqrt(Math.Pow(Math.Abs(x - guy.x_pos),2) + Math.Pow(Math.Abs(y - guy.y_pos),2));
                // Ships flagged is_player count double, so other ships in the list are preferred:
                // one at 300 beats a player ship at 200, which scores 400.
                if (guy.is_player)
                {
                    temp_dist *= 2;
                }
                // Adopts the first ship when there is no target yet, so a non-empty list always
                // yields one.
                if(target == null)
                {
                    target = guy;
                    min_dist = temp_dist;
                }
                // min_dist restarts at 1000 each frame, so if no ship scores under 1000 the target
                // from an earlier frame is kept.
                if(temp_dist < min_dist)
                {
                    target = guy;
                    min_dist = temp_dist;
                }
            }
            //Move towards target
            if (Math.Abs(x - target.x_pos) > 30)
            {
                if(x > target.x_pos)
                {
                    vx -= acceleration;
                    if(vx < -top_speed)
                    {
                        vx = -top_speed;
                    }
                }
                else
                {
                    vx += acceleration;
                    if(vx > top_speed)
                    {
                        vx = top_speed;
                    }
                }
            }
            else
            {
                // Inside the dead zone, velocity decays by one acceleration step per frame and
                // snaps to zero once smaller than a step, so it settles instead of oscillating:
                // with .06, a vx of .04 becomes 0.
                if(vx < 0)
                {
                    if(vx > -acceleration)
                    {
                        vx = 0;
                    }
                    else
                    {
                        vx += acceleration;
                    }
                }
                if(vx > 0)
                {
                    if(vx < acceleration)
                    {
                        vx = 0;
                    }
                    else
                    {
                        vx -= acceleration;
                    }
                }
            }
            x += vx;
            // vy is never changed here, so the vertical drift stays at whatever the constructor
            // set.
            y += vy;

            // Offscreen enemies should be marked as dead.
            if (x < -440 || x > 440 || y < -400 || y > 500)
            {
                is_dead = true;
            }

            if (hitpoints <= 0)
            {
                is_dead = true;
            }
        }

        /// <summary>
        /// Pushing and popping the modelview matrix keeps the translation to (x, y) local to this
        /// quad; full white color leaves the texture's colors as they are.
        /// </summary>
        public override void draw()
        {
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.Translate(x,y,0);
            GL.Color4(1f, 1f, 1f, 1f);
            GL.BindTexture(TextureTarget.Texture2D, texture_id);
            GL.CallList(display_list);
            GL.PopMatrix();
        }
    }

    public class EnemyPeon: Enemy
    {
        public EnemyPeon ()
        {
        }

        /// <summary>
        /// Passes 1 for the blue texture; width and height are set before create_quad, so the quad
        /// is 64 by 40.
        /// </summary>
        public EnemyPeon (float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list):base(start_x,start_y,1, bullet_list, player_list)
        {
        width = 64;
        height = 40;

        collision_radius = 30;

        vy = -3; // Inital velocity;
        hitpoints = 1; // This enemies health
        acceleration = .06f; //force
        top_speed = 3; // Max Speed
        point_value = 10;

        display_list = MediaLoader.create_quad (width, height,"enemypeon");

        }
    }


    public class EnemyBrawler: Enemy
    {
        public EnemyBrawler()
        {
        }

        /// <summary>
        /// Keeps the base 64 by 64 size, so its quad uses those dimensions.
        /// </summary>
        public EnemyBrawler (float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list): base (start_x, start_y, 2, bullet_list, player_list)
        {

            vy = -5; // Inital velocity;
            hitpoints = 1; // This enemies health
            acceleration = .08f; //force
            top_speed = 4; // Max Speed
            point_value = 20;
            display_list = MediaLoader.create_quad(width, height, "enemybrawler");
        }
    }

    public class EnemyBerzerker : Enemy
    {
        public EnemyBerzerker()
        {
        }

        /// <summary>
        /// Passes 3, which the base constructor maps to the red default texture.
        /// </summary>
        public EnemyBerzerker (float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list): base (start_x, start_y, 3, bullet_list, player_list)
        {        
            width = 64;
            height = 80;
            
            collision_radius = 30;
            
            vy = -6; // Inital velocity;
            hitpoints = 1; // This enemies health
            acceleration = .09f; //force
            top_speed = 5; // Max Speed
            point_value = 40;
            display_list = MediaLoader.create_quad(width, height, "enemyberzerker");
        }
    }
}
