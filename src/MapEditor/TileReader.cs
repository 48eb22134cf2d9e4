/*
 * Reads and writes a Tile as its source rectangle under the "SorceRect" key plus its texture. The
 * writer stores the texture through WriteSharedObject under the texture's name, and the reader
 * gets it back with ReadSharedContent.
 */
using ContentManagement;
using MapEditor.Tiles;
using Microsoft.Xna.Framework.Graphics;

namespace MapEditor
{
    class TileReader : XmlContentTypeReader<Tile>
    {
        protected override Tile ReadContent(ContentReader reader)
        {
            return new Tile()
            {
                SourceRect = reader.ReadObject<Microsoft.Xna.Framework.Rectangle>("SorceRect"),
                Texture = reader.ReadSharedContent<Texture2D>(null)
            };
        }
    }

    class TileWriter : XmlContentTypeWriter<Tile>
    {
        protected override void WriteContent(Tile value, ContentWriter writer)
        {
            // This key must match the one TileReader reads, or rectangles written earlier will not
            // be found.
            writer.WriteObject(value.SourceRect, "SorceRect");
            writer.WriteSharedObject(value.Texture, value.Texture.Name, null);
        }

        public override System.Type GetOutputType()
        {
            return typeof(Tile);
        }
    }
}
