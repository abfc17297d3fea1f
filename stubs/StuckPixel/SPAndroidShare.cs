// Stand-in for the StuckPixel Android share plugin: writes the shared image under persistentDataPath and logs the text.
using System.IO;
using UnityEngine;

namespace StuckPixel
{
    public static class SPAndroidShare
    {
        public static void ShareByteArray(byte[] bytes, string subject, string text, bool isJpeg = false, bool useChooser = true)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var path = Path.Combine(Application.persistentDataPath, isJpeg ? "share.jpg" : "share.png");
            File.WriteAllBytes(path, bytes);
            Debug.Log("Share: " + subject + " " + text + " (" + path + ")");
        }
    }
}
