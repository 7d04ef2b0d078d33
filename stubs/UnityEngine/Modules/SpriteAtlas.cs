// Stand-in for UnityEngine.U2D.SpriteAtlas: no atlas art here; GetSprite answers a blank placeholder sprite
// that keeps its name, the same one for the same name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        Dictionary<string, Sprite> mSprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string name) {
            if (!mSprites.TryGetValue(name, out Sprite sprite) || sprite == null)
                mSprites[name] = sprite = Sprite.Blank(name);
            return sprite;
        }
    }
}
