/*
 * Finds bracketed TestTrack references such as "[TAG-123]" in a check-in comment and turns each
 * into a core item identifier. The constructor builds one regex pattern from the three configured
 * tags; GetCoreItemIdentifiers runs it over the comment and hands each match to ParseMatches,
 * which converts the tag and number. A comment with no matches yields an empty list, and repeated
 * references are kept as separate entries. Any failure while converting a match is rethrown as a
 * check-in exception naming the offending text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TTTFSPluginServer.Configuration;

namespace TTTFSPluginServer
{
    /// <summary>
    /// Parses a checkin comment for TestTrack identifiers.
    /// </summary>
    public class CTTTFSCommentParser
    {
        /// <summary>
        /// Group 1 captures the tag alternative and group 2 the digits, matching the parenthesised
        /// groups in m_IdentifierPattern.
        /// </summary>
        private const int m_ItemTypeCaptureIndex = 1;
        private const int m_ItemIDCaptureIndex = 2;

        private readonly ITTTFSCheckinOptions m_CheckinOptions;
        private readonly string m_Comment = string.Empty;
        private readonly string m_IdentifierPattern = string.Empty;
        

        /// <summary>
        /// Constructs a comment parser.
        /// </summary>
        /// <param name="comment">The comment of a check-in.</param>
        /// <param name="checkinOptions">The checkin options containing the tags to identify TestTrack items in comments.</param>
        /// <exception cref="System.ArgumentNullException">comment is null. checkinOptions is null.</exception>
        public CTTTFSCommentParser( string comment, ITTTFSCheckinOptions checkinOptions )
        {
            if ( comment == null )
            {
                throw new ArgumentNullException( "comment" );
            }

            if ( checkinOptions == null )
            {
                throw new ArgumentNullException( "checkinOptions" );
            }

            this.m_Comment = comment;

            // Tags are escaped so regex metacharacters in them match literally; with tags IS, TC
            // and RQ the pattern is \[(IS|TC|RQ)-(\d+)\], which matches "[TC-42]" but not "TC-42"
            // or "[TC-]".
            this.m_IdentifierPattern = string.Format( @"\[({0}|{1}|{2})-(\d+)\]", Regex.Escape( checkinOptions.IssueTag ), Regex.Escape( checkinOptions.TestCaseTag ), Regex.Escape( checkinOptions.RequirementTag ) );
            this.m_CheckinOptions = checkinOptions;
        }

        /// <summary>
        /// Parses the comment for any "core item identifiers" that represent TestTrack items.
        /// </summary>
        /// <returns>The list of parsed core item identifiers.</returns>
        /// <exception cref="CTTTFSCheckinException">The comment contains an identifier that could not be parsed.</exception>
        public List<CTTCoreItemIdentifier> GetCoreItemIdentifiers()
        {
            // IgnoreCase lets "[tc-42]" match, so the tag text passed on keeps the casing the user
            // typed.
            Regex identifierLocator = new Regex( this.m_IdentifierPattern, RegexOptions.IgnoreCase );

            MatchCollection matchingResults = identifierLocator.Matches( this.m_Comment );
            List<CTTCoreItemIdentifier> resultingIdentifiers = this.ParseMatches( matchingResults );

            return resultingIdentifiers;
        }

        private List<CTTCoreItemIdentifier> ParseMatches( MatchCollection matches )
        {
            List<CTTCoreItemIdentifier> results = new List<CTTCoreItemIdentifier>();
            foreach ( Match match in matches )
            {
                CTTCoreItemIdentifier matchedIdentifier = null;
                try
                {
                    string itemTag = match.Groups[m_ItemTypeCaptureIndex].Value;
                    string itemIDText = match.Groups[m_ItemIDCaptureIndex].Value;

                    // Conversion stops at the first bad match, so identifiers parsed before it are
                    // discarded along with the list.
                    matchedIdentifier = this.ConvertMatchingIdentifierText( itemTag, itemIDText );
                }
                catch (Exception e)
                {
                    string userMessage = this.CreateUserParsingErrorMessage( match.Value );
                    string logMessageFormat = this.CreateLogParsingErrorMessage( match.Value );
                    // The exception logs at Error level and wraps the original, unlike the
                    // Information-level missing-identifier case.
                    throw new CTTTFSCheckinException( userMessage, logMessageFormat, System.Diagnostics.EventLogEntryType.Error, e );
                }

                results.Add( matchedIdentifier );
            }

            return results;
        }

        private CTTCoreItemIdentifier ConvertMatchingIdentifierText( string itemTag, string itemIDText )
        {
            // \d+ guarantees digits only, but a number above 4294967295, as in "[TC-99999999999]",
            // overflows uint and is reported through the catch in ParseMatches.
            uint itemID = uint.Parse( itemIDText );
            string itemType = CTTCoreItemIdentifier.ConvertTagToItemTypeText( itemTag, this.m_CheckinOptions );
            CTTCoreItemIdentifier itemIdentifier = new CTTCoreItemIdentifier( itemType, itemID );
            return itemIdentifier;
        }

        private string CreateUserParsingErrorMessage( string identifierText )
        {
            string userErrorMessage = string.Format( Resources.ErrorMessage_InvalidIdentifierFormat, identifierText );
            return userErrorMessage;
        }

        private string CreateLogParsingErrorMessage( string identifierText )
        {
            // "{0}" is passed back in as an argument so the result still holds a {0} placeholder
            // for the user name, filled in later when the exception builds its log message.
            string logErrorMessageFormat = string.Format( Resources.ErrorMessage_InvalidIdentifierForUserFormat, "{0}", identifierText );
            return logErrorMessageFormat;
        }
    }
}
