using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.Drawing.Imaging;
using SdlDotNet;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;


namespace JamShooter
{
	/// <summary>
	/// Draws the score as a row of digit textures, each 20 units wide, starting at the top-left of
	/// the play area.
	/// </summary>
	public class Score : Actor
	{
		public int score;
		
		int[] numbers;
		List<int> num_texture_ids;
		int da_texture_id;
		
		private string[] number_textures = {"0.png", 
											"1.png", 
									   		"2.png", 
									   		"3.png", 
									   		"4.png", 
									   		"5.png", 
									   		"6.png", 
									   		"7.png", 
									   		"8.png", 
									   		"9.png"};
		
		public Score()
		{
			score = 0;
			numbers = new int[10];
			x = -380; 
			y = 280;	

			num_texture_ids = new List<int>();
			foreach (string texture_name in number_textures)	// For each number we are displaying...
			{
				num_texture_ids.Add(MediaLoader.load_texture(texture_name));
			}
			
			create_display_list();
			// This texture is loaded but is never used in drawing.
			da_texture_id = MediaLoader.load_texture("0.png");
		}
		
		public void Add(int score_get)
		{
			score += score_get;
		}
		
		public void Set(int score_get)
		{
			score = score_get;
		}
		
		public void Reset()
		{
			score = 0;
		}
		
		// This function creates the display lists OpenGL needs to "draw" our score. 
		protected void create_display_list()
		{
			// One 20x20 quad per digit 0 to 9, indexed by the digit value.
			for (int i = 0; i < 10; i++) // Not all our cached images are numbers, but these are - so I'm only working with them.
			{
				numbers[i] = MediaLoader.create_quad(20, 20, "num_" + Convert.ToString(i));
			}
		}
		
		// This function takes the score in int form and splits it into it's constituent numbers
		private int[] score_array()
		{
			// Each character becomes its digit by subtracting '0', so 305 becomes {3,0,5}. A
			// negative score would give '-' a value below zero, which is not a valid index.
			string score_str = Convert.ToString(score);
			int[] onum = new int[score_str.Length];
			int i = 0;
			
			foreach (char c in score_str)
			{
				onum[i] = c - '0';
				i++;
			}
			
			return onum;
		}
		
		// Our OpenGL draw function match used in alll our Actor derived classes
		public override void draw()
		{
			// matrix stuff
			OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
			OpenTK.Graphics.OpenGL.GL.PushMatrix();
			// The z value of 0.2 sets the score apart from the starfield at -0.5 and the meters at
			// 0.1.
			OpenTK.Graphics.OpenGL.GL.Translate(x, y, 0.2);
			
			// Iterate through the number arrays. As we display, change the local OpenGL co-ordinate system. 
			// It's local as we pushed the system earlier, and will pop after.
			foreach (int i in score_array())
			{
				OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
				OpenTK.Graphics.OpenGL.GL.BindTexture(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, num_texture_ids[i]);

				GL.CallList(numbers[i]);
				// Moves one digit width to the right. The shift builds up inside the pushed
				// matrix, so it is undone by the pop.
				OpenTK.Graphics.OpenGL.GL.Translate(20f, 0f, 0f);
			}
			OpenTK.Graphics.OpenGL.GL.PopMatrix();
		}
	}
	

	/// <summary>
	/// A horizontal bar that fills outward from its centre in proportion to percentage, inside a
	/// fixed outline.
	/// </summary>
	class PowerMeter : Actor
	{
		public float percentage;
		
		public PowerMeter(float start_x, float start_y)
		{
			// this is a rectangluar meter that hovers at the top of the game window
			x = start_x;
			y = start_y;
			width = 400;
			height = 10;
			
			percentage = 0.0f;
		}

		/// <summary>
		///Draws the powermeter according to the value given.
		 /// </summary>
		public override void draw()
		{
			GL.MatrixMode(MatrixMode.Modelview);
			// Texturing is switched off so the untextured quads use only the vertex colour, then
			// switched back on for textured sprites drawn later.
			OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.Texture2D);
			GL.PushMatrix();
			GL.Translate( x, y, 0.1);
			
			GL.Color4(1.0f,0.0f,0.0f,0.5f);
			OpenTK.Graphics.OpenGL.GL.Begin(BeginMode.Quads);
			// The fill's half-width scales with percentage, so 0 to 1 fills from empty to full
			// width. For example 0.5 draws a bar 200 wide. Values above 1 overflow the outline.
			float hw = (width / 2) * percentage;
			float hh = height / 2;
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.End();
		
			OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 0.5f);
			OpenTK.Graphics.OpenGL.GL.Begin(BeginMode.LineLoop);
			// The outline sits 2 units outside the full bar on every side, so it measures 404 by
			// 14.
			hw = (width / 2) + 2;
			hh = (height / 2) + 2;
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.End();

			GL.PopMatrix();
			OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.Texture2D);
		}
	}
	
	
	// Copied the class above. Changed the color into something a little different.
	class TimerMeter : Actor
	{
		public float percentage;
		
		public TimerMeter(float start_x, float start_y)
		{
			x = start_x;
			y = start_y;
			width = 400;
			height = 10;
			
			percentage = 0.0f;
		}

		/// <summary>
		///Draws the timermeter according to the value given.
		 /// </summary>
		public override void draw()
		{
			GL.MatrixMode(MatrixMode.Modelview);
			OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.Texture2D);
			GL.PushMatrix();
			GL.Translate( x, y, 0.1);
			
			GL.Color4(0.0f,0.0f,1.0f,0.5f);
			OpenTK.Graphics.OpenGL.GL.Begin(BeginMode.Quads);
			float hw = (width / 2) * percentage;
			float hh = height / 2;
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.End();
		
			OpenTK.Graphics.OpenGL.GL.Color4(1.0f, 1.0f, 1.0f, 0.5f);
			OpenTK.Graphics.OpenGL.GL.Begin(BeginMode.LineLoop);
			hw = (width / 2) + 2;
			hh = (height / 2) + 2;
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw, -hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3( hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.Vertex3(-hw,  hh,0f);
			OpenTK.Graphics.OpenGL.GL.End();
			
			GL.PopMatrix();
			OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.Texture2D);
		}
	}
}
