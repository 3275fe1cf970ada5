using System;
using System.Collections.Generic;
using System.IO;

namespace TTTFSPluginServer
{
    /// <summary>
    /// Parses submitted items for file extensions.
    /// </summary>
    public class CTTTFSSubmittedItemsFileExtensionParser
    {
        private IEnumerable<string> m_SubmittedItems;

        /// <summary>
        /// Constructs a submitted items file extension parser.
        /// </summary>
        /// <param name="submittedItems">A number of file paths containing filenames to parse for file extensions.</param>
        /// <exception cref="System.ArgumentNullException">submittedItems is null.</exception>
        public CTTTFSSubmittedItemsFileExtensionParser( IEnumerable<string> submittedItems )
        {
            if ( submittedItems == null )
            {
                throw new ArgumentNullException( "submittedItems" );
            }

            this.m_SubmittedItems = submittedItems;
        }

        /// <summary>
        /// Parses each submitted item path for the filename and the the file extension of the filename.
        /// </summary>
        /// <returns>The set of parsed file extensions.</returns>
        public HashSet<string> ParseFileExtensions()
        {
            // store as a hash to ignore duplicates
            HashSet<string> parsedFileExtensions = new HashSet<string>();

            foreach ( string path in this.m_SubmittedItems )
            {
                string parsedExtension = this.ParseExtension( path );
                // Paths without an extension, such as folders, give an empty string and are
                // skipped.
                if ( !string.IsNullOrEmpty(parsedExtension) )
                {
                    parsedFileExtensions.Add( parsedExtension );
                }
            }

            return parsedFileExtensions;
        }

        private string ParseExtension( string submittedItemPath )
        {
            string filename = this.ExtractFilenameFromPath( submittedItemPath );
            string fileExtension = Path.GetExtension( filename );
            return fileExtension;
        }

        private string ExtractFilenameFromPath( string submittedItemPath )
        {
            int filenameStartIndex = this.FindFilenameStartIndex( submittedItemPath );
            string filename = string.Empty;
            // A path ending in '/' has no filename, so it yields an empty extension instead of
            // throwing.
            if ( filenameStartIndex < submittedItemPath.Length )
            {
                filename = submittedItemPath.Substring( filenameStartIndex );
            }

            return filename;
        }

        private int FindFilenameStartIndex( string submittedItemPath )
        {
            // Server paths use '/'. When no '/' is present the result is 0, and the whole path is
            // treated as the filename.
            int filenameStartIndex = submittedItemPath.LastIndexOf( '/' ) + 1;
            return filenameStartIndex;
        }
    }
}
