// Stand-in for the SdlDotNet library, which no package registry serves here. It declares the
// namespaces that the using lines of src/ name, and in SdlDotNet.Audio only the members that
// src/game.cs calls, doing the work through SDL2_mixer (Debian's libsdl2-mixer-2.0-0).
using System;
using System.Runtime.InteropServices;

namespace SdlDotNet { }
namespace SdlDotNet.Core { }
namespace SdlDotNet.Graphics { }
namespace SdlDotNet.Graphics.Sprites { }
namespace SdlDotNet.Particles { }
namespace SdlDotNet.Input { }

namespace SdlDotNet.Audio
{
    /// <summary>
    /// P/Invoke entry points of SDL2 and SDL2_mixer, and the one audio device they share.
    /// </summary>
    static class Native
    {
        const string sdl = "libSDL2-2.0.so.0";
        const string mixer = "libSDL2_mixer-2.0.so.0";
        const uint init_audio = 0x10;
        const ushort audio_s16_system = 0x8010;
        const int rw_free_source = 1;

        static bool audio_open;

        [DllImport(sdl)] static extern int SDL_InitSubSystem(uint flags);
        [DllImport(sdl)] static extern IntPtr SDL_GetError();
        [DllImport(sdl)] static extern IntPtr SDL_RWFromFile(string file, string mode);
        [DllImport(mixer)] static extern int Mix_OpenAudio(int frequency, ushort format, int channels, int chunk_size);
        [DllImport(mixer)] static extern void Mix_CloseAudio();
        [DllImport(mixer)] static extern IntPtr Mix_LoadWAV_RW(IntPtr source, int free_source);
        [DllImport(mixer)] static extern IntPtr Mix_LoadMUS(string file);
        [DllImport(mixer)] public static extern int Mix_VolumeChunk(IntPtr chunk, int volume);
        [DllImport(mixer)] public static extern int Mix_PlayChannelTimed(int channel, IntPtr chunk, int loops, int ticks);
        [DllImport(mixer)] public static extern int Mix_PlayMusic(IntPtr music, int loops);
        [DllImport(mixer)] public static extern int Mix_AllocateChannels(int count);

        /// <summary>
        /// Opens the audio device on first use; every later call finds it open. Where SDL cannot
        /// open audio or load a file, the exception carries SDL's own error text.
        /// </summary>
        public static void open()
        {
            if (audio_open) return;
            if (SDL_InitSubSystem(init_audio) != 0 || Mix_OpenAudio(44100, audio_s16_system, 2, 1024) != 0)
            {
                throw new InvalidOperationException(error());
            }
            audio_open = true;
            // Stop the device's mixing thread before the process tears down.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Mix_CloseAudio();
        }

        public static IntPtr load_chunk(string path)
        {
            open();
            IntPtr source = SDL_RWFromFile(path, "rb");
            IntPtr chunk = source == IntPtr.Zero ? IntPtr.Zero : Mix_LoadWAV_RW(source, rw_free_source);
            if (chunk == IntPtr.Zero) throw new InvalidOperationException(error());
            return chunk;
        }

        public static IntPtr load_music(string path)
        {
            open();
            IntPtr music = Mix_LoadMUS(path);
            if (music == IntPtr.Zero) throw new InvalidOperationException(error());
            return music;
        }

        static string error()
        {
            return Marshal.PtrToStringAnsi(SDL_GetError());
        }
    }

    /// <summary>
    /// A WAV file loaded as one SDL2_mixer chunk, played on any free channel.
    /// </summary>
    public class Sound
    {
        IntPtr chunk;

        public Sound(string path)
        {
            chunk = Native.load_chunk(path);
        }

        /// <summary>
        /// 0 (silent) to 128 (full).
        /// </summary>
        public int Volume
        {
            set { Native.Mix_VolumeChunk(chunk, value); }
        }

        public void Play()
        {
            Native.Mix_PlayChannelTimed(-1, chunk, 0, -1);
        }
    }

    /// <summary>
    /// A music file (OGG) loaded as an SDL2_mixer track. Only one track plays at a time.
    /// </summary>
    public class Music
    {
        IntPtr music;

        public Music(string path)
        {
            music = Native.load_music(path);
        }

        /// <summary>
        /// Loops while continuous is true, else plays once through.
        /// </summary>
        public void Play(bool continuous)
        {
            Native.Mix_PlayMusic(music, continuous ? -1 : 1);
        }
    }

    public static class Mixer
    {
        public static int ChannelsAllocated
        {
            set { Native.open(); Native.Mix_AllocateChannels(value); }
        }
    }
}
