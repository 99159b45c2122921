using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using OpenTK;
using OpenTK.Input;

namespace JamShooter.Tests
{
    /// <summary>
    /// The one Game window, and so the one GL context, of the whole test run, driven the way its
    /// Run loop drives it: input set on its keyboard and mouse, then OnUpdateFrame.
    /// </summary>
    static class Play
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        static Game game;
        static Dictionary<FieldInfo, object> constructed;

        /// <summary>
        /// The game as Main makes it: constructed, then loaded, standing on the menu.
        /// </summary>
        public static Game fresh()
        {
            if (game == null)
            {
                // Textures and sounds load by paths relative to the folder that holds media/.
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(folder, "media"))) folder = Path.GetDirectoryName(folder);
                Environment.CurrentDirectory = folder;

                game = new Game();
                constructed = new Dictionary<FieldInfo, object>();
                foreach (FieldInfo field in typeof(Game).GetFields(any | BindingFlags.DeclaredOnly))
                    if (!field.IsStatic) constructed[field] = field.GetValue(game);
            }
            // The tests share one collection, so they run on the thread that holds the context.
            game.MakeCurrent();
            foreach (KeyValuePair<FieldInfo, object> field in constructed) field.Key.SetValue(game, field.Value);
            foreach (Key key in Enum.GetValues(typeof(Key))) press(key, false);
            press(MouseButton.Left, false);
            press(MouseButton.Right, false);
            point(400, 300);
            call(game, "OnLoad", EventArgs.Empty);
            return game;
        }

        /// <summary>
        /// A fresh game whose round was started from the menu by a fire press and release.
        /// </summary>
        public static Game playing()
        {
            fresh();
            press(Key.Space, true);
            update();
            press(Key.Space, false);
            update();
            return game;
        }

        public static void press(Key key, bool down)
        {
            object state = get<object>(game.Keyboard, "state");
            call(state, "SetKeyState", key, down);
            set(game.Keyboard, "state", state);
        }

        public static void press(MouseButton button, bool down)
        {
            typeof(MouseDevice).GetProperty("Item", any).SetValue(game.Mouse, down, new object[] { button });
        }

        /// <summary>
        /// Puts the pointer at window pixel (x, y); (400, 300) is the centre of the play area.
        /// </summary>
        public static void point(int x, int y)
        {
            object state = get<object>(game.Mouse, "state");
            state.GetType().GetProperty("X", any).SetValue(state, x);
            state.GetType().GetProperty("Y", any).SetValue(state, y);
            set(game.Mouse, "state", state);
        }

        public static void update(int times = 1)
        {
            for (int i = 0; i < times; i++) call(game, "OnUpdateFrame", new FrameEventArgs(1.0 / 60));
        }

        public static T get<T>(object target, string name)
        {
            return (T)field(target, name).GetValue(target);
        }

        public static void set(object target, string name, object value)
        {
            field(target, name).SetValue(target, value);
        }

        public static object call(object target, string name, params object[] arguments)
        {
            Type[] types = Array.ConvertAll(arguments, argument => argument.GetType());
            return target.GetType().GetMethod(name, any, null, types, null).Invoke(target, arguments);
        }

        static FieldInfo field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo found = type.GetField(name, any | BindingFlags.DeclaredOnly);
                if (found != null) return found;
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
