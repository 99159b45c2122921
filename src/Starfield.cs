using System;
using System.Linq;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.Drawing.Imaging;
using SdlDotNet;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;


namespace JamShooter
{
    public class Starfield
    {

		// Store a double array of stars.
		// 1000 sets of 3 - x, y, speed
        private static int numStars = 1000;
        private double[,] stars;
		private int display_list;

		private Random randNum = new Random();
 
        public Starfield()
        {
            stars = new double[numStars, 3];
            
            // create em
            for (int i = 0; i < numStars; i++)
            {
				
                // create random x co-ord
                double x = randNum.Next(800) - 400;
                // create a random speed
                double speed = randNum.NextDouble() * 16;
                
                //This creates a exponential distribution from center, with slow movement assigned TO the edge of the screen.
                if(x < 0)
				{
                	// Cubing x/400 bunches stars toward |x|=400 before the shift. Subtracting or
                	// adding 400 then moves that bunch to the centre. For example x=-200 gives
                	// -200*0.25+400=350, and x=200 gives -350.
                	stars[i, 0] = x * (Math.Abs(Math.Pow((x/400),2))) + 400;
               	}
               	else
               	{
                	stars[i, 0] = x * (Math.Abs(Math.Pow((x/400),2))) - 400;	
               	}

                // create a random y
                stars[i, 1] = randNum.Next(600);
                // store it's speed. |x| counts as at least 1, so a star at x = 0 gets a finite speed.
                stars[i, 2] = speed * (1 / (Math.Max(Math.Abs(x), 1) / 400)) / 2 + 2;
            }
			
			// generate the display list for a "star"
			display_list = OpenTK.Graphics.OpenGL.GL.GenLists(1);
			// The star line is compiled once and reused for all 1000 stars. Texturing is switched
			// off so the coloured line draws plainly, then switched back on for later sprites.
			OpenTK.Graphics.OpenGL.GL.NewList(display_list, ListMode.Compile);
			OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.Texture2D);
			OpenTK.Graphics.OpenGL.GL.LineWidth(1.0f);
			OpenTK.Graphics.OpenGL.GL.Begin(BeginMode.Lines);
				OpenTK.Graphics.OpenGL.GL.Color3(0.6f, 0.6f, 0.5f);
				OpenTK.Graphics.OpenGL.GL.Vertex3(0, -16, 0);
				OpenTK.Graphics.OpenGL.GL.Color3(0.0f, 0.0f, 0.4f);
				OpenTK.Graphics.OpenGL.GL.Vertex3(0, 16, 0);
			OpenTK.Graphics.OpenGL.GL.End();
			OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.Texture2D);
			OpenTK.Graphics.OpenGL.GL.EndList();
        }
 
        public void update()
        {
            for (int i = 0; i < numStars; i++)
            {
                //move star down by its speed
                stars[i, 1] -= stars[i, 2];
 
                // if it moves off screen
                if (stars[i, 1] < -50)
                {
                    // reset to top
                    stars[i, 1] = 616;                   
                }
            }
        }

        public void draw()
        {
			GL.PushMatrix();
			GL.Translate(0.0, 0.0, -0.5);
			
			for (int i = 0; i < numStars; i++)
			{
				
				GL.MatrixMode(MatrixMode.Modelview);
	
				GL.PushMatrix();
				
				GL.Translate(stars[i,0], (stars[i,1] - 300), 0.0);
				
				// Faster stars are stretched more. The line is 32 units long, so a speed of 10
				// draws it 80 long.
				GL.Scale(1.0, (stars[i,2]/4), 1.0);

				GL.CallList(display_list);


				GL.PopMatrix();
			}
			GL.PopMatrix();
		}
	}
}
