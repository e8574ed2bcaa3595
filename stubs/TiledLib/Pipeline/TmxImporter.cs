// Stand-in for TiledLib's content pipeline: imports a Tiled .tmx map and stores its XML, which
// TiledLib.MapReader turns into a TiledLib.Map when the game loads it.
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TiledLib.Pipeline
{
    public class MapContent
    {
        public string Xml;
    }

    [ContentImporter(".tmx", DisplayName = "Tiled Map Importer", DefaultProcessor = "PassThroughProcessor")]
    public class TmxImporter : ContentImporter<MapContent>
    {
        public override MapContent Import(string filename, ContentImporterContext context)
        {
            return new MapContent { Xml = File.ReadAllText(filename) };
        }
    }

    [ContentTypeWriter]
    public class MapWriter : ContentTypeWriter<MapContent>
    {
        protected override void Write(ContentWriter output, MapContent value)
        {
            output.Write(value.Xml);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "TiledLib.MapReader, TiledLib";
        }

        public override string GetRuntimeType(TargetPlatform targetPlatform)
        {
            return "TiledLib.Map, TiledLib";
        }
    }
}
