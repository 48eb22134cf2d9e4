/*
 * Rebuilds a TileLayer by reading the six keys TileLayerWriter writes, in the TileLayer
 * constructor's order. Key names here must match the writer's exactly.
 */
using ContentManagement;
using MapEditor.Tiles;
using Utils;

namespace MapEditor
{
    class TileLayerReader : XmlContentTypeReader<TileLayer>
    {
        public TileLayerReader()
            : base()
        {

        }

        protected override TileLayer ReadContent(ContentReader reader)
        {
            TileLayer value = new TileLayer(
                reader.ReadObject<string>("Name"),
                reader.ReadObject<bool>("Locked"),
                reader.ReadObject<bool>("Visible"),
                reader.ReadObject<float>("Opacity"),
                reader.ReadObject<TileCollection>("Tiles"),
                reader.ReadObject<NegativeGrid<TileData>>("Grid"));

            return value;
        }
    }
}
