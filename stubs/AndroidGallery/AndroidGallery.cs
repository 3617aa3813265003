// Stand-in for LukeWaffel.AndroidGallery, the phone's gallery: the folder persistentDataPath/Gallery,
// from which the newest image is picked; with none, the user cancels and nothing calls back.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace LukeWaffel.AndroidGallery {
    public class AndroidGallery {
        public static AndroidGallery Instance = new AndroidGallery();

        private Texture2D texture;

        public void OpenGallery(Action callback) {
            var folder = new DirectoryInfo(Path.Combine(Application.persistentDataPath, "Gallery"));
            var newest = folder.Exists ? folder.GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
            if (newest == null) {
                return;
            }
            texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(newest.FullName));
            callback();
        }

        public Sprite GetSprite() {
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
    }
}
