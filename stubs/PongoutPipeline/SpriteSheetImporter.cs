// Stand-in pipeline extension for the pipeline of XNA's sprite sheet sample: instead of a list of
// image files it reads a list of sprite names and sizes, one sprite a line in index order:
// "name width height". Blank lines and lines starting with # are skipped.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace PongoutPipeline
{
    /// <summary>
    /// Imports a .sprites list of sprite names and sizes.
    /// </summary>
    [ContentImporter(".sprites", DisplayName = "Sprite List - Pongout", DefaultProcessor = "SpriteSheetProcessor")]
    public class SpriteSheetImporter : ContentImporter<SpriteSheetContent>
    {
        public override SpriteSheetContent Import(string filename, ContentImporterContext context)
        {
            SpriteSheetContent sheet = new SpriteSheetContent();
            foreach (string line in File.ReadAllLines(filename))
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0 || fields[0].StartsWith("#"))
                    continue;
                sheet.SpriteNames.Add(fields[0]);
                sheet.SpriteRectangles.Add(new Rectangle(0, 0, int.Parse(fields[1]), int.Parse(fields[2])));
            }
            return sheet;
        }
    }
}
