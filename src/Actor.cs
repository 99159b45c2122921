using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Audio;
using SdlDotNet.Input;
using OpenTK;
using OpenTK.Audio;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace JamShooter
{
	public class Actor
	{
		public bool is_player = false;
		
		protected float x;
		protected float y;
		protected float vx;
		protected float vy;
		protected float width;
		protected float height;
		
		protected float top_speed;
		
		public float collision_radius = 20.0f;
		public bool is_dead = false;
		
		public bool collide_with_ship = false;
		public bool collide_with_bullet = false;
		
		public bool eat_bullets = false;


		/// <summary>
		/// Circle-versus-circle test: two actors overlap when their centre distance is strictly
		/// less than the sum of their radii, so circles that only touch do not collide.
		/// </summary>
		public bool collide(Actor target)
		{
			// [Geometric Tools for Computer Graphics](http://books.google.co.uk/books?id=9pzXNW_YxlkC&lpg=PP1&dq=Geometric%20Tools%20for%20Computer%20Graphics&pg=PA386#v=onepage&q=Geometric%20Tools%20for%20Computer%20Graphics&f=false)
			float diff_x = Math.Abs(x - target.x);
			float diff_y = Math.Abs(y - target.y);
			double distance = Math.Sqrt((diff_x * diff_x) + (diff_y * diff_y));
			if (distance < (collision_radius + target.collision_radius))
			{
				return true;
			}
			
			return false;
		}
		
		public virtual void update ()
		{
			x += vx;
			y += vy;
			
			// The play area is about 800 by 600 centred on the origin. An actor dies once it is
			// more than 40 units past any edge, which lets it leave the screen fully before it is
			// removed.
			if (x < -440 || x > 440 || y < -340 || y > 340)
			{
				is_dead = true;
			}
		}
		
		public virtual void draw()
		{
			
		}

		public float x_pos
		{
			get
			{
				return x;
			}
		}

		public float y_pos
		{
			get
			{
				return y;
			}
		}
	}
	
	/// <summary>
	/// Ships move by velocity like any actor, but their update never checks bounds, so a ship is
	/// never marked dead by leaving the screen.
	/// </summary>
	public class Ship : Actor
	{

		protected float acceleration;
		protected float shoot_timer;
		
		protected float shoot_speed = 5;
		
		public Ship()
		{
		}
		
		public Ship(float start_x, float start_y)
		{
			acceleration = 1;
			top_speed = 3;
			x = start_x;
			y = start_y;
			width = 64;
			height = 64;
		}
		
		public virtual void thrust_forward() 
		{ }
		
		public virtual void thrust_back()
		{ }
		
		public virtual void thrust_neutral_y()
		{ }
		
		public virtual void thrust_left()
		{ }
		
		public virtual void thrust_right()
		{ }
		
		public virtual void thrust_neutral_x()
		{ }

		/// <summary>
		/// The angle is in radians from this ship toward the target, with 0 pointing along +x.
		/// While the cooldown runs no bullet is made and null is returned, so callers must check
		/// for null before adding the result.
		/// </summary>
		public virtual Bullet shoot(float target_x, float target_y) 
		{
			double shoot_angle = Math.Atan2(target_y - y, target_x - x);
			if (shoot_timer <= 0) {
				// With shoot_speed 5, a ship can fire at most once every 5 updates.
				shoot_timer = shoot_speed;
				return new Laser(x, y, (float)shoot_angle);
			}
			return null;
		}
		
		public virtual Ship create_decoy()
		{
			return null;
		}
		
		public virtual void teleport() { }
		
		/// <summary>
		/// This replaces Actor.update without calling it, so the off-screen kill check is skipped.
		/// </summary>
		public override void update ()
		{
			x += vx;
			y += vy;
			
			if (shoot_timer > 0)
			{
				shoot_timer--;
			}
		}
		
	}
	
	// A bullet is derived from an Actor
	public class Bullet : Actor
	{
		// A bullet has an angle varibable it is responsible for
		protected float angle;

		/// <summary>
		/// Every projectile kind keeps this default damage of 1.
		/// </summary>
		public int damage = 1;
		
		// The default constructor needed to be defined if any constructor beneath it is explicitly defied. 
		public Bullet()
		{
		}
		
		// A bullet's constructor takes the starting point and angle that it shoots out at
		public Bullet(float start_x, float start_y, float shoot_angle)
		{
			x = start_x;
			y = start_y;
			angle = shoot_angle;
			
			// And calculates it's movement vectors from its angle.
			// Leveraging the olf tri-force - or SOHCAHTOA for the mathematically minded. 
			// Speed is pre-programmed, ATM. 
			vx = 10 * (float)Math.Cos(angle);
			vy = 10 * (float)Math.Sin(angle);
			// A radius of 1 makes a bullet collide almost as a point, for example a hit on a ship
			// needs a centre distance under 21.
			collision_radius = 1;
		}
		
		
	}
	
	// A slug is derived from a bullet
	public class Slug : Bullet
	{
		// We call the Bullet version of the construct first.
		public Slug(float start_x, float start_y, float shoot_angle) : base(start_x, start_y, shoot_angle)
		{
			// and then overwrite some of the Bullet values
			width = 20;
			height = 20;
			// Slugs travel at half the base bullet speed, 5 units per update instead of 10.
			vx = 5 * (float)Math.Cos(angle);
			vy = 5 * (float)Math.Sin(angle);
			collision_radius = 1;
			
			// For graphical stuff
			texture_id = MediaLoader.load_texture("slug.png");
			display_list = MediaLoader.create_quad(width, height, "slug.png");
		}
		
		// Override the basic draw class to add something to the Bullet class.
		public override void draw()
		{
			OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
			OpenTK.Graphics.OpenGL.GL.PushMatrix();
			
			OpenTK.Graphics.OpenGL.GL.Translate(x, y, 0);

			
			OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
			OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, texture_id);
			// and then rotate it
			OpenTK.Graphics.OpenGL.GL.Rotate(((angle * (180 / Math.PI)) - 90), 0, 0, 1);
			
			OpenTK.Graphics.OpenGL.GL.CallList(display_list);
			OpenTK.Graphics.OpenGL.GL.PopMatrix();
		}
		
		// Since we are overwriting the value from the class base.
		protected int texture_id;
		protected int display_list;
	}
	
	// A laser is derived from the bullet also.
	public class Laser : Bullet
	{
		// We call the Bullet version of the construct first.
		public Laser(float start_x, float start_y, float shoot_angle) : base(start_x, start_y, shoot_angle)
		{
			// and then overwrite some of the Bullet values
			width = 8;
			height = 64;
			
			// For graphical stuff
			texture_id = MediaLoader.load_texture("laser.png");
			display_list = MediaLoader.create_quad(width, height, "laser.png");
		}
		
		// Override the basic draw class to add something to the Bullet class.
		public override void draw()
		{

			OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
			OpenTK.Graphics.OpenGL.GL.PushMatrix();
			
			OpenTK.Graphics.OpenGL.GL.Translate(x, y, 0);

			
			OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
			OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, texture_id);
			// and then rotate it
			OpenTK.Graphics.OpenGL.GL.Rotate(((angle * (180 / Math.PI)) - 90), 0, 0, 1);
			
			OpenTK.Graphics.OpenGL.GL.CallList(display_list);
			OpenTK.Graphics.OpenGL.GL.PopMatrix();
			
		}

		// Since we are overwriting the value from the class base.
		protected int texture_id;
		protected int display_list;
		
	}
	
	
	/// <summary>
	/// A bullet drawn as a looping seven-frame animation with additive blending, which glows over
	/// what lies beneath it.
	/// </summary>
	public class Spinshot : Bullet
	{

		private string[] texture_names = {"spiralshot1.01.png", 
											"spiralshot1.02.png", 
									   		"spiralshot1.03.png", 
									   		"spiralshot1.04.png", 
									   		"spiralshot1.05.png", 
									   		"spiralshot1.06.png", 
									   		"spiralshot1.07.png"};
		
		protected int frame_time = 1;
		
		
		public Spinshot(float start_x, float start_y, float shoot_angle) : base(start_x, start_y, shoot_angle)
		{
	
			width = 32;
			height = 64;
			
			textures = new List<int>();
			foreach (string texture_name in texture_names)
			{
				textures.Add(MediaLoader.load_texture(texture_name));
			}
			
			current_frame = 0;
			
			// For graphical stuff
			display_list = MediaLoader.create_quad(width, height, "spinshot");
		}
		
						// Override the basic draw class to add something to the Bullet class.
		public override void draw()
		{
			
			// The frame is advanced inside draw, so the animation speed follows the draw rate
			// rather than update calls.
			int texture_id = textures[current_frame / frame_time];
			current_frame++;
			
			if (current_frame / frame_time >= textures.Count)
			{
				current_frame = 0;
			}
			
			OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
			OpenTK.Graphics.OpenGL.GL.PushMatrix();
			
			OpenTK.Graphics.OpenGL.GL.Translate(x, y, 0);

			
			// Additive blending brightens whatever lies under the sprite. The standard blend is
			// restored afterwards, and later draws rely on that.
			OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
			
			OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 0.1f);
			OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, texture_id);
			// and then rotate it1
			OpenTK.Graphics.OpenGL.GL.Rotate(((angle * (180 / Math.PI)) - 90), 0, 0, 1);
			
			OpenTK.Graphics.OpenGL.GL.CallList(display_list);
			OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
			
			OpenTK.Graphics.OpenGL.GL.PopMatrix();
			
		}

		// Since we are overwriting the value from the class base.
		protected List<int> textures;
		protected int current_frame;
		
		protected int texture_id;
		protected int display_list;
		
	}

}
