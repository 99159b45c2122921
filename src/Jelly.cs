/*
 * Jelly enemies drift at a fixed vertical speed and, on a countdown, add volleys of Slug bullets
 * in fixed directions to a bullet list that the caller shares. The constructor keeps the caller's
 * bullet and player lists, sets size, health and score, and picks a texture from the color option.
 * update runs Enemy.update, re-picks a target among the players, then either ticks the shot timer
 * down or fires. EnemyMage and EnemyWizard reuse Jelly's constructor and add a cached quad.
 * EnemyWizard skips Jelly's volley by reaching Enemy.update through enemy_update.
 */
using System;
using System.Collections.Generic;

namespace JamShooter
{
    public class Jelly : Enemy
    {
        public Jelly() { }
        /// <summary>
        /// The two lists are stored, not copied, so any Slug that update adds shows up in the
        /// caller's list.
        /// </summary>
        public Jelly(float start_x, float start_y, int color_option, List<Bullet> bullet_list, List<Ship> player_list)
            : base()
        {
            bullets = bullet_list;
            players = player_list;

            x = start_x;
            y = start_y;
            width = 128;
            height = 128;
            vy = -3;
            hitpoints = 5;
            point_value = 30;
            collide_with_bullet = true;
            collide_with_ship = true;
            collision_radius = 50;
            shoot_speed = 60;
            // The timer starts full, so the first volley comes on the 61st update: 60 updates
            // count it down to 0 and the next one fires.
            shoot_timer = 60;

            string texture;
            // Only option 1 gives the blue texture; any other value falls to green, including the
            // 2 that EnemyWizard passes.
            switch (color_option)
            {
                case 1: texture = "jelly_blue.png"; break;
                default: texture = "jelly_green.png"; break;
            }

            texture_id = MediaLoader.load_texture(texture);
        }
        public override void update()
        {
            base.update();

            //pick a target to shoot at
            double dist;
            // closest_dist resets to 1000 on each call, but target keeps its value from the last
            // frame. A player closer than 1000 replaces it, and if every player is farther away
            // the old target stays. Example: players at 300 and 200 give the one at 200.
            double closest_dist = 1000;
            foreach (Ship player in players)
            {
                dist = Math.Sqrt(Math.Pow(Math.Abs(x - player.x_pos), 2) + Math.Pow(Math.Abs(y - player.y_pos), 2));
                if (target == null)
                {
                    target = player;
                    closest_dist = dist;
                }
                else if (dist < closest_dist)
                {
                    target = player;
                    closest_dist = dist;
                }
            }

            //no shooting if waiting for shoot-reset
            if (shoot_timer > 0)
            {
                shoot_timer--;
            }
            else
            {
                //shootz
                bullets.Add(new Slug(x, y, 4.3982296f));
                // These three values step by equal amounts and do not depend on target, so every
                // volley has the same spread.
                bullets.Add(new Slug(x, y, 4.712389f));
                bullets.Add(new Slug(x, y, 5.0265484f));

                // Resetting to shoot_speed makes volleys come every shoot_speed + 1 updates, so
                // every 61 updates at 60.
                shoot_timer = shoot_speed;
            }
        }
        /// <summary>
        /// Enemy.update alone, the movement, for EnemyWizard, whose own volley replaces Jelly's.
        /// </summary>
        protected void enemy_update()
        {
            base.update();
        }
    }

    public class EnemyMage : Jelly
    {
        public EnemyMage() { }
        public EnemyMage(float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list)
            : base(start_x, start_y, 1, bullet_list, player_list)
        {
            // create_quad caches by name, so every EnemyMage shares the first one's 128 by 128
            // quad.
            display_list = MediaLoader.create_quad(width, height, "enemymage");
            point_value = 60;
        }
    }

    public class EnemyWizard : Jelly
    {
        public EnemyWizard() { }
        public EnemyWizard(float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list)
            : base(start_x, start_y, 2, bullet_list, player_list)
        {
            // These run after Jelly's constructor has already loaded the texture for color option
            // 2 and set the first shot delay to 60.
            width = 256;
            height = 256;
            collision_radius = 100;
            vy = -0.5f;
            hitpoints = 10;
            // Only volleys after the first use this. The first still waits 61 updates, and later
            // ones come every 31.
            shoot_speed = 30;
            hitpoints = 25;
            point_value = 350;

            display_list = MediaLoader.create_quad(width, height, "enemywizard");
        }
        /// <summary>
        /// Replaces Jelly.update entirely and runs only Enemy.update, through enemy_update. Jelly's
        /// update is bypassed, so only this seven-shot volley fires.
        /// </summary>
        public override void update()
        {
            // base.update would be Jelly.update, which would also fire Jelly's three-shot volley,
            // so the call goes through enemy_update.
            enemy_update();

            //pick a target to shoot at
            double dist;
            double closest_dist = 1000;
            foreach (Ship player in players)
            {
                dist = Math.Sqrt(Math.Pow(Math.Abs(x - player.x_pos), 2) + Math.Pow(Math.Abs(y - player.y_pos), 2));
                if (target == null)
                {
                    target = player;
                    closest_dist = dist;
                }
                else if (dist < closest_dist)
                {
                    target = player;
                    closest_dist = dist;
                }
            }

            //no shooting if waiting for shoot-reset
            if (shoot_timer > 0)
            {
                shoot_timer--;
            }
            else
            {
                //shootz
                bullets.Add(new Slug(x, y, 4.2411504f));
                // The seven values step by half of Jelly's spacing. They include Jelly's three
                // values and reach one half-step past them on each side.
                bullets.Add(new Slug(x, y, 4.3982296f));
                bullets.Add(new Slug(x, y, 4.55531f));
                bullets.Add(new Slug(x, y, 4.712389f));
                bullets.Add(new Slug(x, y, 4.8694687f));
                bullets.Add(new Slug(x, y, 5.0265484f));
                bullets.Add(new Slug(x, y, 5.183628f));

                shoot_timer = shoot_speed;
            }
        }
    }


}
