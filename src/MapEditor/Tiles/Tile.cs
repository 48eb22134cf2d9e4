/*
 * A tile is a texture plus a source rectangle cut from it; Draw stretches that rectangle over a
 * destination rectangle at a given opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace MapEditor.Tiles
{
    public class Tile
    {
        #region Properties
        public Texture2D Texture { get; set; }
        public Rectangle SourceRect { get; set; }
        #endregion

        public Tile()
            : this(null, Rectangle.Empty)
        {
        }

        public Tile(Texture2D texture, Rectangle sourceRect)
        {
            Texture = texture;
            SourceRect = sourceRect;
        }

        public void Draw(SpriteBatch batch, Rectangle position, byte Opacity)
        {
            // White leaves the texture's colors unchanged so only alpha varies; Texture must be
            // set first, because the default constructor leaves it null.
            Color color = new Color(255, 255, 255, (int)Opacity);
            batch.Draw(Texture, position, SourceRect, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }
    }
}
