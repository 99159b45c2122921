/*
 * Loads image files into OpenGL textures and compiles centered textured-quad display lists. Each
 * is cached by key in static dictionaries, so later requests with the same key get the same GL
 * handle back. Both methods make GL calls, so they need a current GL context on the calling
 * thread. Every object that asks for the same file or quad name shares the cached handle.
 */
using System.Collections.Generic;

using OpenTK;
using OpenTK.Graphics.OpenGL;
using SdlDotNet.Input;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Particles;
using SdlDotNet.Audio;

using System.Drawing;
using System.Drawing.Imaging;

namespace JamShooter
{
    public class MediaLoader
    {
        /// <summary>
        /// Keys are file names relative to texture_path, and values are GL texture names.
        /// </summary>
        private static Dictionary<string, int> textures;
        private static Dictionary<string, int> display_lists;

        private static string texture_path;
        
        static MediaLoader()
        {
            texture_path = "media/textures/";
            textures = new Dictionary<string, int>();
            display_lists = new Dictionary<string, int>();
        }

        public static int load_texture(string filename)
        {
            // Only successful loads are cached. A missing file is checked again on each call and
            // returns 0 each time.
            if (textures.ContainsKey(filename)) return textures[filename];
            else if (System.IO.File.Exists(texture_path + filename))
            {
                Bitmap bmp = new Bitmap(texture_path + filename);
                BitmapData bmp_data;
                int texture;

                // GDI+ lays out Format32bppArgb as blue, green, red, alpha bytes on little-endian
                // machines, which matches the Bgra upload below.
                bmp_data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                    ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                GL.GenTextures(1, out texture);
                GL.BindTexture(TextureTarget.Texture2D, texture);
                
                // These filter settings apply to the texture bound just above, so the bind has to
                // come first.
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bmp.Width, bmp.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bmp_data.Scan0);
                // Pixels are copied into GL by TexImage2D, so the bitmap can be unlocked and
                // disposed right after.
                bmp.UnlockBits(bmp_data);
                bmp.Dispose();

                textures.Add(filename, texture);

                return texture;
            } else return 0;
        }

        public static int create_quad(float width, float height, string name)
        {
            // The cache key is the name alone, so width and height on later calls are ignored. A
            // second "enemywizard" request returns the first 256 by 256 list.
            if (display_lists.ContainsKey(name)) return display_lists[name];
            else
            {
                int quad_display_list = GL.GenLists(1);

                // Compile mode records the quad without drawing it. It draws later through
                // CallList with whatever texture is bound at that time.
                GL.NewList(quad_display_list, ListMode.Compile);
                GL.Begin(BeginMode.Quads);

                float half_w = width / 2;
                float half_h = height / 2;
                // TexImage2D puts the bitmap's first row at t = 0, so t = 0 goes on the +half_h
                // edge.
                GL.TexCoord2(0, 1);
                GL.Vertex3(-half_w, -half_h, 0);
                GL.TexCoord2(1, 1);
                GL.Vertex3(half_w, -half_h, 0);
                GL.TexCoord2(1, 0);
                GL.Vertex3(half_w, half_h, 0);
                GL.TexCoord2(0, 0);
                GL.Vertex3(-half_w, half_h, 0);

                GL.End();
                GL.EndList();

                display_lists.Add(name, quad_display_list);

                return quad_display_list;
            }

        }
    }
}
