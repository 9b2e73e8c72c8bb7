/*
 * Plays a named .mp4 from an assets folder in one lazily created window, and passes pause, resume
 * and stop on to it. Play checks that the file exists, creates and shows the window on first use,
 * and records the name only if loading succeeds. Stop closes the window and clears both, so a
 * later Play makes a new one.
 */
using System.IO;
using System.Windows;

namespace VelviZa.Core
{
    /// <summary>
    /// Main engine that manages wallpaper playback and window lifecycle.
    /// </summary>
    public class WallpaperEngine
    {
        private readonly string _assetsPath;
        /// <summary>
        /// Null until the first Play of an existing file, and null again after Stop.
        /// </summary>
        private WallpaperWindow? _window;
        
        public string? CurrentWallpaper { get; private set; }
        public bool IsPaused => _window?.IsPaused ?? false;
        
        public WallpaperEngine(string assetsPath)
        {
            _assetsPath = assetsPath;
        }
        
        private string GetVideoPath(string wallpaperName)
        {
            // For example, "ocean" becomes "ocean.mp4" in the assets folder.
            return Path.Combine(_assetsPath, $"{wallpaperName}.mp4");
        }
        
        public bool Play(string wallpaperName)
        {
            var videoPath = GetVideoPath(wallpaperName);
            
            if (!File.Exists(videoPath))
            {
                return false;
            }
            
            if (_window == null)
            {
                _window = CreateWindow();
            }
            
            var success = _window.LoadWallpaper(videoPath);
            
            if (success)
            {
                // After a failed load, the earlier name stays.
                CurrentWallpaper = wallpaperName;
            }
            
            return success;
        }
        
        private WallpaperWindow CreateWindow()
        {
            var window = new WallpaperWindow();
            window.Show();
            return window;
        }
        
        public void ChangeWallpaper(string wallpaperName)
        {
            // Play's result is discarded, so callers cannot tell whether the change worked.
            Play(wallpaperName);
        }
        
        public void Pause()
        {
            _window?.Pause();
        }
        
        public void Resume()
        {
            _window?.Resume();
        }
        
        public void Stop()
        {
            if (_window == null) return;
            
            _window.Close();
            _window = null;
            CurrentWallpaper = null;
        }
    }
}
