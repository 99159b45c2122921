/*
 * Explosion effects that play a sequence of textures once and then mark themselves dead. The
 * constructor loads every listed frame texture into a list. Each draw call picks frame
 * current_frame / frame_time, advances the counter and draws a textured quad centred on the
 * position with additive blending. Once the counter passes the last frame, draw sets is_dead
 * instead of drawing, so the owner should drop the actor. The fireball variant reuses this draw
 * logic with its own larger frame set, size and frame_time.
 */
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
	// Make it an actor subclass
	public class ExplosionPop : Actor
	{
		
		private string[] texture_names = {"pop.01.png", 
											"pop.02.png", 
									   		"pop.03.png", 
									   		"pop.04.png", 
									   		"pop.05.png"};
		
		/// <summary>
		/// Number of draw calls each frame stays on screen: with 5 frames at 4 calls each, the pop
		/// draws 20 times and dies on the 21st call. It must not be zero, since it divides the
		/// counter.
		/// </summary>
		protected int frame_time = 4;

		public ExplosionPop()
		{
		}
		
		public ExplosionPop(float x_pos, float y_pos)
		{
			x = x_pos;
			y = y_pos;
			width = 32;
			height = 32;

			textures = new List<int>();
			foreach (string texture_name in texture_names)
			{
				textures.Add(MediaLoader.load_texture(texture_name));
			}
			
			current_frame = 0;
		}
		
		
		public override void draw()
		{
			if (current_frame / frame_time >= textures.Count)
			{
				is_dead = true;
			}
			else
			{
				int texture_id = textures[current_frame / frame_time];
				current_frame++;

				OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
				OpenTK.Graphics.OpenGL.GL.PushMatrix();

				OpenTK.Graphics.OpenGL.GL.Translate(x, y, 0);


				// Additive blending brightens whatever is behind the explosion. The usual alpha
				// blend is restored before returning so later draws are unaffected.
				OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);

				OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
				OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, texture_id);

				OpenTK.Graphics.OpenGL.GL.Begin(BeginMode.Quads);
				// Half sizes centre the quad on the translated position, so a 32x32 pop spans -16
				// to 16 on each axis.
				float hw = width / 2;
				float hh = height / 2;
				OpenTK.Graphics.OpenGL.GL.TexCoord2(0, 1); // bottom left
				OpenTK.Graphics.OpenGL.GL.Vertex3(-hw, -hh, 0f);
				OpenTK.Graphics.OpenGL.GL.TexCoord2(1, 1); // bottom right
				OpenTK.Graphics.OpenGL.GL.Vertex3( hw, -hh, 0f);
				OpenTK.Graphics.OpenGL.GL.TexCoord2(1, 0);  // top right
				OpenTK.Graphics.OpenGL.GL.Vertex3( hw,  hh, 0f);
				OpenTK.Graphics.OpenGL.GL.TexCoord2(0, 0); // top left
				OpenTK.Graphics.OpenGL.GL.Vertex3(-hw,  hh, 0f);
				OpenTK.Graphics.OpenGL.GL.End();

				OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
				OpenTK.Graphics.OpenGL.GL.PopMatrix();
			}
		}

		// Since we are overwriting the value from the class base.
		protected List<int> textures;
		protected int current_frame;

	}

	// Make it an actor subclass
	public class ExplosionFireball : ExplosionPop
	{
		/// <summary>
		/// This list hides the base class's private one. Only the ExplosionFireball constructor
		/// loads it, because the base constructor that runs first is the empty one.
		/// </summary>
		private string[] texture_names = {"fireball.001.png", 
 			                               "fireball.002.png", 
 									   		"fireball.003.png", 
 									   		"fireball.004.png", 
 									   		"fireball.005.png", 
 									   		"fireball.006.png", 
 									   		"fireball.007.png", 
 									   		"fireball.008.png", 
 									   		"fireball.009.png", 
 									   		"fireball.010.png", 
 									   		"fireball.011.png", 
 									   		"fireball.012.png", 
 									   		"fireball.013.png", 
 									   		"fireball.014.png", 
 									   		"fireball.015.png", 
 									   		"fireball.016.png", 
 									   		"fireball.017.png", 
 									   		"fireball.018.png", 
 									   		"fireball.019.png", 
 									   		"fireball.020.png", 
 									   		"fireball.021.png", 
 									   		"fireball.022.png", 
 									   		"fireball.023.png", 
 									   		"fireball.024.png", 
 									   		"fireball.025.png"};
		
		public ExplosionFireball(float x_pos, float y_pos)
		{
			x = x_pos;
			y = y_pos;
			width = 256;
			height = 256;

			textures = new List<int>();
			foreach (string texture_name in texture_names)
			{
				textures.Add(MediaLoader.load_texture(texture_name));
			}
			
			// With 25 frames and frame_time 2, the fireball draws 50 times before it is marked
			// dead.
			current_frame = 0;
			
			// make it run at half speed
			frame_time = 2;
		}
	}
}
