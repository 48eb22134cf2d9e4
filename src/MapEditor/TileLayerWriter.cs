/*
 * Writes a TileLayer as six named values that TileLayerReader reads back under the same keys.
 */
using System;
using ContentManagement;
using MapEditor.Tiles;
using Utils;

namespace MapEditor
{
    class TileLayerWriter : XmlContentTypeWriter<TileLayer>
    {
        public TileLayerWriter()
        {
            SharedFoulder = "Layers";
        }

        protected override void WriteContent(TileLayer value, ContentWriter writer)
        {
            writer.WriteObject(value.Name, "Name");
            writer.WriteObject(value.Locked, "Locked");
            writer.WriteObject(value.Visible, "Visible");
            writer.WriteObject(value.Opacity, "Opacity");
            writer.WriteObject(value.Tiles, "Tiles");
            // Cast through object to the concrete NegativeGrid<TileData>, so writing throws
            // InvalidCastException if the layer holds another grid type.
            writer.WriteObject((NegativeGrid<TileData>)(object)value.Grid, "Grid");
        }

        public override Type GetOutputType()
        {
            return typeof(TileLayer);
        }
    }
}
