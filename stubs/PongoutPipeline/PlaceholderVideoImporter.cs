// Stand-in pipeline extension for XNA's video importer: instead of a video file it reads a .video
// text file whose one line is "seconds width height". Blank lines and lines starting with # are
// skipped.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace PongoutPipeline
{
    /// <summary>
    /// Imports a .video description of a placeholder video.
    /// </summary>
    [ContentImporter(".video", DisplayName = "Placeholder Video - Pongout", DefaultProcessor = "PassThroughProcessor")]
    public class PlaceholderVideoImporter : ContentImporter<PlaceholderVideoContent>
    {
        public override PlaceholderVideoContent Import(string filename, ContentImporterContext context)
        {
            string[] fields = File.ReadAllLines(filename)
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .First(line => line.Length > 0 && !line[0].StartsWith("#"));
            PlaceholderVideoContent video = new PlaceholderVideoContent();
            video.Duration = TimeSpan.FromSeconds(double.Parse(fields[0], CultureInfo.InvariantCulture));
            video.Width = int.Parse(fields[1]);
            video.Height = int.Parse(fields[2]);
            return video;
        }
    }
}
