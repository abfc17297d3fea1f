/*
 * Holds a player's nickname and avatar, storing the avatar as JPEG bytes at quality 75; each
 * Avatar read decodes those bytes into a new texture and a centered sprite.
 */
using UnityEngine;

namespace Assets.Scripts.Services.Facebook
{
    [System.Serializable]

    public class FacebookData
    {
        private byte[] _textureBytes;

        public Sprite Avatar
        {
            set
            {
                _textureBytes = value.texture.EncodeToJPG(75);
            }
            get
            {
                // LoadImage replaces the 2×2 size with the size of the decoded image.
                var tex = new Texture2D(2, 2);
                tex.LoadImage(_textureBytes);
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
        }

        public string Nickname { get; set; }
    }

}
