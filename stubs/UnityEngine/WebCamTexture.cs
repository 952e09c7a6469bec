// Stand-in for UnityEngine.WebCamTexture and WebCamDevice (Unity engine): the camera is a device, so its frames come from
// the image file that the setting GAME_CAMERA_IMAGE names, or that a start command sets while the program runs.
using System.IO;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public sealed class WebCamTexture : Texture
    {
        public static string imagePath = System.Environment.GetEnvironmentVariable("GAME_CAMERA_IMAGE");

        readonly Texture2D frame = new Texture2D(16, 16);
        string loadedPath;
        int playFrame = -1;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.deviceName = deviceName;
            (width, height) = (requestedWidth, requestedHeight);
        }

        // One rear camera while an image is named; none without.
        public static WebCamDevice[] devices => string.IsNullOrEmpty(imagePath) ? new WebCamDevice[0] : new[] { new WebCamDevice { name = "Back Camera" } };

        public string deviceName { get; set; }
        public bool isPlaying => playFrame >= 0;
        public bool videoVerticallyMirrored => false;
        // A frame a player frame from the one after Play; the image is read again when its name changed.
        public bool didUpdateThisFrame
        {
            get
            {
                if (!isPlaying || Time.frameCount <= playFrame) return false;
                if (loadedPath != imagePath && File.Exists(imagePath))
                {
                    frame.LoadImage(File.ReadAllBytes(imagePath));
                    (loadedPath, width, height) = (imagePath, frame.width, frame.height);
                }
                return true;
            }
        }

        public void Play() { if (!isPlaying) playFrame = Time.frameCount; }
        public void Stop() => playFrame = -1;
        public Color32[] GetPixels32(Color32[] colors = null)
        {
            if (colors == null || colors.Length != frame.Pixels.Length) return frame.GetPixels32();
            frame.Pixels.CopyTo(colors, 0);
            return colors;
        }
    }
}
