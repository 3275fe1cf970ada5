/*
 * Splits a '*'-separated list of file extensions, such as "*.cs*.h", into a list of extension
 * strings. ParseFileExtensions walks the text one segment at a time, using FindExtensionStart and
 * FindExtensionEnd to bound each segment between delimiters, then accepts it if it is a valid
 * extension or the ".*" wildcard. Any segment that is neither aborts the whole parse, and
 * unexpected errors such as out-of-range substrings are wrapped in
 * CTTTFSInvalidFileExtensionException so callers see a single exception type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
    ///<summary>
    /// Parses file extensions.
    ///</summary>
    public class CTTTFSFileExtensionParser
    {
        private string m_FileExtensionText = string.Empty;
        
        /// <summary>
        /// The delimiter also appears inside the wildcard ".*", which is why that case needs
        /// separate handling below.
        /// </summary>
        private readonly char m_ExtensionDelimiter = '*';

        /// <summary>
        /// Constructs a file extensions parser.
        /// </summary>
        /// <param name="fileExtensions">The file extensions text to parse.</param>
        /// <exception cref="System.ArgumentNullException">fileExtensions is null.</exception>
        /// <exception cref="System.ArgumentException">fileExtensions is empty.</exception>
        public CTTTFSFileExtensionParser( string fileExtensions )
        {
            if ( fileExtensions == null )
            {
                throw new ArgumentNullException( "fileExtensions" );
            }

            // Only the exact empty string is rejected here; whitespace-only text reaches the
            // parser and fails there as an invalid segment.
            if ( fileExtensions == string.Empty )
            {
                throw new ArgumentException();
            }

            this.m_FileExtensionText = fileExtensions;
        }

        /// <summary>
        /// Parses the file extensions text to a list of extensions.
        /// </summary>
        /// <returns>The list of parsed file extensions.</returns>
        /// <exception cref="CTTTFSInvalidFileExtensionException">
        /// The file extension was not parsable or empty.
        /// </exception>
        public List<string> ParseFileExtensions()
        {
            List<string> extensions = new List<string>();
            try
            {
                this.ParseFileExtensions( extensions );
            }
            catch ( CTTTFSInvalidFileExtensionException )
            {
                // Rethrowing unchanged keeps parse failures from being wrapped twice, while the
                // next catch converts every other exception.
                throw;
            }
            catch ( Exception e )
            {
                throw new CTTTFSInvalidFileExtensionException( e );
            }

            return extensions;
        }

        private void ParseFileExtensions( List<string> parsedExtensions )
        {
            int searchBeginIndex = 0;
            // Trace for "*.cs*.h": start 1, end 3 gives ".cs", next search at 4; start 5, no
            // further '*' so end 6 gives ".h", next search at 7 ends the loop. A leading '*' is
            // optional, and a trailing '*' leaves an empty segment that throws.
            while ( searchBeginIndex < this.m_FileExtensionText.Length )
            {
                int extensionStartIndex = this.FindExtensionStart( searchBeginIndex );
                int extensionEndIndex = this.FindExtensionEnd( extensionStartIndex );
                int extensionLength = this.CalculateExtensionLength( extensionStartIndex, extensionEndIndex );

                string extensionText = this.m_FileExtensionText.Substring( extensionStartIndex, extensionLength );
                if ( this.IsValidExtension( extensionText ) )
                {
                    // Trailing spaces are trimmed only after validation; a leading space fails the
                    // dot check.
                    parsedExtensions.Add( extensionText.TrimEnd( ' ' ) );
                }
                else if ( this.IsAnyFileExtensionSpecialCase( extensionStartIndex, extensionEndIndex ) )
                {
                    // For "*.*" the segment found is only "." because the wildcard's own '*' was
                    // taken as the next delimiter.
                    parsedExtensions.Add( ".*" );
                    // Moving the end past the wildcard's '*' is required; otherwise the next
                    // search starts on that '*' and "*.**.cs" yields an empty segment and throws.
                    extensionEndIndex = this.FindExtensionEndForSpecialAnyFileCase( extensionStartIndex );
                }
                else
                {
                    throw new CTTTFSInvalidFileExtensionException();
                }

                searchBeginIndex = extensionEndIndex + 1;
            }
        }

        private int FindExtensionStart( int searchBeginIndex )
        {
            // IndexOf returns -1 when no delimiter remains, so the start becomes the search
            // position itself.
            return ( this.m_FileExtensionText.IndexOf( this.m_ExtensionDelimiter, searchBeginIndex ) + 1 );
        }

        private int FindExtensionEnd( int extensionStartIndex )
        {
            // When no later delimiter exists the result is -2, and the segment runs to the end of
            // the text.
            int extensionEndIndex = ( this.m_FileExtensionText.IndexOf( this.m_ExtensionDelimiter, extensionStartIndex ) - 1 );
            if ( extensionEndIndex < 0 )
            {
                extensionEndIndex = this.m_FileExtensionText.Length - 1;
            }
            return extensionEndIndex;
        }

        private int CalculateExtensionLength( int extensionStart, int extensionEnd )
        {
            return ( extensionEnd - extensionStart + 1 );
        }

        private int FindExtensionEndForSpecialAnyFileCase( int extensionStart )
        {
            return ( extensionStart + 1 );
        }

        private bool IsAnyFileExtensionSpecialCase( int extensionStart, int extensionEnd )
        {
            bool isAnyFileExtensionSpecialCase = false;

            // To be a any-file extensions special case the distance between the start and end must be the same.
            if ( extensionStart == extensionEnd )
            {
                // If the lone character is the last one, as in "*.", this Substring runs past the
                // end and throws, which ParseFileExtensions wraps as an invalid-extension
                // exception.
                string possibleAnyFileText = this.m_FileExtensionText.Substring( extensionStart, 2 );
                isAnyFileExtensionSpecialCase = ( string.Compare( possibleAnyFileText,
                                                                  ".*",
                                                                  true ) == 0 );
            }

            return isAnyFileExtensionSpecialCase;
        }

        private bool IsValidExtension( string extension )
        {
            bool startsWithDot = extension.StartsWith( ".", StringComparison.CurrentCulture );
            bool hasInvalidFileNameChars = ( extension.IndexOfAny( Path.GetInvalidFileNameChars() ) >= 0 );
            bool hasMinimumValidLength = ( extension.Length > 1 );

            // A bare "." fails the length check, and characters that file names cannot contain,
            // such as '?' or ':', reject the segment.
            bool isValidExtension = ( startsWithDot && !hasInvalidFileNameChars && hasMinimumValidLength );

            return isValidExtension;
        }
    }
}
