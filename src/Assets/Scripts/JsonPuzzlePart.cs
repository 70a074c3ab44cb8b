/*
 * Shapes for reading the shapes resource that Main.Shapes loads. The resource is a string-keyed
 * dictionary of parts. Each part has a pins string and a list of sprite entries. Each entry gives
 * a name, a pin name, a 3D position, X and Y scale, a Z rotation, an RGBA color and 2D dimensions.
 */
using System.Collections.Generic;
using Assets.Scripts.Domain;

namespace Assets.Scripts
{
    public class JsonPuzzlePart
    {
        public string pins;
        public List<JsonPartSprite> partSprites = new List<JsonPartSprite>();
    }

    public class JsonPartSprite
    {
        public string name;
        public string pinName;
        public float posX;
        public float posY;
        public float posZ;
        public float spriteScaleX;
        public float spriteScaleY;
        public float spriteRotationZ;
        public JsonColor color;
        public JsonPoint dimensions;
    }

    public class JsonColor
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    public class JsonPoint
    {
        public float x;
        public float y;
    }

    public class JsonPuzzleParts
    {
        public Dictionary<string, JsonPuzzlePart> dictionary = new Dictionary<string, JsonPuzzlePart>();
    }
}
