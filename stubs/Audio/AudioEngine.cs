// Stand-in for XNA's XACT AudioEngine (Microsoft.Xna.Framework.Audio). It is silent: no settings
// file is read, and it only keeps the volume set on each category.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// A silent XACT audio engine that hands out the sound categories by name.
    /// </summary>
    public class AudioEngine
    {
        #region Fields

        Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the engine. The global settings file (.xgs) is not needed by a silent engine
        /// and is not opened.
        /// </summary>
        /// <param name="settingsFile">the path of the .xgs file</param>
        public AudioEngine(string settingsFile)
        {
        }

        #endregion

        /// <summary>
        /// Gets a sound category. There is no settings file naming the categories, so each name
        /// gets its own category on first request, and the same one after that.
        /// </summary>
        /// <param name="name">the category's name</param>
        /// <returns>the category</returns>
        public AudioCategory GetCategory(string name)
        {
            AudioCategory category;
            if (!categories.TryGetValue(name, out category))
            {
                category = new AudioCategory();
                categories.Add(name, category);
            }
            return category;
        }

        /// <summary>
        /// The per-frame work of the engine. A silent engine has no sound changes to hand to a
        /// device, so there is nothing to do.
        /// </summary>
        public void Update()
        {
        }
    }
}
