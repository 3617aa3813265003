// Stand-in for the Unity engine's media (UnityEngine): textures as pixel arrays (PNG through
// SkiaSharp), sprites, a webcam of blank frames, silent audio, fonts and canvases that draw nothing.
using System;
using System.Linq;
using SkiaSharp;

namespace UnityEngine {
    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Pixels row by row from the bottom, as Unity keeps them.
    public class Texture2D : Texture {
        private Color[] pixels;

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y) {
            return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        }

        public void SetPixels(Color[] colors) { pixels = colors.ToArray(); }
        /// <summary>
        /// Does nothing, since pixels are read straight from the array; Unity uploads them to the
        /// GPU here.
        /// </summary>
        public void Apply() { }

        // The screen is blank.
        public void ReadPixels(Rect source, int destX, int destY) {
            for (var y = destY; y < Math.Min(height, destY + source.height); y++) {
                for (var x = destX; x < Math.Min(width, destX + source.width); x++) {
                    pixels[y * width + x] = Color.black;
                }
            }
        }

        public byte[] EncodeToPNG() {
            using var bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
            for (var i = 0; i < pixels.Length; i++) {
                var c = pixels[i];
                bitmap.SetPixel(i % width, height - 1 - i / width, new SKColor((byte) (c.r * 255), (byte) (c.g * 255), (byte) (c.b * 255), (byte) (c.a * 255)));
            }
            return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        public bool LoadImage(byte[] data) {
            using var bitmap = SKBitmap.Decode(data);
            if (bitmap == null) {
                return false;
            }
            width = bitmap.Width;
            height = bitmap.Height;
            pixels = new Color[width * height];
            for (var i = 0; i < pixels.Length; i++) {
                var c = bitmap.GetPixel(i % width, height - 1 - i / width);
                pixels[i] = new Color(c.Red / 255f, c.Green / 255f, c.Blue / 255f, c.Alpha / 255f);
            }
            return true;
        }
    }

    public class Sprite : Object {
        public Texture2D texture;
        public Rect rect;
        public Vector4 border;

        public Rect textureRect { get { return rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            // The pivot is ignored and border stays zero, unlike Unity, which keeps the pivot.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public struct WebCamDevice {
        public string name;
        public bool isFrontFacing;
    }

    // The phone's camera: a back and a front one, giving blank frames.
    public class WebCamTexture : Texture {
        public static WebCamDevice[] devices {
            get { return new[] { new WebCamDevice { name = "back" }, new WebCamDevice { name = "front", isFrontFacing = true } }; }
        }

        public string deviceName = "back";
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Always 0, whereas Unity reports the rotation of the device's camera image.
        /// </summary>
        public int videoRotationAngle { get { return 0; } }

        public WebCamTexture() {
            width = 640;
            height = 480;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public Color[] GetPixels() { return new Color[width * height]; }
    }

    public class AudioClip : Object { }

    // Keeps the play state; no sound.
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool playOnAwake, mute, loop;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class Font : Object { }

    public enum RenderMode { ScreenSpaceOverlay }

    public enum TextAnchor { MiddleCenter }

    public class Canvas : Behaviour {
        public RenderMode renderMode;
    }
}
