/*
 * Keeps a registry of textures keyed by integer ids handed out in load order from 0. LoadTexture
 * loads through the given ContentManager. If that throws, it reads the path as an image file on
 * the graphics device found in the content manager's services, and stores the result with its
 * path. Other methods map between ids, paths and texture objects by linear search. GetData turns a
 * texture into a Color[x, y] grid and caches it per entry after the first call.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace Pongout.Util
{
    /// <summary>
    /// Behaves like a content manager, and will have its own group of xnb's
    /// </summary>
    public class StringTable
    {
        /// <summary>
        /// Next id to hand out; it only grows, so ids are not reused.
        /// </summary>
        private int m_iCurrentIndex;
        private SortedList<int, StringTableEntry> m_Entries;

        private ContentManager m_ContentManager;
        /// <summary>
        /// When false, LoadTexture returns the existing entry for a path already loaded.
        /// </summary>
        private bool m_bAllowMultiples;
        private GraphicsDevice m_GraphicsDevice;

        /// <summary>
        /// Changes the RootDirectory of the ContentManager passed to the constructor, so it affects
        /// every later load through that manager.
        /// </summary>
        public string ContentPath { 
            get { return m_ContentManager.RootDirectory; }
            set { m_ContentManager.RootDirectory = value; } 
        }
        public bool AllowMultipleSameName { 
            get { return m_bAllowMultiples; } 
            set { m_bAllowMultiples = value; } 
        }

        internal StringTable(ContentManager contentManager)
        {
            m_Entries = new SortedList<int, StringTableEntry>();
            m_iCurrentIndex = 0;
            m_ContentManager = contentManager;
            // The device is needed only for the file fallback in LoadTexture, but a missing device
            // is already rejected here with a NullReferenceException.
            IGraphicsDeviceService idServ = m_ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            m_GraphicsDevice = (idServ != null) ? idServ.GraphicsDevice : null;
            if (m_GraphicsDevice == null) { throw new NullReferenceException("Graphics Device not set for current content manager"); }
        }

        /// <summary>
        /// When AllowMultipleSameName is false, a path already in the table returns its existing id
        /// and texture, matched by exact string equality. Otherwise a new entry is always made. A
        /// path that can be loaded neither as content nor as a file throws and makes no entry.
        /// </summary>
        public Texture2D LoadTexture(string sPath, out int iTexture)
        {
            StringTableEntry curEntry;

            //Check if texture already exists in the string table
            if (!m_bAllowMultiples)
            {
                // Linear scan in ascending id order, comparing paths with exact, case-sensitive
                // string equality.
                foreach (KeyValuePair<int, StringTableEntry> pair in m_Entries)
                {
                    curEntry = pair.Value;
                    if (curEntry.sPath.Equals(sPath))
                    {
                        iTexture = pair.Key;
                        return curEntry.Texture;
                    }
                }
            }

            curEntry = new StringTableEntry();

            //Create a new texture with the content manager
            //If that fails the file itself is loaded
            Texture2D newTexture;
            try
            {
                newTexture = m_ContentManager.Load<Texture2D>(sPath);
                curEntry.bContentManagerLoad = true;
            }
            catch (Exception e1)
            {
                try
                {
                    // Fallback for paths that are not content assets; bContentManagerLoad stays
                    // false for these entries.
                    newTexture = Texture2D.FromFile(m_GraphicsDevice, sPath);
                }
                catch (Exception e2)
                {
                    throw new Exception("Unsupported File Type");
                }
            }

            //Enter entry into dictionary with in its respective place
            curEntry.sPath = sPath;
            curEntry.Texture = newTexture;

           // Example: the first three new paths get ids 0, 1 and 2, and m_iCurrentIndex becomes 3.
           iTexture = m_iCurrentIndex++;
           m_Entries.Add(iTexture, curEntry);
           return curEntry.Texture;
        }
        public Texture2D GetTexture(int iTexture)
        {
            // Ids not yet issued throw IndexOutOfRangeException, with this object's ToString as
            // the message.
            if (iTexture >= m_iCurrentIndex || m_iCurrentIndex < 0) { throw new IndexOutOfRangeException(ToString()); }
            return m_Entries[iTexture].Texture;
        }
        public Color[,] GetData(int iTexture)
        {
            if (iTexture >= m_iCurrentIndex || m_iCurrentIndex < 0) { throw new IndexOutOfRangeException(ToString()); }

            StringTableEntry entry = m_Entries[iTexture];
            Color[,] returnData = entry.Data;
            if (returnData == null)
            {
                // GetData on the texture fills a flat array row by row, and the loop below moves
                // it into [x, y]. With width 4, the fifth color (index 4) wraps x to 0 and lands
                // at [0, 1].
                Color[] colorData = new Color[entry.Texture.Width * entry.Texture.Height];
                returnData = new Color[entry.Texture.Width, entry.Texture.Height];
                entry.Texture.GetData<Color>(colorData);

                int width = entry.Texture.Width;
                int x = 0;
                int y = 0;
                foreach (Color color in colorData)
                {
                    returnData[x++, y] = color;

                    //Move next row
                    if (x >= width)
                    {
                        x = 0;
                        y++;
                    }
                }
                entry.Data = returnData;
                // StringTableEntry is a struct, so entry is a copy; writing it back stores the
                // cached grid, and without this every call would rebuild it.
                m_Entries[iTexture] = entry;
            }
            return returnData;
        }
        public string GetLocalPath(int iIndex)
        {
            StringTableEntry entry;
            // An unknown id leaves entry at its default value, whose sPath is null.
            m_Entries.TryGetValue(iIndex, out entry);
            if (entry.Equals(null)) { return null; }
            return entry.sPath;
        }
        public int GetTexture(string sLocalPath)
        {
            // Returns the lowest id whose path matches, or -1; when AllowMultipleSameName is true,
            // later entries with the same path are never returned here.
            foreach (KeyValuePair<int, StringTableEntry> pair in m_Entries)
            {
                StringTableEntry curEntry = pair.Value;
                if (curEntry.sPath.Equals(sLocalPath))
                {
                    return pair.Key;
                }
            }
            return -1;
        }
        public int GetID(Texture2D texture2D)
        {
            // Compares each stored texture with ==, returning the lowest matching id or -1.
            foreach (KeyValuePair<int, StringTableEntry> pair in m_Entries)
            {
                StringTableEntry curEntry = pair.Value;
                if (curEntry.Texture == texture2D)
                {
                    return pair.Key;
                }
            }
            return -1;
        }
        /// <summary>
        /// Same search as GetTexture(string), returning the lowest matching id or -1.
        /// </summary>
        public int GetID(string sPath)
        {
            foreach (KeyValuePair<int, StringTableEntry> pair in m_Entries)
            {
                StringTableEntry curEntry = pair.Value;
                if (curEntry.sPath.Equals(sPath))
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        // Metadata we keep for each texture that has been loaded.
        struct StringTableEntry
        {
            public string sPath;
            public Texture2D Texture;
            /// <summary>
            /// Stays null until GetData first builds and stores the grid.
            /// </summary>
            public Color[,] Data;
            public bool bContentManagerLoad;//Created by the content manager
        }
    }
}
