using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using Xunit;

namespace JamShooter.Tests
{
    /// <summary>
    /// One test for each job of the game, driven as a player drives it.
    /// </summary>
    [Collection("the game window")]
    public class JobTests
    {
        [Fact]
        public void start_stands_on_the_menu_with_its_screens_loaded()
        {
            Game game = Play.fresh();
            Play.update();

            Assert.Equal(0, Play.get<int>(game, "game_state"));
            Assert.NotEqual(0, Play.get<int>(game, "menu_texture"));
            Assert.NotEqual(0, Play.get<int>(game, "game_over_texture"));
        }

        [Fact]
        public void a_spinshot_loops_through_all_seven_frames()
        {
            Game game = Play.playing();
            Play.press(Key.Space, true);
            Play.update();
            Bullet shot = Assert.Single(Play.get<List<Bullet>>(game, "the_bullets"));

            for (int frame = 0; frame < 8; frame++) shot.draw();
            Assert.Equal(MediaLoader.load_texture("spiralshot1.01.png"), GL.GetInteger(GetPName.TextureBinding2D));
        }
    }
}
