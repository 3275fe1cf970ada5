namespace TTTFSPluginServer
{
    using System;
    using System.Collections;

    /// <summary>
    /// This class represents a core item identifier.
    /// </summary>
    public class CTTCoreItemIdentifier
    {
        /// <summary>
        /// Constructs a core item identifier using the provided item type and ID.
        /// </summary>
        /// <param name="itemType">The item type to use.  This should be been transferred to the proper text string representing the item type, and not simply one of the configuration tag values.</param>
        /// <param name="itemID">The item ID to use.</param>
        public CTTCoreItemIdentifier(string itemType, uint itemID)
        {
            ItemType = itemType;
            ID = itemID;
        }

        /// <summary>
        /// Gets the item type.
        /// </summary>
        public string ItemType { get; private set; }

        /// <summary>
        /// Gets the item ID.
        /// </summary>
        public uint ID { get; private set; }

        /// <summary>
        /// This method is used to convert a tag from the commit message string into an item type that can be used to construct instances of this class.
        /// </summary>
        /// <param name="tag">The tag to convert.</param>
        /// <param name="checkinOptions">The checkin options.</param>
        /// <returns>The item type that can be used to construct a core item identifier.</returns>
        /// <exception cref="ArgumentNullException">Raised if the tag string is NULL.</exception>
        /// <exception cref="ArgumentNullException">Raised if the checkin options provided is NULL.</exception>
        public static string ConvertTagToItemTypeText(string tag, Configuration.ITTTFSCheckinOptions checkinOptions)
        {
            // A null tag throws, but an unmatched tag returns an empty string.
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            if (checkinOptions == null)
            {
                throw new ArgumentNullException("checkinOptions");
            }

            string itemType = string.Empty;

            // Matching ignores case, as the comment parser does, and the first matching tag wins
            // when tags are configured with the same value.
            if (string.Compare(tag, checkinOptions.IssueTag, true) == 0)
            {
                itemType = Resources.ItemTypeString_issue;
            }
            else if (string.Compare(tag, checkinOptions.TestCaseTag, true) == 0)
            {
                itemType = Resources.ItemTypeString_testcase;
            }
            else if (string.Compare(tag, checkinOptions.RequirementTag, true) == 0)
            {
                itemType = Resources.ItemTypeString_requirement;
            }

            // Callers get an empty string for an unknown tag, not an exception.
            return itemType;
        }

        /// <summary>
        /// This class is a comparer for the core item identifier.
        /// </summary>
        public class Comparer : IComparer
        {
            /// <summary>
            /// Provides the comparison between two objects.
            /// </summary>
            /// <param name="lhs">The left hand side object for comparison.</param>
            /// <param name="rhs">The right hand side object for comparison.</param>
            /// <returns>The value of the comparison.  0 == same, &lt;0 == lhs &lt; rhs, &gt;0 == lhs &gt; rhs.</returns>
            public int Compare(object lhs, object rhs)
            {
                // Objects of other types are treated as null, so two of them compare as equal.
                var lhsIdentifier = lhs as CTTCoreItemIdentifier;
                var rhsIdentifier = rhs as CTTCoreItemIdentifier;
                var comparisonValue = 0;

                if (lhsIdentifier != null && rhsIdentifier != null)
                {
                    comparisonValue = CompareNonNullReferences(lhsIdentifier, rhsIdentifier);
                }
                else
                {
                    comparisonValue = CompareSingleOrDoubleNullReference(lhsIdentifier, rhsIdentifier);
                }

                return comparisonValue;
            }

            private int CompareNonNullReferences(CTTCoreItemIdentifier lhs, CTTCoreItemIdentifier rhs)
            {
                var comparisonValue = CompareItemType(lhs.ItemType, rhs.ItemType);

                if (comparisonValue == 0)
                {
                    // Compared explicitly because subtracting uint values could wrap around
                    // instead of going negative.
                    comparisonValue = CompareNumber(lhs.ID, rhs.ID);
                }

                return comparisonValue;
            }

            private int CompareSingleOrDoubleNullReference(CTTCoreItemIdentifier lhs, CTTCoreItemIdentifier rhs)
            {
                var comparisonValue = 0;
                var lhsIsNull = lhs == null;
                var rhsIsNull = rhs == null;

                // Only one side can be non-null here; both null gives 0.
                if (!lhsIsNull)
                {
                    comparisonValue = 1;
                }
                else if (!rhsIsNull)
                {
                    comparisonValue = -1;
                }

                return comparisonValue;
            }

            private int CompareItemType(string lhsItemType, string rhsItemType)
            {
                // Culture-sensitive comparison; null item types sort before any text.
                return string.Compare(lhsItemType, rhsItemType);
            }

            private int CompareNumber(uint lhsNumber, uint rhsNumber)
            {
                var comparisonValue = 0;

                if (lhsNumber < rhsNumber)
                {
                    comparisonValue = -1;
                }
                else if (lhsNumber > rhsNumber)
                {
                    comparisonValue = 1;
                }

                return comparisonValue;
            }
        }
    }
}
