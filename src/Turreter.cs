/*
 * Turreter enemies move with Enemy.update and fire one Slug aimed at a chosen player on a fixed
 * countdown. Each shot goes into a bullet list the caller shares. update picks the target, then
 * either counts the timer down or fires along the angle from this enemy to the target.
 * EnemyGunship and EnemyWarship reuse the constructor with a color option and add a cached quad.
 * The Warship is larger, slower, tougher and fires more often.
 */
using System;
using System.Collections.Generic;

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
    public class Turreter : Enemy
    {
        public Turreter() { }
        public Turreter(float start_x, float start_y, int color_option, List<Bullet> bullet_list, List<Ship> player_list) : base()
        {
            bullets = bullet_list;
            players = player_list;

            x = start_x;
            y = start_y;
            width = 90;
            height = 180;
            vy = -3;
            hitpoints = 2;
            point_value = 30;
            collide_with_bullet = true;
            collide_with_ship = true;
            collision_radius = 40;
            shoot_speed = 60;
            shoot_timer = 60;

            string texture;
            switch (color_option) {
                // Only option 1 gives red, and every other value, including EnemyWarship's 2,
                // falls to purple.
                case 1: texture = "squid_red.png"; break;
                default: texture = "squid_purple.png"; break;
            }

            texture_id = MediaLoader.load_texture(texture);
        }
        public override void update() {
            base.update();

            //pick a target to shoot at
            double dist;
            // target carries over between frames. Any player within 1000 that is closer than the
            // ones before it in the loop replaces it, and if none qualifies the old target stays.
            double closest_dist = 1000;
            foreach (Ship player in players) {
                dist = Math.Sqrt(Math.Pow(Math.Abs(x - player.x_pos), 2) + Math.Pow(Math.Abs(y - player.y_pos), 2));
                if (target == null) {
                    target = player;
                    closest_dist = dist;
                } else if (dist < closest_dist) {
                    target = player;
                    closest_dist = dist;
                }
            }

            //no shooting if waiting for shoot-reset
            if (shoot_timer > 0) {
                shoot_timer--;
            } else {
                //shootz
                double angle = Math.Atan2(target.y_pos - this.y, target.x_pos - this.x);
                // Atan2(dy, dx) gives the direction from this enemy to the target. Resetting to
                // shoot_speed fires once every 61 updates at 60.
                shoot_timer = shoot_speed;

                bullets.Add(new Slug(x, y, (float)angle));
            }
        }
    }

    public class EnemyGunship : Turreter
    {
        public EnemyGunship() { }
        public EnemyGunship(float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list) : base(start_x, start_y, 1, bullet_list, player_list)
        {
            vy = -3;
            hitpoints = 2;
            shoot_speed = 60;

            // This quad uses the 90 by 180 size set by Turreter and is cached under this name for
            // all gunships.
            display_list = MediaLoader.create_quad(width, height, "enemygunship");
        }
    }

    public class EnemyWarship : Turreter
    {
        public EnemyWarship() { }
        public EnemyWarship(float start_x, float start_y, List<Bullet> bullet_list, List<Ship> player_list) : base(start_x, start_y, 2, bullet_list, player_list)
        {
            width = 128;
            height = 256;
            collision_radius = 50;
            vy = -2;
            hitpoints = 4;
            // The base constructor set the first delay to 60, so the first shot still waits 61
            // updates, and later ones come every 31.
            shoot_speed = 30;
            point_value = 80;

            display_list = MediaLoader.create_quad(width, height, "enemywarship");
        }
    }


}
