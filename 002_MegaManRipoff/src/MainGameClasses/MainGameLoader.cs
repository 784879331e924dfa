/*
 * Reads the level list file in a given folder and turns each Level element into a pair of folder
 * and XML locations. The constructor checks that the file exists, and LoadLevelLocations opens and
 * reads it again on each call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using MegaManRipoff.UI;

using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace MegaManRipoff.MainGameClasses
{
    class MainGameLoader
    {
        private string _levelsPath;

        private const string XmlName = @"levels.xml";

        /// <summary>
        /// Creates the MainGameLoader.
        /// </summary>
        /// <param name="levelsPath">The location of the levels.xml file.</param>
        public MainGameLoader(string levelsPath)
        {
            // The path is joined by plain concatenation, so levelsPath must already end with a
            // separator; a missing file fails here rather than when levels are read.
            if (!File.Exists(levelsPath + XmlName)) throw new Exception("The specified levels file \"" + levelsPath + XmlName + "\" was not found."); 
            _levelsPath = levelsPath;
        }

        /// <summary>
        /// Loads all xml locations needed for levels into a list of tuples.
        /// </summary>
        /// <returns>A list of tuples containing levels xml locations.</returns>
        public List<Tuple<string, string>> LoadLevelLocations()
        {
            XmlTextReader reader = null;
            List<Tuple<string, string>> locations = new List<Tuple<string, string>>();

            try
            {
                reader = new XmlTextReader(_levelsPath + XmlName);
                // DTDs are ignored and no resolver is set, so the reader fetches no external
                // resources.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;

                while (reader.ReadToFollowing("Level"))
                {
                    string folderLocation;
                    string xmlLocation;

                    // The non-short-circuit | reads both attributes every time. An entry is kept
                    // when at least one attribute is present, so either item of the tuple can be
                    // null.
                    if ((folderLocation = reader.GetAttribute("folder")) != null | (xmlLocation = reader.GetAttribute("xml")) != null)
                    {
                        locations.Add(new Tuple<string, string>(folderLocation, xmlLocation));
                    }
                }
            }
            finally
            {
                // Closing in finally releases the file even when reading throws.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return locations;
        }
    }
}
