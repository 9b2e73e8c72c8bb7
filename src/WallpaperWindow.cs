using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace VelviZa.Core
{
    /// <summary>
    /// Borderless full-screen window that plays the clip behind the desktop icons.
    /// </summary>
    public class WallpaperWindow : Window
    {
        private readonly MediaElement _player;
        
        public bool IsPaused { get; private set; }
        
        public WallpaperWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            
            // Manual, so the engine's Pause and Resume drive the player.
            _player = new MediaElement { LoadedBehavior = MediaState.Manual, Stretch = Stretch.Fill };
            // Starts again at the end, so the wallpaper keeps playing.
            _player.MediaEnded += (sender, e) =>
            {
                _player.Position = TimeSpan.Zero;
                _player.Play();
            };
            Content = _player;
            
            // SetParent needs the handle, which exists from here on.
            SourceInitialized += (sender, e) => AttachToDesktop();
        }
        
        public bool LoadWallpaper(string videoPath)
        {
            try
            {
                // A relative assets folder makes no valid Uri.
                _player.Source = new Uri(Path.GetFullPath(videoPath));
                _player.Play();
            }
            catch (Exception)
            {
                return false;
            }
            
            IsPaused = false;
            return true;
        }
        
        public void Pause()
        {
            _player.Pause();
            IsPaused = true;
        }
        
        public void Resume()
        {
            _player.Play();
            IsPaused = false;
        }
        
        private void AttachToDesktop()
        {
            // Asks Progman to create the WorkerW layer that lies behind the desktop icons.
            var progman = FindWindowEx(IntPtr.Zero, IntPtr.Zero, "Progman", null);
            SendMessageTimeout(progman, 0x052C, IntPtr.Zero, IntPtr.Zero, 0, 1000, out _);
            
            // That WorkerW is the top-level window after the one holding SHELLDLL_DefView.
            var workerW = IntPtr.Zero;
            var top = IntPtr.Zero;
            while ((top = FindWindowEx(IntPtr.Zero, top, null, null)) != IntPtr.Zero)
            {
                if (FindWindowEx(top, IntPtr.Zero, "SHELLDLL_DefView", null) != IntPtr.Zero)
                {
                    workerW = FindWindowEx(IntPtr.Zero, top, "WorkerW", null);
                    break;
                }
            }
            
            SetParent(new WindowInteropHelper(this).Handle, workerW);
        }
        
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string? className, string? windowName);
        
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, uint flags, uint timeout, out IntPtr result);
        
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr child, IntPtr newParent);
    }
}
